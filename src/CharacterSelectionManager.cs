/*
 * Plays the button sound when the done button is clicked. Start stores this instance as the shared
 * one and hooks the click, so GetSharedInstance returns null until Start has run.
 */
using UnityEngine;


public class CharacterSelectionManager : MonoBehaviour 
{
	public UIImageButton buttonDone;	
	
	
    /// 싱글톤
    private static CharacterSelectionManager sharedInstance = null;	
    public static CharacterSelectionManager GetSharedInstance() 
	{
		return sharedInstance;
	}
	
	
	/////
	///// MonoBehaviour
	/////
	
	void Start ()
	{
		sharedInstance = this;
		UIEventListener.Get(buttonDone.gameObject).onClick += ProcessButtonDone;
	}
	
	void Update () 
	{

	}
	
	/////
	///// etc
	/////
	
	void ProcessButtonDone(GameObject sender)
	{
        // The sound is skipped when no AudioManager instance exists yet.
        if (null != AudioManager.GetSharedInstance())
        {
            AudioManager.GetSharedInstance().PlaySoundWithName(Constants.SOUND_BUTTON);
        }
	}
}
