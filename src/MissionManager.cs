/*
 * Keeps one easy, one normal and one hard daily mission with their progress, and saves them
 * through DefineManager as a day key plus one comma-separated string. Instance creates the
 * component on first use and runs InitMissionData, which reloads today's string or, on any other
 * day, picks new mission indices and resets progress. Game events call the matching method, which
 * reads the mission's row from ScriptManager by index, checks its "name", "complete" and sometimes
 * "location" fields, raises progress and rewrites the whole string. The clear and reward queries
 * read the same in-memory MissionData, and GetReward saves its reward flags.
 */
using UnityEngine;
using System.Text;
using System;

/// <summary>
/// State of today's three missions: the index of the row to read through
/// ScriptManager.GetMissionDictionary, the progress counted so far, and whether the reward has been
/// claimed.
/// </summary>
public class MissionData
{
	/// <summary>
	/// Rolled in 1000..1041 on a new day; only this mission is advanced by the enchant, potion,
	/// stage, gold, soul and combo events.
	/// </summary>
	public int EasyIndex;
	/// <summary>
	/// Rolled in 2000..2029 on a new day; advanced only by KillMonster.
	/// </summary>
	public int NormalIndex;
	/// <summary>
	/// Rolled in 3000..3007 on a new day; advanced only by KillMonster.
	/// </summary>
	public int HardIndex;
	
	/// <summary>
	/// Compared against the row's "complete" value; an event that adds an amount can push it past
	/// that value, because the limit is checked before the amount is added.
	/// </summary>
	public int EasyProgress;
	public int NormalProgress;
	public int HardProgress;
	
	/// <summary>
	/// Saved as 1 or 0 in the mission string; on load, any nonzero field reads as true.
	/// </summary>
	public bool EasyAlreadyReward;
	public bool NormalAlreadyReward;
	public bool HardAlreadyReward;
}

/// <summary>
/// Singleton component that owns currentMission and is the only writer of the MissionDay and
/// MissionData defines shown here.
/// </summary>
public class MissionManager : MonoBehaviour 
{
    // member variables
	private MissionData currentMission = null;
	
	// Temp String
    private StringBuilder tempString = new StringBuilder();
	
    // singleton
    private static MissionManager sharedInstance = null;
	
    /// <summary>
    /// Lazily creates the manager on first call, so mission data is loaded the first time anything
    /// asks for it.
    /// </summary>
    public static MissionManager Instance()
    {
        if(sharedInstance == null)
        {
            // AddComponent on a fresh GameObject gives the instance a scene object of its own; no
            // other creation path sets sharedInstance.
            sharedInstance = new GameObject("MissionManager").AddComponent<MissionManager>();
        	// Runs once, right after creation, so currentMission is set before any getter or event
        	// method can dereference it.
        	sharedInstance.InitMissionData();
        }
		
        return sharedInstance;
    }
	
	// ******** Init Method ********	
	public void InitMissionData()
	{
		// Day key is year, month and day with zero padding, e.g. 2024-3-5 gives "20240305", so
		// each date has its own key.
		tempString.Remove(0, tempString.Length);
		tempString.Append(DateTime.Today.ToString("yyyyMMdd"));
		
		// Saved day key from the last reset. It must parse as an integer, and so must the string
		// saved under MissionData in the branch below.
		string saveDay = DefineManager.Instance().GetDefine(DefineType.MissionDay) as string;
		string curDay = tempString.ToString();
		
		currentMission = new MissionData();
		
		// Only an exact match reloads saved data; any other saved day, earlier or later, takes the
		// reset branch.
		if(int.Parse(saveDay) == int.Parse(curDay))
		{	
			// Nine fields in groups of three, index, progress and reward flag, for easy, normal
			// and hard, e.g. "1012,3,0,2005,1,0,3003,0,0" gives easy index 1012 with progress 3.
			string[] dayMission = (DefineManager.Instance().GetDefine(DefineType.MissionData) as string).Split(',');
			
			// saved data
			currentMission.EasyIndex = int.Parse(dayMission[0]);
			currentMission.NormalIndex = int.Parse(dayMission[3]);
			currentMission.HardIndex = int.Parse(dayMission[6]);
			
			currentMission.EasyProgress = int.Parse(dayMission[1]);
			currentMission.NormalProgress = int.Parse(dayMission[4]);
			currentMission.HardProgress = int.Parse(dayMission[7]);
			
			currentMission.EasyAlreadyReward = (int.Parse(dayMission[2]) == 0) ? false : true;
			currentMission.NormalAlreadyReward = (int.Parse(dayMission[5]) == 0) ? false : true;
			currentMission.HardAlreadyReward = (int.Parse(dayMission[8]) == 0) ? false : true;
		}
		// next day
		else
		{
			// The buffer is rebuilt here because the day key was only copied out into curDay
			// above.
			tempString.Remove(0, tempString.Length);
			tempString.Append(DateTime.Today.ToString("yyyyMMdd"));
			
			// The new day is stored before the new missions are written, so a later load compares
			// against today.
			DefineManager.Instance().SetDefine(DefineType.MissionDay, tempString.ToString());
			
			// Random.Range with integer bounds excludes the upper bound, so the easy index is 1000
			// through 1041, normal 2000 through 2029 and hard 3000 through 3007.
			currentMission.EasyIndex = UnityEngine.Random.Range(1000, 1042);
			currentMission.NormalIndex = UnityEngine.Random.Range(2000, 2030);
			currentMission.HardIndex = UnityEngine.Random.Range(3000, 3008);
			
			currentMission.EasyProgress = 0;
			currentMission.NormalProgress = 0;
			currentMission.HardProgress = 0;
			
			currentMission.EasyAlreadyReward = false;
			currentMission.NormalAlreadyReward = false;
			currentMission.HardAlreadyReward = false;
			
			// Writes the nine-field layout with zero progress and unclaimed rewards, e.g.
			// "1012,0,0,2005,0,0,3003,0,0".
			tempString.Remove(0, tempString.Length);
			tempString.Append(currentMission.EasyIndex.ToString());
			tempString.Append(",0,0,");
			tempString.Append(currentMission.NormalIndex.ToString());
			tempString.Append(",0,0,");
			tempString.Append(currentMission.HardIndex.ToString());
			tempString.Append(",0,0");
			
			DefineManager.Instance().SetDefine(DefineType.MissionData, tempString.ToString());
		}
	}
	
	public MissionData GetMissionData()
	{
		// Returns the live object, so a caller that changes its fields changes what later saves in
		// this class write.
		return currentMission;
	}

	/// <summary>
	/// Whether today's mission (0 easy, 1 normal, 2 hard) has reached its "complete" count.
	/// </summary>
	public bool GetIsClearTodayMission(int index)
	{
		// The arrays map 0, 1 and 2 to easy, normal and hard; any other index throws
		// IndexOutOfRangeException.
		int[] missionIndex = { currentMission.EasyIndex, currentMission.NormalIndex, currentMission.HardIndex };
		int[] progress = { currentMission.EasyProgress, currentMission.NormalProgress, currentMission.HardProgress };
		// For example, a row with "complete" of 10 counts as cleared at progress 10 or above,
		// including an overshoot such as 12.
		return progress[index] >= int.Parse(ScriptManager.Instance.GetMissionDictionary(missionIndex[index])["complete"]);
	}

	/// <summary>
	/// Whether today's mission (0 easy, 1 normal, 2 hard) has had its reward claimed.
	/// </summary>
	public bool GetIsRewardTodayMission(int index)
	{
		// Same index mapping as GetIsClearTodayMission; reads the flags as currently held in
		// memory.
		bool[] rewarded = { currentMission.EasyAlreadyReward, currentMission.NormalAlreadyReward, currentMission.HardAlreadyReward };
		return rewarded[index];
	}
	
	/// <summary>
	/// Counts toward the easy mission only when its row's name is "Weapon" and progress is still
	/// below "complete"; enchantCount is added whole, so complete 10, progress 9 and count 3 gives
	/// 12.
	/// </summary>
	public void EnchantWeapon(int enchantCount)
	{
		if(ScriptManager.Instance.GetMissionDictionary(currentMission.EasyIndex)["name"] == "Weapon"
			&& int.Parse(ScriptManager.Instance.GetMissionDictionary(currentMission.EasyIndex)["complete"]) 
				> currentMission.EasyProgress)
		{
			currentMission.EasyProgress += enchantCount;
			
			// Every progress save writes the three reward flags as they are, so a reward already
			// granted today stays claimed after a restart.
			tempString.Remove(0, tempString.Length);
			// Same nine-field order that InitMissionData parses, so a field out of place here
			// would read back into the wrong slot.
			tempString.Append(currentMission.EasyIndex.ToString());
			tempString.Append(",");
			tempString.Append(currentMission.EasyProgress.ToString());
			tempString.Append(currentMission.EasyAlreadyReward ? ",1," : ",0,");
			tempString.Append(currentMission.NormalIndex.ToString());
			tempString.Append(",");
			tempString.Append(currentMission.NormalProgress.ToString());
			tempString.Append(currentMission.NormalAlreadyReward ? ",1," : ",0,");
			tempString.Append(currentMission.HardIndex.ToString());
			tempString.Append(",");
			tempString.Append(currentMission.HardProgress.ToString());
			tempString.Append(currentMission.HardAlreadyReward ? ",1" : ",0");
		
			DefineManager.Instance().SetDefine(DefineType.MissionData, tempString.ToString());
		}
	}
	
	/// <summary>
	/// Same check-add-save steps as EnchantWeapon, for an easy mission named "Angel".
	/// </summary>
	public void EnchantAngel(int enchantCount)
	{
		if(ScriptManager.Instance.GetMissionDictionary(currentMission.EasyIndex)["name"] == "Angel"
			&& int.Parse(ScriptManager.Instance.GetMissionDictionary(currentMission.EasyIndex)["complete"]) 
				> currentMission.EasyProgress)
		{
			currentMission.EasyProgress += enchantCount;
			
			tempString.Remove(0, tempString.Length);
			tempString.Append(currentMission.EasyIndex.ToString());
			tempString.Append(",");
			tempString.Append(currentMission.EasyProgress.ToString());
			tempString.Append(currentMission.EasyAlreadyReward ? ",1," : ",0,");
			tempString.Append(currentMission.NormalIndex.ToString());
			tempString.Append(",");
			tempString.Append(currentMission.NormalProgress.ToString());
			tempString.Append(currentMission.NormalAlreadyReward ? ",1," : ",0,");
			tempString.Append(currentMission.HardIndex.ToString());
			tempString.Append(",");
			tempString.Append(currentMission.HardProgress.ToString());
			tempString.Append(currentMission.HardAlreadyReward ? ",1" : ",0");
		
			DefineManager.Instance().SetDefine(DefineType.MissionData, tempString.ToString());
		}
	}
	
	/// <summary>
	/// Adds one per purchase while the easy mission is named "Potion" and not yet complete.
	/// </summary>
	public void BuyPotion()
	{
		if(ScriptManager.Instance.GetMissionDictionary(currentMission.EasyIndex)["name"] == "Potion"
			&& int.Parse(ScriptManager.Instance.GetMissionDictionary(currentMission.EasyIndex)["complete"]) 
				> currentMission.EasyProgress)
		{
			currentMission.EasyProgress++;
			
			tempString.Remove(0, tempString.Length);
			tempString.Append(currentMission.EasyIndex.ToString());
			tempString.Append(",");
			tempString.Append(currentMission.EasyProgress.ToString());
			tempString.Append(currentMission.EasyAlreadyReward ? ",1," : ",0,");
			tempString.Append(currentMission.NormalIndex.ToString());
			tempString.Append(",");
			tempString.Append(currentMission.NormalProgress.ToString());
			tempString.Append(currentMission.NormalAlreadyReward ? ",1," : ",0,");
			tempString.Append(currentMission.HardIndex.ToString());
			tempString.Append(",");
			tempString.Append(currentMission.HardProgress.ToString());
			tempString.Append(currentMission.HardAlreadyReward ? ",1" : ",0");
		
			DefineManager.Instance().SetDefine(DefineType.MissionData, tempString.ToString());
		}
	}
	
	/// <summary>
	/// Adds one per cleared stage while the easy mission is named "Stage" and not yet complete.
	/// </summary>
	public void ClearStage()
	{
		if(ScriptManager.Instance.GetMissionDictionary(currentMission.EasyIndex)["name"] == "Stage"
			&& int.Parse(ScriptManager.Instance.GetMissionDictionary(currentMission.EasyIndex)["complete"]) 
				> currentMission.EasyProgress)
		{
			currentMission.EasyProgress++;
			
			tempString.Remove(0, tempString.Length);
			tempString.Append(currentMission.EasyIndex.ToString());
			tempString.Append(",");
			tempString.Append(currentMission.EasyProgress.ToString());
			tempString.Append(currentMission.EasyAlreadyReward ? ",1," : ",0,");
			tempString.Append(currentMission.NormalIndex.ToString());
			tempString.Append(",");
			tempString.Append(currentMission.NormalProgress.ToString());
			tempString.Append(currentMission.NormalAlreadyReward ? ",1," : ",0,");
			tempString.Append(currentMission.HardIndex.ToString());
			tempString.Append(",");
			tempString.Append(currentMission.HardProgress.ToString());
			tempString.Append(currentMission.HardAlreadyReward ? ",1" : ",0");
		
			DefineManager.Instance().SetDefine(DefineType.MissionData, tempString.ToString());
		}
	}
	
	/// <summary>
	/// Adds the whole gold amount while the easy mission is named "Gold" and progress is below
	/// "complete"; a single large pickup can move it well past the target.
	/// </summary>
	public void GetGold(int goldAmount)
	{
		if(ScriptManager.Instance.GetMissionDictionary(currentMission.EasyIndex)["name"] == "Gold"
			&& int.Parse(ScriptManager.Instance.GetMissionDictionary(currentMission.EasyIndex)["complete"]) 
				> currentMission.EasyProgress)
		{
			currentMission.EasyProgress = currentMission.EasyProgress + goldAmount;
			
			tempString.Remove(0, tempString.Length);
			tempString.Append(currentMission.EasyIndex.ToString());
			tempString.Append(",");
			tempString.Append(currentMission.EasyProgress.ToString());
			tempString.Append(currentMission.EasyAlreadyReward ? ",1," : ",0,");
			tempString.Append(currentMission.NormalIndex.ToString());
			tempString.Append(",");
			tempString.Append(currentMission.NormalProgress.ToString());
			tempString.Append(currentMission.NormalAlreadyReward ? ",1," : ",0,");
			tempString.Append(currentMission.HardIndex.ToString());
			tempString.Append(",");
			tempString.Append(currentMission.HardProgress.ToString());
			tempString.Append(currentMission.HardAlreadyReward ? ",1" : ",0");
		
			DefineManager.Instance().SetDefine(DefineType.MissionData, tempString.ToString());
		}
	}
	
	/// <summary>
	/// Same accumulation as GetGold for a "Blacksoul" easy mission.
	/// </summary>
	public void GetBlackSoul(int soulAmount)
	{
		if(ScriptManager.Instance.GetMissionDictionary(currentMission.EasyIndex)["name"] == "Blacksoul"
			&& int.Parse(ScriptManager.Instance.GetMissionDictionary(currentMission.EasyIndex)["complete"]) 
				> currentMission.EasyProgress)
		{
			currentMission.EasyProgress = currentMission.EasyProgress + soulAmount;
			
			tempString.Remove(0, tempString.Length);
			tempString.Append(currentMission.EasyIndex.ToString());
			tempString.Append(",");
			tempString.Append(currentMission.EasyProgress.ToString());
			tempString.Append(currentMission.EasyAlreadyReward ? ",1," : ",0,");
			tempString.Append(currentMission.NormalIndex.ToString());
			tempString.Append(",");
			tempString.Append(currentMission.NormalProgress.ToString());
			tempString.Append(currentMission.NormalAlreadyReward ? ",1," : ",0,");
			tempString.Append(currentMission.HardIndex.ToString());
			tempString.Append(",");
			tempString.Append(currentMission.HardProgress.ToString());
			tempString.Append(currentMission.HardAlreadyReward ? ",1" : ",0");
		
			DefineManager.Instance().SetDefine(DefineType.MissionData, tempString.ToString());
		}
	}
	
	/// <summary>
	/// Progress is not counted up here: a run only counts once its maxCombo reaches "complete", and
	/// then the mission is marked as done.
	/// </summary>
	public void Combo(int maxCombo)
	{
		if(ScriptManager.Instance.GetMissionDictionary(currentMission.EasyIndex)["name"] == "Combo"
			&& int.Parse(ScriptManager.Instance.GetMissionDictionary(currentMission.EasyIndex)["complete"]) 
				<= maxCombo)
		{
			// Takes the larger of "complete" and the current progress, e.g. complete 30 and
			// progress 0 give 30, and a later run of 50 still leaves it at 30.
			currentMission.EasyProgress = 
				(int.Parse(ScriptManager.Instance.GetMissionDictionary(currentMission.EasyIndex)["complete"]) 
					> currentMission.EasyProgress) 
					? int.Parse(ScriptManager.Instance.GetMissionDictionary(currentMission.EasyIndex)["complete"]) 
						: currentMission.EasyProgress;
			
			tempString.Remove(0, tempString.Length);
			tempString.Append(currentMission.EasyIndex.ToString());
			tempString.Append(",");
			tempString.Append(currentMission.EasyProgress.ToString());
			tempString.Append(currentMission.EasyAlreadyReward ? ",1," : ",0,");
			tempString.Append(currentMission.NormalIndex.ToString());
			tempString.Append(",");
			tempString.Append(currentMission.NormalProgress.ToString());
			tempString.Append(currentMission.NormalAlreadyReward ? ",1," : ",0,");
			tempString.Append(currentMission.HardIndex.ToString());
			tempString.Append(",");
			tempString.Append(currentMission.HardProgress.ToString());
			tempString.Append(currentMission.HardAlreadyReward ? ",1" : ",0");
		
			DefineManager.Instance().SetDefine(DefineType.MissionData, tempString.ToString());
		}
	}
	
	/// <summary>
	/// Checks every mission, not only the easy one, so one kill can advance several missions at
	/// once and is then saved a single time.
	/// </summary>
	public void KillMonster(string name)
	{
		bool isChagned = false;
		// Unity names instantiated objects with a "(Clone)" suffix; it is stripped so the name can
		// match a row's "name" field.
		string monsterName = name.Replace("(Clone)", string.Empty);
			
		// One is added to the selected stage before it is compared with a row's "location".
		var curStage = GameInformationStorage.GetSharedInstance().GetSelectedDungeonStage() + 1;
		var curType = (int)GameInformationStorage.GetSharedInstance().GetSelectedDungeonType();
		
		if(ScriptManager.Instance.GetMissionDictionary(currentMission.EasyIndex)["name"]
			== monsterName)
		{
			// A "location" below 6 is matched against the stage number; 6 or more is matched
			// against the dungeon type cast to int.
			if(int.Parse(ScriptManager.Instance.GetMissionDictionary(currentMission.EasyIndex)["location"]) 
				< 6)
			{
				if(int.Parse(ScriptManager.Instance.GetMissionDictionary(currentMission.EasyIndex)["location"])
					== curStage
					&& int.Parse(ScriptManager.Instance.GetMissionDictionary(currentMission.EasyIndex)["complete"]) 
						> currentMission.EasyProgress)
				{
					isChagned = true;
					currentMission.EasyProgress += 1;
				}
			}
			else
			{
				if(int.Parse(ScriptManager.Instance.GetMissionDictionary(currentMission.EasyIndex)["location"])
					== curType
					&& int.Parse(ScriptManager.Instance.GetMissionDictionary(currentMission.EasyIndex)["complete"]) 
					> currentMission.EasyProgress)
				{
					isChagned = true;
					currentMission.EasyProgress += 1;
				}
			}
		}
		
		// Checked independently of the easy mission, with the same location rules and its own
		// progress cap.
		if(ScriptManager.Instance.GetMissionDictionary(currentMission.NormalIndex)["name"]
			== monsterName)
		{
			if(int.Parse(ScriptManager.Instance.GetMissionDictionary(currentMission.NormalIndex)["location"]) 
				< 6)
			{
				if(int.Parse(ScriptManager.Instance.GetMissionDictionary(currentMission.NormalIndex)["location"])
					== curStage
					&& int.Parse(ScriptManager.Instance.GetMissionDictionary(currentMission.NormalIndex)["complete"]) 
						> currentMission.NormalProgress)
				{
					isChagned = true;
					currentMission.NormalProgress += 1;
				}
			}
			else
			{
				if(int.Parse(ScriptManager.Instance.GetMissionDictionary(currentMission.NormalIndex)["location"])
					== curType
					&& int.Parse(ScriptManager.Instance.GetMissionDictionary(currentMission.NormalIndex)["complete"]) 
						> currentMission.NormalProgress)
				{
					isChagned = true;
					currentMission.NormalProgress += 1;
				}
			}
		}
		
		// Same as the normal check, applied to the hard mission.
		if(ScriptManager.Instance.GetMissionDictionary(currentMission.HardIndex)["name"]
			== monsterName)
		{
			if(int.Parse(ScriptManager.Instance.GetMissionDictionary(currentMission.HardIndex)["location"]) 
				< 6)
			{
				if(int.Parse(ScriptManager.Instance.GetMissionDictionary(currentMission.HardIndex)["location"])
					== curStage
					&& int.Parse(ScriptManager.Instance.GetMissionDictionary(currentMission.HardIndex)["complete"]) 
						> currentMission.HardProgress)
				{
					isChagned = true;
					currentMission.HardProgress += 1;
				}
			}
			else
			{
				if(int.Parse(ScriptManager.Instance.GetMissionDictionary(currentMission.HardIndex)["location"])
					== curType
					&& int.Parse(ScriptManager.Instance.GetMissionDictionary(currentMission.HardIndex)["complete"]) 
						> currentMission.HardProgress)
				{
					isChagned = true;
					currentMission.HardProgress += 1;
				}
			}
		}
		
		// Saves only when at least one mission moved, so kills that match nothing cost no write.
		if(isChagned)
		{
			tempString.Remove(0, tempString.Length);
			tempString.Append(currentMission.EasyIndex.ToString());
			tempString.Append(",");
			tempString.Append(currentMission.EasyProgress.ToString());
			tempString.Append(currentMission.EasyAlreadyReward ? ",1," : ",0,");
			tempString.Append(currentMission.NormalIndex.ToString());
			tempString.Append(",");
			tempString.Append(currentMission.NormalProgress.ToString());
			tempString.Append(currentMission.NormalAlreadyReward ? ",1," : ",0,");
			tempString.Append(currentMission.HardIndex.ToString());
			tempString.Append(",");
			tempString.Append(currentMission.HardProgress.ToString());
			tempString.Append(currentMission.HardAlreadyReward ? ",1" : ",0");
		
			DefineManager.Instance().SetDefine(DefineType.MissionData, tempString.ToString());
		}
	}
	
	/// <summary>
	/// Sets no flag itself: it saves the reward flags as they stand on currentMission, which
	/// GetMissionData hands out by reference, along with current progress.
	/// </summary>
	public void GetReward()
	{
		tempString.Remove(0, tempString.Length);
		tempString.Append(currentMission.EasyIndex.ToString());
		tempString.Append(",");
		tempString.Append(currentMission.EasyProgress.ToString());
		tempString.Append(",");
		// Written as "1" or "0"; InitMissionData treats any nonzero value as claimed.
		if(currentMission.EasyAlreadyReward)
		{
			tempString.Append("1");
		}
		else
		{
			tempString.Append("0");
		}
		tempString.Append(",");
		tempString.Append(currentMission.NormalIndex.ToString());
		tempString.Append(",");
		tempString.Append(currentMission.NormalProgress.ToString());
		tempString.Append(",");
		if(currentMission.NormalAlreadyReward)
		{
			tempString.Append("1");
		}
		else
		{
			tempString.Append("0");
		}
		tempString.Append(",");
		tempString.Append(currentMission.HardIndex.ToString());
		tempString.Append(",");
		tempString.Append(currentMission.HardProgress.ToString());
		tempString.Append(",");
		if(currentMission.HardAlreadyReward)
		{
			tempString.Append("1");
		}
		else
		{
			tempString.Append("0");
		}

		// Replaces the whole saved string, so it also persists any progress changed in memory
		// since the last event save.
		DefineManager.Instance().SetDefine(DefineType.MissionData, tempString.ToString());
	}
	
}
