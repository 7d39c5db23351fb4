/*
 * Shows a floating damage number: SetDamage resets the label, then starts a one-second upward move
 * and fade, and a one-second coroutine deactivates it and clears _isActive.
 */
using UnityEngine;
using System.Collections;

public class DamageLabel : MonoBehaviour
{
    public bool _isActive;
    
    private UILabel _damageLabel;

    private void Awake()
    {
        _damageLabel = transform.GetComponent<UILabel>();
    }

    public void SetDamage(int damage, bool isCritical)
    {
        _isActive = true;

        _damageLabel.alpha = 1;        
        // Stopping by name works only because HideAfterDelay is started by name below, and it
        // keeps the previous timer from hiding a reused label early.
        StopCoroutine("HideAfterDelay");
        TweenManager.GetSharedInstance().PositionEaseStop(gameObject);
        _damageLabel.MakePixelPerfect();
        // Adds group separators, e.g. 12345 shows as 12,345 under an English culture.
        _damageLabel.text = damage.ToString("n0");
        _damageLabel.color = isCritical ? Color.yellow : Color.white;
        gameObject.SetActive(true);
        TweenManager.GetSharedInstance().PositionEase(gameObject, TweenManager.EaseType.EaseOutCirc,
            new Vector3(transform.localPosition.x, transform.localPosition.y + 100f, transform.localPosition.z), 1f, true, null);
        TweenAlpha.Begin(_damageLabel.gameObject, 1f, 0f);
        StartCoroutine("HideAfterDelay");
    }

    IEnumerator HideAfterDelay()
    {
        yield return new WaitForSeconds(1f);

        _isActive = false;
        
        TweenManager.GetSharedInstance().PositionEaseStop(_damageLabel.gameObject);
        gameObject.SetActive(false);
    }
}
