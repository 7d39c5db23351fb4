/*
 * Shows the end-of-dungeon result panel: counts up the play statistics, reveals a clear grade and
 * the difficulty, then saves rewards and progress when the player moves on. Awake looks up the
 * child widgets by name and hooks the next button. Open must come after Awake: it fills in the
 * difficulty and captions and starts CounterCoroutine. CounterCoroutine runs CountTime and
 * CountScore one after another, so each value finishes before the next label appears.
 * ProcessStageNextButton adds the earned black souls to the stored total, advances dungeon
 * progress through SaveClearDungeon and loads the clear bonus scene.
 */
using UnityEngine;
using System.Collections;
using System;

public class ResultPanelManager : MonoBehaviour {
	
	public enum DungeonMode
	{
		Stage,
		Wave,
		TimeAttack
	}
	
	/// <summary>
	/// Shared game store, read for difficulty, play statistics and the selected dungeon's stage,
	/// index and type.
	/// </summary>
	private GameInformationStorage GIS;
	private UISprite _clearRankSprite;
	
	private UILabel _difficultyLabel;
	private UISprite _difficultyIconSprite1;
	private UISprite _difficultyIconSprite2;
	
	private UILabel _playTimeLabel;
	private UILabel _damageCountLabel;
	private UILabel _maxComboCountLabel;
	private UILabel _maxDamageLabel;
	private UILabel _takeBlackSoulLabel;
	
	private string[] _dungeonName = {"림보", "분노지옥", "이단지옥", "얼음지옥", "검수지옥"};
	
	private UIButton _nextButton;
			
	void Awake()
	{
		GIS = GameInformationStorage.GetSharedInstance();
		// Children are found by exact name; if a child is renamed, FindChild returns null and the
		// GetComponent call on it fails.
		_clearRankSprite = transform.FindChild("Sprite (Ui_Grade)").GetComponent<UISprite>();
		_difficultyLabel = transform.FindChild("Label (difficulty)").GetComponent<UILabel>();
		_difficultyIconSprite1 = transform.FindChild("Sprite (Ui_LevelIconLeft)").GetComponent<UISprite>();
		_difficultyIconSprite2 = transform.FindChild("Sprite (Ui_LevelIconRight)").GetComponent<UISprite>();
		_playTimeLabel = transform.FindChild("Label (PlayTime)").GetComponent<UILabel>();
		_damageCountLabel = transform.FindChild("Label (DamagedCount)").GetComponent<UILabel>();
		_maxComboCountLabel = transform.FindChild("Label (BestCombo)").GetComponent<UILabel>();
		_maxDamageLabel = transform.FindChild("Label (BestDamage)").GetComponent<UILabel>();
		_takeBlackSoulLabel = transform.FindChild("Label (GetBlackSoulCount)").GetComponent<UILabel>();
		
		_nextButton = transform.FindChild("ButtonNext").GetComponent<UIButton>();
		// Subscribed once per instance in Awake, so each click runs ProcessStageNextButton once.
		UIEventListener.Get(_nextButton.gameObject).onClick += ProcessStageNextButton;
	}
	
	public void Open()
	{
		gameObject.SetActive(true);
		
		// The stored difficulty is an int compared against the cast DungeonType values; any other
		// value leaves the label and icons as they already were.
		if(GameInformationStorage.GetSharedInstance().GetStageDifficulty() == (int)DungeonType.Easy) {
			_difficultyLabel.text = ScriptManager.Instance.GetLabel(109);
			_difficultyIconSprite1.spriteName = "Ui_IconEasy"; 
			_difficultyIconSprite2.spriteName = "Ui_IconEasy"; 
		} else if(GameInformationStorage.GetSharedInstance().GetStageDifficulty() == (int)DungeonType.Normal) {
			_difficultyLabel.text = ScriptManager.Instance.GetLabel(110);
			_difficultyIconSprite1.spriteName = "Ui_IconNormal"; 
			_difficultyIconSprite2.spriteName = "Ui_IconNormal"; 
		} else if(GameInformationStorage.GetSharedInstance().GetStageDifficulty() == (int)DungeonType.Hard) {
			_difficultyLabel.text = ScriptManager.Instance.GetLabel(111);
			_difficultyIconSprite1.spriteName = "Ui_IconHard"; 
			_difficultyIconSprite2.spriteName = "Ui_IconHard"; 
		} 
		// Done after the sprite names change, so each icon's size matches its newly assigned
		// image.
		_difficultyIconSprite1.MakePixelPerfect();
		_difficultyIconSprite2.MakePixelPerfect();
		
		int nowStage = GameInformationStorage.GetSharedInstance().GetSelectedDungeonStage();
		// The captions are reapplied from ScriptManager's label table on every Open.
		transform.FindChild("Label_PlayTime").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(139);
		transform.FindChild("Label_DamageNum").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(140);
		transform.FindChild("Label_ComboNum").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(141);
		transform.FindChild("Label_MaxDamage").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(142);
		transform.FindChild("Label_GetBlackSoul").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(143);
		_nextButton.transform.FindChild("Label_Next").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(144);
		
		StartCoroutine("CounterCoroutine");
	}
	
	IEnumerator CounterCoroutine()
	{
		// Statistics are read only after this two-second delay, and the labels appear after a
		// further half second.
		yield return new WaitForSeconds(2.0f);
		double playTime = GameStageManager.GetSharedInstance().GetDoublePlayingTime();
		int damagedCnt = GIS.GetDamagedCnt();
		int bestCombo = GIS.GetBestComboCnt();
		int bestDamage = GIS.GetBestDamage();
		
		int getBlackSoulCnt = GameStageManager.GetSharedInstance().GetAddingBlackSoulInGame();
	
		yield return new WaitForSeconds(0.5f);
		
		_playTimeLabel.gameObject.SetActive(true);
		// Each count coroutine ends with its own half-second pause, so the five labels are
		// revealed one at a time.
		yield return StartCoroutine( CountTime(playTime, _playTimeLabel, "[f0ebdc]") );
		_damageCountLabel.gameObject.SetActive(true);
		yield return StartCoroutine( CountScore(damagedCnt, _damageCountLabel, "[eb3213]") );
		
		_maxComboCountLabel.gameObject.SetActive(true);
		yield return StartCoroutine( CountScore(bestCombo, _maxComboCountLabel, "[f0ebdc]") );
		
		_maxDamageLabel.gameObject.SetActive(true);
		yield return StartCoroutine( CountScore(bestDamage, _maxDamageLabel, "[f0ebdc]") );
		
		_takeBlackSoulLabel.gameObject.SetActive(true);
		yield return StartCoroutine( CountScore(getBlackSoulCnt, _takeBlackSoulLabel, "[f0ebdc]") );
		
		// The grade depends only on the damage count: 0 gives SSS, 1–2 SS, 3–4 S, 5–6 A, 7–8 B and
		// 9 or more C. For example, 4 hits gives S.
		if(damagedCnt == 0) {
			_clearRankSprite.spriteName = "Ui_GradeSSS"; // SSS 
		} else if(damagedCnt < 3) {
			_clearRankSprite.spriteName = "Ui_GradeSS"; // SS 
		} else if(damagedCnt < 5) {
			_clearRankSprite.spriteName = "Ui_GradeS"; // S
		} else if(damagedCnt < 7) {
			_clearRankSprite.spriteName = "Ui_GradeA"; // A
		} else if(damagedCnt < 9) {
			_clearRankSprite.spriteName = "Ui_GradeB"; // B
		} else {
			_clearRankSprite.spriteName = "Ui_GradeC"; // C 
		}
		
		_clearRankSprite.MakePixelPerfect();
		// The native-size scale s is doubled to 2s here, and the tween below shrinks it back to
		// half of that, which is s again, with an elastic ease over 0.8 seconds.
		_clearRankSprite.transform.localScale = new Vector3(_clearRankSprite.transform.localScale.x * 2.0f,
			_clearRankSprite.transform.localScale.y * 2.0f, 1);
		_clearRankSprite.gameObject.SetActive(true);
		transform.FindChild("Eff_ResultGradeHalo").gameObject.SetActive(true);
		
		AudioManager.GetSharedInstance().PlaySoundWithName(Constants.SOUND_RANK);
		TweenManager.GetSharedInstance().ScaleEase(_clearRankSprite.gameObject, 
			TweenManager.EaseType.EaseOutElastic, new Vector3(_clearRankSprite.transform.localScale.x * 0.5f,
			_clearRankSprite.transform.localScale.y * 0.5f, 1.0f), 0.8f);
		
		// Matches the 0.8-second tween, so the difficulty widgets appear only after the grade has
		// settled.
		yield return new WaitForSeconds(0.8f);
		
		transform.FindChild("Eff_ResultGradeHalo").gameObject.SetActive(true);
		_difficultyLabel.gameObject.SetActive(true);
		_difficultyIconSprite1.gameObject.SetActive(true);
		_difficultyIconSprite2.gameObject.SetActive(true);
		
		yield return new WaitForSeconds(0.8f);
		
		AudioManager.GetSharedInstance().PlaySoundWithName(Constants.SOUND_RANK_BUTTON);
		// 다음 버튼 찾아서 나타나게도
		_nextButton.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Counts the label up from 0 to score in about 100 frames, then shows the exact value. For
	/// example, 250 steps by 2 each frame, while 50 gives 50/100 = 0, which is raised to a step of
	/// 1 (50 frames). The last step can overshoot, for example 255 stepping by 2 shows 256, so the
	/// text is set to score after the loop. If score is zero or negative, the loop is skipped.
	/// </summary>
	IEnumerator CountScore(int score, UILabel scoreLabel, string fontColorAndScoreSign)
	{
		int count = 0;
		int deltaScorePerFrame = score / 100 == 0 ? 1 : score / 100;
		
		while(count < score)
		{
			AudioManager.GetSharedInstance().PlayIncreaseNumberSound();
			// Any key press ends the count early, and the exact value is shown straight away.
			if(Input.anyKeyDown) break;
			count += deltaScorePerFrame;
			// The prefix is an NGUI colour tag, and "n0" adds culture-specific group separators
			// with no decimals.
			scoreLabel.text = fontColorAndScoreSign + count.ToString("n0");
			yield return null;
		}
		
		AudioManager.GetSharedInstance().StopSoundWithName("Increase_Number");
		scoreLabel.text = fontColorAndScoreSign + score.ToString("n0");
		yield return new WaitForSeconds(0.5f);
	}
	
	// 1.21.5 to 1분 21초 50
	IEnumerator CountTime(double time, UILabel timeLabel, string fontColor)
	{
		double count = 0;
		double deltaTimePerFrame = time / 100 == 0 ? 1 : time / 100;
		
		TimeSpan playTime = new TimeSpan();
		string millSeconds = string.Empty;
		string colon = string.Empty;
		
		while(count < time)
		{
			AudioManager.GetSharedInstance().PlayIncreaseNumberSound();
			if(Input.anyKeyDown) break;
			playTime = GameStageManager.GetSharedInstance().GetGameStartTime().AddSeconds(count)- GameStageManager.GetSharedInstance().GetGameStartTime();
			// Shows the hundredths of a second in two digits: 500 ms shows as "50", 50 ms as "05".
			millSeconds = (playTime.Milliseconds / 10).ToString("00");
			// Pads single-digit seconds, so 65.05 seconds shows as 1:05:05 rather than 1:5:05.
			colon = playTime.Seconds.ToString().Length == 1 ? ":0": ":";
			count += deltaTimePerFrame;
			timeLabel.text = 
				fontColor + playTime.Minutes + colon + playTime.Seconds + ":" + millSeconds;
			yield return null;
		}
		
		AudioManager.GetSharedInstance().StopSoundWithName("Increase_Number");
		// Recomputes from the full time, so the label ends exact whether the loop finished or a
		// key skipped it.
		playTime = GameStageManager.GetSharedInstance().GetGameStartTime().AddSeconds(time) - GameStageManager.GetSharedInstance().GetGameStartTime();
		colon = playTime.Seconds.ToString().Length == 1 ? ":0": ":";
		millSeconds = (playTime.Milliseconds / 10).ToString("00");
		timeLabel.text =  
				fontColor + playTime.Minutes + colon + playTime.Seconds + ":" + millSeconds;

		yield return new WaitForSeconds(0.5f);
	}
	
	/// <summary>
	/// Order matters here. The earned souls are added to the stored total before the in-game count
	/// is zeroed, and progress is saved before the next scene loads. The mission calls run last,
	/// reading best combo from the reloaded store.
	/// </summary>
	private void ProcessStageNextButton(GameObject sender)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		
		// Reads the stored total as a boxed int, adds this run's souls and writes the sum back.
		int totalBlackSoul = (int)DefineManager.Instance().GetDefine(DefineType.UserBlackSoul)
			+ GameStageManager.GetSharedInstance().GetAddingBlackSoulInGame();
		DefineManager.Instance().SetDefine(DefineType.UserBlackSoul, totalBlackSoul);

		GIS.ReloadData();
		
		// Zeroing after the add means a second press adds nothing more.
		GameStageManager.GetSharedInstance().SetAddingBlackSoulInGame(0);
		SaveClearDungeon();
		
		SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_CLEAR_BONUS);
		
		MissionManager.Instance().ClearStage();
		MissionManager.Instance().Combo(GIS.GetBestComboCnt());
	}

	void SaveClearDungeon()
	{
		// Flattens stage and slot into one index, nine slots per stage. For example, stage 2 slot
		// 3 gives 21, and stage 4 slot 8 gives 44.
		int clearDungeonIndex = GIS.GetSelectedDungeonStage() * 9 + GIS.GetSelectedDungeonIndex();
		int dungeonOpen = (int)DefineManager.Instance().GetDefine(DefineType.DungeonOpen);
		// Progress is saved only when the cleared dungeon belongs to the tier recorded as open.
		if (dungeonOpen != (int)GIS.GetSelectedDungeonType()) return;
		
		DungeonType type = GIS.GetSelectedDungeonType();
		
		// If the type is not Easy, Normal or Hard, these defaults remain and compareValue 0 is
		// used.
		DefineType define = DefineType.Dungeon_Normal;
		int compareValue = 0;
		if( type == DungeonType.Easy )
		{
			define = DefineType.Dungeon_Easy;			
			compareValue = int.Parse(DefineManager.Instance().GetDefine(DefineType.Dungeon_Easy) as string);
		}
		else if( type == DungeonType.Normal )
		{
			define = DefineType.Dungeon_Normal;
			compareValue = int.Parse(DefineManager.Instance().GetDefine(DefineType.Dungeon_Normal) as string);
		}
		else if( type == DungeonType.Hard )
		{
			define = DefineType.Dungeon_Hard;
			compareValue = int.Parse(DefineManager.Instance().GetDefine(DefineType.Dungeon_Hard) as string);		
		}
		
		// Only clearing the tier's current frontier advances it. Replaying an earlier dungeon
		// changes nothing; for example, with stored "21", only clearing 21 writes "22".
		if( compareValue != clearDungeonIndex ) return;
		
		// Clearing index 44 finishes the tier and opens the next one, unless the open tier is
		// already Hard.
		if(clearDungeonIndex == 44)
		{
			// On Hard the frontier stays at 44 and nothing is written. Otherwise, 44 is stored and
			// DungeonOpen is incremented as an integer and saved as a string.
			if(dungeonOpen == (int)DungeonType.Hard) return;
			DefineManager.Instance().SetDefine(define, "44");
			dungeonOpen++;
			DefineManager.Instance().SetDefine(DefineType.DungeonOpen, dungeonOpen.ToString());
		}
		else {
			clearDungeonIndex++;
			DefineManager.Instance().SetDefine(define, clearDungeonIndex.ToString());
		}
	}
	
	void Update () {
		
	}
}
