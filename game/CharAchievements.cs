/*
 * Holds per-stage achievement data in static fields shared by every caller, and Load must run
 * before the other methods. On the first run Load stores a counters array of GameData.stagesLength
 * entries set to 100. It then reads the stored array back and creates fresh completion, news and
 * description arrays of that length. Progress queries go through LoadAllProgress, which builds a
 * new stagesLength-by-stagesLength string table on each call, and GetCharProgress takes one row of
 * that table.
 */
using UnityEngine;

//achievement-tasking for each individual character
[System.Serializable]
public class CharAchievements : MonoBehaviour
{
    //saved
	[System.NonSerialized] static public bool[] completedTasks; //is celebration popup happened or not
	[System.NonSerialized] static public string[] descriptions;
    [System.NonSerialized] static public bool[] isNews; //be displayed NEW in title
	[System.NonSerialized] static public bool isLoaded;
	
	//intermediate data used while playing
    [System.NonSerialized] static public int[] counters;
    [System.NonSerialized] static public int progressLength = 3;
	[System.NonSerialized] static public int[] progressCounters = new int[27];
    [System.NonSerialized] static public bool isNewChar; //just unlocked
    [System.NonSerialized] static public bool isAllCompleted;
    [System.NonSerialized] static public bool isCharAchieveDebugging;
    [System.NonSerialized] static public string uniqueCounter;

	static public void Load()
	{
        if (isCharAchieveDebugging) Debug.Log("CharAchievements: Load");

	    int i;
		if (!PlayerPrefs.HasKey("CharAchievementCounters")) //first time
		{
		    counters = new int[GameData.stagesLength];
            for (i = 0; i < counters.Length; i++) counters[i] = 100;
            PlayerPrefsX.SetIntArray("CharAchievementCounters", counters);
		}		
		// The array is read back even on the first run so that counters always mirrors what is
		// stored.
		counters = PlayerPrefsX.GetIntArray("CharAchievementCounters");

		// Indices 0 to 7 are set explicitly, so GameData.stagesLength must be at least 8 or these
		// lines throw.
		completedTasks = new bool[GameData.stagesLength];
        completedTasks[0] = true;
        completedTasks[1] = true;
        completedTasks[2] = false;
        completedTasks[3] = false;
        completedTasks[4] = false;
        completedTasks[5] = false;
        completedTasks[6] = false;
        completedTasks[7] = false;

		isNews = new bool[GameData.stagesLength];
		descriptions = new string[GameData.stagesLength];

        isAllCompleted = false;

		// Each Load recreates this array with 27 slots, discarding earlier values.
		progressCounters = new int[27];
        uniqueCounter = string.Empty;

		isLoaded = true;
	}
	
	
	static public int AddCounter(int inNum)
	{
        // Returns the stored value for inNum without changing it, and throws if Load has not run
        // or inNum is out of range.
        return counters[inNum];
    }
	
	
	static public void ResetCounter(int inNum)
	{
	}
	
	
	static public void SavePrevious()
	{
	}
	
	
	static public void SaveCompletedTask(int inNum)
	{
	}
	
	
	static public void Unlock()
	{
	}
	
	
	static public string[,] LoadAllProgress()
	{
		if (isCharAchieveDebugging) Debug.Log("CharAchievements: LoadAllProgress");
		return new string[GameData.stagesLength, GameData.stagesLength];
	}
	
	
	static public string[] GetCharProgress(int inClan)
	{
		if (isCharAchieveDebugging) Debug.Log("CharAchievements: GetCharProgress");
		return ToolsX.GetRowFromMultiArray(inClan, LoadAllProgress());
	}
	
	
	static public bool CheckProgress(int inAchieve)
	{
		int charNum = (int)(ToolsX.SnapToNum(inAchieve, 3f)/3); //clan num
		// achieveNum is the position within a block of three; for example, 25 % 3 = 1, read from
		// the row for charNum.
		int achieveNum = inAchieve%3; //achievement num
		string[] progressArray = GetCharProgress(charNum);
		switch(inAchieve)
		{
			// Achievements 24 to 26 count as done only at "2", while every other index needs "1",
			// so a "2" at another index reads as not done.
			case 24: //these have to be 2 to be true
			case 25:
			case 26: 
                return progressArray[achieveNum] == "2";
            default:
				return progressArray[achieveNum] == "1";
		}
	}
	
	
	static public void AddProgress(int inAchieve, int inTotal, Player inPlayer)
	{
	}
	
	
	static public void ResetProgress(int inAchieve, Player inPlayer)
	{
	}
	
	
	static public void AddUniqueCounter(int inAchieve, int inTotal, string inString, Player inPlayer)
	{

	}
	
	
	static public void SetLevelProgress(int inAchieve, Player inPlayer)
	{
	}
	
	
	static public void SetProgress(int inAchieve, Player inPlayer)
	{
	}
	
	
	static public void SetCharProgress(int inClan, int inAchieve, string inString)
	{
	}
	
	static public int GetCharProgressLevel(int inClan)
	{
		string[] progressArray = GetCharProgress(inClan);
		int computedLevel = 0;
		// Counts entries above zero; an empty (null) entry counts as none, and an entry that is
		// not a number makes int.Parse throw.
		foreach(string thing in progressArray)
		{
			if(thing != null && int.Parse(thing) > 0)
			{
				computedLevel++;
			}
		}
		return computedLevel;
	}
	
	//admin
	static public void DeleteAllProgress()
	{
	}
	
	static public void CompleteAllProgress()
	{
	}
}
