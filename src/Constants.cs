using UnityEngine;

/// <summary>
/// Game-wide settings: the current text language and the sound names that callers pass to
/// AudioManager.PlaySoundWithName (file names under Resources/Sounds).
/// </summary>
public class Constants
{
	public enum Language
	{
		Chinese,
		English,
		Japanese,
		Korean,
	}

	// Set from the saved Language define at the logo scene and by the language buttons.
	public static Language SystemLanguage = Language.English;

	public const string SOUND_BUTTON			= "button";
	public const string SOUND_BGM_GAME			= "FW_InGame_Mastered";
	public const string SOUND_CLEAR_DUNGEON		= "Clear_Dungeon";
	public const string SOUND_GAIN_ITEM_CLEAR	= "Gain_Item_DungeonClear";
	public const string SOUND_GAMEOVER_1		= "Voice_GameOver_1";
	public const string SOUND_OPEN_BOX			= "Open_Box";
	public const string SOUND_RANK				= "Rank";
	public const string SOUND_RANK_BUTTON		= "Rank_Button";
	public const string SOUND_REVIVE			= "resurrection";
	public const string SOUND_SLOT_SPIN			= "Slot_WheelSpin";
	public const string SOUND_SLOT_STOP			= "Slot_Stop";
}
