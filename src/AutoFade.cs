using UnityEngine;
using System.Collections;

/// <summary>
/// Fades a panel in or out over a duration; a panel faded out is then hidden.
/// </summary>
public class AutoFade : MonoBehaviour
{
	public void SwitchModeSelectPanel(bool isShow, float duration, UIPanel panel)
	{
		StopAllCoroutines();
		StartCoroutine(Fade(isShow, duration, panel));
	}

	private IEnumerator Fade(bool isShow, float duration, UIPanel panel)
	{
		if (isShow)
			panel.gameObject.SetActive(true);

		float from = panel.alpha;
		float to = isShow ? 1f : 0f;
		for (float time = 0f; time < duration; time += Time.deltaTime)
		{
			panel.alpha = Mathf.Lerp(from, to, time / duration);
			yield return null;
		}
		panel.alpha = to;

		if (!isShow)
			panel.gameObject.SetActive(false);
	}
}
