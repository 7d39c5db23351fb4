/*
 * Keeps a pool of 30 damage labels, built once in Awake under the centre anchor, and hands each
 * hit to the first inactive one. When all 30 are showing, the number is dropped and only a log
 * line is written. The static instance is set in Awake, so GetSharedInstance returns null until
 * then.
 */
using UnityEngine;
using System.Collections.Generic;

public class DamageLabelManager : MonoBehaviour 
{
	static DamageLabelManager sharedInstance = null;
	public static DamageLabelManager GetSharedInstance()
	{
		return sharedInstance;
	}

	List<DamageLabel> _damageLabelList;

	void Awake()
	{
		DamageLabelManager.sharedInstance = this;

		_damageLabelList = new List<DamageLabel>();
		for (int i = 0; i < 30; ++i) {
			GameObject go = (GameObject)Instantiate(Resources.Load("Prefebs/3.Play/LabelDamage"), Vector3.zero,Quaternion.identity);
			go.transform.parent = transform.FindChild("Camera/Anchor/PanelMain/CenterAnchor");
			go.transform.localPosition	= Vector3.zero;
			go.transform.localScale		= Vector3.one;
			go.SetActive(false);
			_damageLabelList.Add(go.GetComponent<DamageLabel>());
		}
	}
	
	public void OutDamage(Vector3 position, int damage, bool isCritical)
	{
		GameInformationStorage.GetSharedInstance().SetBestDamage(damage, false);
		
		// Shifts screen pixels to anchor-centred coordinates and lifts the label by 30 units: on a
		// 1280 by 720 screen, a hit at (640, 360) lands at (0, 30, -1).
		Vector3 convertPos = new Vector3(position.x - Screen.width * 0.5f, position.y - Screen.height * 0.5f + 30.0f, -1.0f);
		
		for (int i = 0; i < _damageLabelList.Count ; ++i) {
			if (!_damageLabelList[i]._isActive) {
				_damageLabelList[i].transform.localPosition = convertPos;
				_damageLabelList[i].SetDamage(damage, isCritical);
				return;
			}
		}
		
		Debug.Log("Need More DamageLabel Pool");
	}
}
