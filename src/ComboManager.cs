/*
 * Shows the current combo count, damage bonus and a combo sprite, and hides them again after ten
 * seconds without a new hit. Each IncreaseComboCount call shows the object if it is hidden,
 * overwrites the labels and sprite, and restarts the scale tween, the label animations and the
 * hide countdown. There are three ways to hide it: EndCombo, the Update countdown over _lifeTimer,
 * and the EndScaleComboText coroutine. Deactivating the GameObject also stops any pending
 * coroutine, so a later hit starts a fresh one.
 */
using UnityEngine;
using System.Collections;

public class ComboManager : MonoBehaviour
{
    private int _comboCount;
    
    private UILabel _comboCountLabel;
    private UILabel _damageLabel;
    
    /// <summary>
    /// Seconds left before Update hides the display. It is reset to 10 on each hit and counts down
    /// only while _isActive is set.
    /// </summary>
    private float _lifeTimer = 10f;

    private UILabel _multipleLabel;

    private UISprite _comboSprite;
    /// <summary>
    /// Sprite name from the previous hit, used to choose the larger pop-in animation when the combo
    /// sprite changes.
    /// </summary>
    private string _prevString=string.Empty;
    
    private bool _isActive;
    
    private void Awake()
    {
        _comboCountLabel = transform.FindChild("Label (Combo)").GetComponent<UILabel>();
        _damageLabel = transform.FindChild("Label (Damage)").GetComponent<UILabel>();
        _comboSprite = transform.FindChild("Sprite (Combo)").GetComponent<UISprite>();
    }

    /// <summary>
    /// Count and DamageBonus are shown as given, not accumulated. Every hit restarts the life
    /// timer.
    /// </summary>
    public void IncreaseComboCount(int Count,int DamageBonus,string SpriteNamae)
    {
        _lifeTimer = 10f;
        if(!gameObject.activeInHierarchy)
        {
            _isActive = true;
            gameObject.SetActive(true);
        }

        _comboCount = Count;
        _comboCountLabel.text = "[f0ebdc]"+_comboCount;
        _comboSprite.spriteName = SpriteNamae;
        _comboSprite.MakePixelPerfect();
        _damageLabel.text = "[f0ebdc]Damage "+DamageBonus+"%";

        // A new sprite starts at 3x scale and bounces down to 0.8 over 0.2 s, and a repeated
        // sprite starts at 1.3x and takes 0.1 s. In both cases EndTween then snaps the scale back
        // to 1.
        if(_prevString != SpriteNamae)
        {
            _comboSprite.transform.localScale = new Vector3(3f,3f,3f);
            TweenManager.GetSharedInstance().ScaleEase(_comboSprite.gameObject,TweenManager.EaseType.EaseOutBounce,new Vector3(0.8f,0.8f,0.8f),0.2f,EndTween);
        } else {
            _comboSprite.transform.localScale = new Vector3(1.3f,1.3f,1.3f);
            TweenManager.GetSharedInstance().ScaleEase(_comboSprite.gameObject,TweenManager.EaseType.EaseOutBounce,new Vector3(0.8f,0.8f,0.8f),0.1f,EndTween);
        }
        _prevString = SpriteNamae;

        // Calling Stop before Play restarts each clip from its first frame on every hit, even if
        // the previous play is still running.
        _damageLabel.GetComponent<Animation>().animation.Stop();
        _damageLabel.GetComponent<Animation>().animation.Play("ComboText_Damage");
        
        _comboCountLabel.GetComponent<Animation>().animation.Stop();
        _comboCountLabel.GetComponent<Animation>().animation.Play("ComboText_Num");

        // Restarts the 10-second hide countdown on every hit, as the Update timer does.
        StopCoroutine("EndScaleComboText");
        StartCoroutine("EndScaleComboText");        
    }
    
    private void EndTween()
    {
        _comboSprite.transform.localScale = Vector3.one;
    }
    
    private IEnumerator EndScaleComboText()
    {
        yield return new WaitForSeconds(10f);
        gameObject.SetActive(false);
    }
    
    public void EndCombo()
    {
        if(_comboCount>0)
        {
            _comboCount = 0;
            _isActive = false;
            _comboCountLabel.GetComponent<Animation>().animation.Stop();
            _damageLabel.GetComponent<Animation>().animation.Stop();
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A second hide path: this fires 10 seconds after the last hit.
    /// </summary>
    private void Update()
    {
        if(_isActive) {
            _lifeTimer -= Time.deltaTime;
            if(_lifeTimer<0f)
            {   
                _isActive = false;
                gameObject.SetActive(false);
            }
        }
    }
}
