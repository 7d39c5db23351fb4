// Stand-in for NGUI's UIButtonMessage: a button that sends functionName(its object) to the target when clicked,
// as the scenes wire the handlers that scripts do not wire themselves.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		if (enabled && target != null && !string.IsNullOrEmpty(functionName))
			target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
