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

	// STAGE is the stage game under its older name.
	public enum GAME_TYPE
	{
		STAGEGAME,
		STAGE = STAGEGAME,
		WAVEGAME,
		TIMEATTACK,
	}

	public enum GAME_DIFFICULTY
	{
		EASY,
		NORMAL,
		HARD,
	}

	public enum MONSTERTYPE
	{
		MONSTER_TYPE_NORMAL,
		MONSTER_TYPE_ELITE,
		MONSTER_TYPE_MID_BOSS,
		MONSTER_TYPE_BOSS,
	}

	public enum PREVIOUS_STAGE_RESULT
	{
		NONE,
		CLEAR,
	}

	// Scores of the wave mode.
	public const int MinimumScore		= 1000;
	public const int StageClearPoint	= 5000;

	// Length of each floor's stage along x (by the floor index, 0 to 8), for the progress bar.
	public static readonly float[] stageLength = { 3000f, 3000f, 3000f, 3000f, 3000f, 3000f, 3000f, 3000f, 3000f };

	// Reward multiplier of the clear bonus per difficulty, and the reward level of the game modes.
	public static readonly float[] bonusValOfDifficulty = { 1.0f, 1.5f, 2.0f };
	public const float waveRewardLevelBaseVal			= 5f;
	public const float waveRewardMultipleVal			= 2f;
	public const float timeAttackRewardLevelBaseVal		= 5f;
	public const float timeAttackRewardMultipleVal		= 0.5f;

	// This build's version, which the version check sends to the game server.
	public const string APP_VERSION = "1.0.0";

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
