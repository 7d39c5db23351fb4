using UnityEngine;

/// <summary>
/// A monster's HP bar with its name: the HUD's bars (normal, mid boss, boss) and each monster's own
/// label. It shows while the monster has HP left.
/// </summary>
public class MonsterHP : MonoBehaviour
{
	/// <summary>
	/// percentage: HP left, 0 to 100.
	/// </summary>
	public void SetHPPercent(float percentage, string name)
	{
		gameObject.SetActive(0f < percentage);
		transform.FindChild("Sprite (HP)").GetComponent<UISprite>().fillAmount = percentage / 100f;
		transform.FindChild("Label (Name)").GetComponent<UILabel>().text = name;
	}
}
