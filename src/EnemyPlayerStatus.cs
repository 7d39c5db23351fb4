/*
 * Serializable plain-field record of an opponent's character type, combat stats, weapon, skin,
 * skills and angel values.
 */
using UnityEngine;

[System.Serializable]
public struct EnemyPlayerStatus
{
	public int characterType;

	public int nAttack;
	public int nHp;
	public int nEvation;
	public int nCritical;
	public int nCriticalDamage;
	
	public int nWeapon;
	public int nWeaponSkin;
	
	public int[] skill;
	public int angel;
	public int angelatk;
}
