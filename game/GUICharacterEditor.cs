/*
 * Runs a character editor screen where a player picks a clan, a tint and an accessory through
 * three carousels and previews the result on a PlayerMesh. Carousel 0 holds accessories, 1 tints
 * and 2 saved profiles. Saved profiles live in PlayerPrefs under contiguous keys "Profile0",
 * "Profile1" and so on, each a string array of name, clan, tint and accessory, and every counting
 * loop stops at the first missing key. Each Set method selects a carousel entry, and the matching
 * Update method reads that selection back, refreshes the mesh and, when playerNum is 0 or more,
 * writes the choice to PlayerDataX. Changing tint, style or clan resets the profile carousel to
 * entry 0.
 */
using UnityEngine;
using System;

[System.Serializable]
public class GUICharacterEditor : MonoBehaviour 
{	
	public PlayerMesh playerMeshScript;

	public GameObject imgSelect;
	public GUIButton selectButton;
	public MeshRenderer selectButtonRenderer;
	public MeshRenderer imgSelectRenderer;
	public GUIAtlas imgController;
	public GUIAtlas imgNextButton;
	public TextMesh labelPressTo;
	public TextMesh labelReady;
	public TextMesh labelName;
	
	public GUICarousel[] carouselScripts;
	public GUIArray badgeArrayScript;
	public GUIBar[] statBars;
	/// <summary>
	/// UpdateClan reads row clanNum+1 and column i+1 of this table, so row 0 and column 0 are never
	/// read.
	/// </summary>
	string[,] charStats;
	
	public GameObject btnClanLeft;
	public GameObject btnClanRight;
	public GameObject guiMainControl;

	/// <summary>
	/// With -1, edits only change the preview and nothing is written to PlayerDataX.
	/// </summary>
	public int playerNum = -1;
	public int clanNum;
	public int tintNum;
	public int accessoryNum;
	/// <summary>
	/// Unlock flags for the current clan, as returned by UpdateProgress.
	/// </summary>
	public bool[] charProgress;

	/// <summary>
	/// Profile count as of the last PopulateProfiles; starting at -1 makes the first CheckProfiles
	/// call always reload.
	/// </summary>
	int profileTotal = -1;
	bool isDebugging;
	void Start()
	{
		if(isDebugging) Debug.Log(GetType() + ": Start");

		CharAchievements.Load();
		charStats = ToolsX.CsvToMultiArray("Data/Profile");
		CheckProfiles();
	}
	void OnEnable()
	{
		if(isDebugging) Debug.Log(GetType() + ": OnEnable");
		StartCoroutine(Open());
	}
	System.Collections.IEnumerator Open()
	{
		if(isDebugging) Debug.Log(GetType() + ": Open");
		// The selection is reset after 0.2 seconds, and only then are default profiles added if no
		// profile key exists.
		yield return StartCoroutine(ResetProfileSelection(0.2f));
		DefaultProfiles();
	}
	public void CarouselInput(GUICarousel otherComponent)
	{
		if(isDebugging) Debug.Log(GetType() + ": CarouselInput: " + otherComponent.gameObject.name);

		string curTag = otherComponent.gameObject.tag;
		if(curTag == "GUIColorCarousel")
		{
			UpdateTint();
			StartCoroutine(ResetProfileSelection(0));
		}
		else if(curTag == "GUIStyleCarousel")
		{
			UpdateAccessory();
			StartCoroutine(ResetProfileSelection(0));
		}
		else if(curTag == "GUIProfileCarousel")
		{	
			// A changed count starts a reload and returns false, so a profile is shown only when
			// the carousel already matches PlayerPrefs.
			if(CheckProfiles()) ShowProfile(otherComponent.select);
		}
	}
	public void ButtonInput(GUIButton otherComponent)
	{
		if(isDebugging) Debug.Log(GetType() + ": ButtonInput");
		
		string curName = otherComponent.gameObject.name;
		if(curName == "Btn Player Left") UpdateClan(-1);
		else if(curName == "Btn Player Right") UpdateClan(1);
	}
	public System.Collections.IEnumerator ResetProfileSelection(float inTime)
	{
		if(isDebugging) Debug.Log(GetType() + ": ResetProfileSelection: " + inTime);

		yield return (new WaitForSeconds(inTime));
		carouselScripts[2].selectTarget(0);
		// Entry 0 stands for an unsaved look, and the name becomes a default such as "P1" for
		// playerNum 0.
		if(playerNum >= 0) PlayerDataX.UpdateData(playerNum, charIndex.Name, "P" + (playerNum+1));
	}
	public bool CheckProfiles()
	{
		if(isDebugging) Debug.Log(GetType() + ": CheckProfiles");

		int profileCount = 0;
		while(PlayerPrefs.HasKey("Profile" + profileCount)) profileCount ++;
		if(profileCount != profileTotal)
		{
			StartCoroutine(ReloadProfiles());
			return false;
		}
		else return true;
	}
	public void PopulateProfiles()
	{
		if(isDebugging) Debug.Log(GetType() + ": PopulateProfiles");
		
		profileTotal = 0;		
		while(PlayerPrefs.HasKey("Profile" + profileTotal))
		{
			// Only element 0 of each array, the name, goes into the carousel, appended in key
			// order.
			carouselScripts[2].Add(PlayerPrefsX.GetStringArray("Profile" + profileTotal)[0]);
			profileTotal ++;
		}
	}
	public void DefaultProfiles()
	{
		if(isDebugging) Debug.Log(GetType() + ": DefaultProfiles");

		// clanNum, tintNum and accessoryNum are set before each AddProfile because it saves their
		// current values.
		if(TotalProfiles() <= 0)
		{
			clanNum = 3;
			tintNum = 4;
			accessoryNum = 1;	
			AddProfile("Charlie");
			clanNum = 7;
			tintNum = 17;
			accessoryNum = 1;	
			AddProfile("Gus");
			clanNum = 1;
			tintNum = 11;
			accessoryNum = 1;	
			AddProfile("Indie");
		}
	}
	public void DeleteAllProfiles()
	{
		if(isDebugging) Debug.Log(GetType() + ": DeleteAllProfiles");

		int profileCount = 0;
		while(PlayerPrefs.HasKey("Profile" + profileCount))
		{
			PlayerPrefs.DeleteKey("Profile" + profileCount);
			profileCount ++;
		}
		StartCoroutine(ReloadProfiles());
	}
	public System.Collections.IEnumerator DeleteProfile(int inNum)
	{
		if(isDebugging) Debug.Log(GetType() + ": DeleteProfile: " + inNum);

		// Slot 0 is never deleted. Later profiles shift down one key and the last key is removed:
		// with Profile0 to Profile3 and inNum 1, Profile1 takes Profile2, Profile2 takes Profile3,
		// and Profile3 is deleted.
		if(inNum > 0)
		{
			int profileCount = inNum;
			while(PlayerPrefs.HasKey("Profile" + (profileCount+1)))
			{
				PlayerPrefsX.SetStringArray("Profile" + profileCount, PlayerPrefsX.GetStringArray("Profile" + (profileCount+1)));
				profileCount ++;
			}
			
			PlayerPrefs.DeleteKey("Profile" + profileCount);
	
			yield return StartCoroutine(carouselScripts[2].RemoveAll());
			PopulateProfiles();
			StartCoroutine(ResetProfileSelection(0.2f));
			// This runs at once, before the delayed reset selects entry 0.
			NextProfile(1);
		}	
	}	
	public int TotalProfiles()
	{
		int profileCount = 0;
		while(PlayerPrefs.HasKey("Profile" + profileCount)) profileCount ++;
		if(isDebugging) Debug.Log(GetType() + ": TotalProfiles " + profileCount);
		return profileCount;
	}
	public System.Collections.IEnumerator ReloadProfiles()
	{
		if(isDebugging) Debug.Log(GetType() + ": ReloadProfiles");
		yield return StartCoroutine(carouselScripts[2].RemoveAll());
		PopulateProfiles();
	}
	public void ShowProfile(int inNum)
	{
		if(isDebugging) Debug.Log(GetType() + ": ShowProfile: " + inNum);
				
		// Values go through the Set methods so clan lock rules apply. The name label is set last
		// because UpdateClan overwrites it with the clan's stage name.
		if(inNum >= 0)
		{
			string[] profileValue = PlayerPrefsX.GetStringArray("Profile" + inNum);
			SetClan(int.Parse(profileValue[1]));
			SetTint(int.Parse(profileValue[2]));
			SetAccessory(int.Parse(profileValue[3]));
			
			if(playerNum >= 0) PlayerDataX.UpdateData(playerNum, charIndex.Name, profileValue[0]);
			labelName.text = profileValue[0];
		}
	}
	public int CurrentProfile()
	{
		if(isDebugging) Debug.Log(GetType() + ": CurrentProfile");
		
		return carouselScripts[2].select;
	}
	public int FindProfile(string inString)
	{
		if(isDebugging) Debug.Log(GetType() + ": FindProfile: " + inString);
		
		// The search starts at 1, so slot 0 never matches and 0 means no match. The first exact,
		// case-sensitive name match wins.
		int profileFound = 0;
		for(int i=1; PlayerPrefs.HasKey("Profile" + i); i++)
		{
			if(String.Equals(PlayerPrefsX.GetStringArray("Profile" + i)[0], inString))
			{
				profileFound = i;
				break;
			}
		}
		return profileFound;
	}
	public void NextProfile(int inDir)
	{
		if(isDebugging) Debug.Log(GetType() + ": NextProfile: " + inDir);

		carouselScripts[2].NextTarget(inDir);
	}
	public bool EditProfile(string inString)
	{
		if(isDebugging) Debug.Log(GetType() + ": EditProfile: " + inString);
		
		bool isProfile = false;		
		int profileNum = FindProfile(inString);
		// Only clan, tint and accessory are overwritten with the current values; the stored name
		// is kept and the profile is selected.
		if(profileNum > 0)
		{												
			string[] profileString = PlayerPrefsX.GetStringArray("Profile" + profileNum);
			profileString[1] = clanNum.ToString();
			profileString[2] = tintNum.ToString();
			profileString[3] = accessoryNum.ToString();
			PlayerPrefsX.SetStringArray("Profile" + profileNum, profileString);
			carouselScripts[2].selectTarget(profileNum);
			isProfile = true;
		}
		return isProfile;
	}
	public void AddProfile(string inString)
	{
		if(isDebugging) Debug.Log(GetType() + ": AddProfile: " + inString);

		// The index returned by the carousel's Add becomes the key number, and the new last entry
		// is selected.
		int profileCount = carouselScripts[2].Add(inString);
		carouselScripts[2].selectTarget(carouselScripts[2].total - 1);
		PlayerPrefsX.SetStringArray("Profile" + profileCount, new string[] { inString, clanNum.ToString(), tintNum.ToString(), accessoryNum.ToString() });
	}
	public void FullProfiles()
	{
		if(isDebugging) Debug.Log(GetType() + ": FullProfiles");

		carouselScripts[2].guiLabels[0].text = LanguageX.GetText("Text Full Profiles");
		StartCoroutine(ResetProfileSelection(0));
	}
	public void RandomStyle()
	{
		if(isDebugging) Debug.Log(GetType() + ": RandomStyle");

		// Integer Random.Range excludes its upper bound, so each pick is a valid index.
		// UpdateClan(1) then steps on to the next allowed clan after the random one.
		SetTint(UnityEngine.Random.Range(0, carouselScripts[1].total));
		SetAccessory(UnityEngine.Random.Range(0, carouselScripts[0].total));
		SetClan(UnityEngine.Random.Range(0, playerMeshScript.typeLength));
		UpdateClan(1);
	}
	public void SetTint(int inNum)
	{
		if(isDebugging) Debug.Log(GetType() + ": SetTint: " + inNum);

		carouselScripts[1].selectTarget(inNum);
		UpdateTint();
	}
	public void UpdateTint()
	{
		if(isDebugging) Debug.Log(GetType() + ": UpdateTint");

		// The jump animation plays only while the mesh reports isDisabled. Player data stores the
		// tint as a colour string, not as the swatch index.
		if(playerMeshScript.isDisabled) playerMeshScript.charAnimation.Play("Jump 01");
		tintNum = carouselScripts[1].select;
		Color curColor = ToolsX.HexToColor(GameData.colorSwatches[tintNum]);
		playerMeshScript.UpdateTint(curColor);
		if(playerNum >= 0) PlayerDataX.UpdateData(playerNum, charIndex.Tint, ToolsX.ColorToString(curColor));
	}
	public void SetAccessory(int inNum)
	{
		if(isDebugging) Debug.Log(GetType() + ": SetAccessory: " + inNum);
		
		carouselScripts[0].selectTarget(inNum);
		UpdateAccessory();
	}
	public void UpdateAccessory()
	{
		if(isDebugging) Debug.Log(GetType() + ": UpdateAccessory");
		
		// While the mesh is disabled, the tint is refreshed as well and the jump animation plays.
		if(playerMeshScript.isDisabled)
		{
			UpdateTint();
			playerMeshScript.charAnimation.Play("Jump 01");
		}
		accessoryNum = carouselScripts[0].select;
		playerMeshScript.UpdateAccessory(accessoryNum);
		// A locked accessory, one whose lock object is active, still shows on the mesh but is
		// saved to player data as "0".
		if(playerNum >= 0) 
			if(accessoryNum >= 0 && !carouselScripts[0].guiLocks[accessoryNum].activeSelf) PlayerDataX.UpdateData(playerNum, charIndex.Accessory, accessoryNum.ToString());
			else PlayerDataX.UpdateData(playerNum, charIndex.Accessory, "0");
	}
	public void SetClan(int inNum)
	{
		if(isDebugging) Debug.Log(GetType() + ": SetClan: " + inNum);
		
		// Walks forward, wrapping at typeLength, until it reaches a clan with a completed task or
		// clan 0. For example, with typeLength 8 and clans 6 and 7 locked, an input of 6 ends at
		// 0.
		while(!CharAchievements.completedTasks[inNum] && inNum != 0)
		{	
			inNum ++;
			inNum = (int)Mathf.Repeat(inNum, playerMeshScript.typeLength);
		}
		clanNum = inNum;
		UpdateClan(0);
	}

	public void UpdateClan(int inDir)
	{
		if(isDebugging) Debug.Log(GetType() + ": UpdateClan: " + inDir);

		if(inDir != 0)
		{
			// charNum counts on without bound while clanNum is its wrapped value. With typeLength
			// 8, charNum 7 and inDir 1, charNum becomes 8 and clanNum 0, and the loop stops
			// because clan 0 is always allowed. Going back from 0 gives Repeat(-1, 8) = 7.
			while(true)
			{
				playerMeshScript.charNum += inDir;
				clanNum = (int)Mathf.Repeat(playerMeshScript.charNum, playerMeshScript.typeLength);
				
				if(CharAchievements.completedTasks[clanNum] || clanNum == 0) break;
			}
			StartCoroutine(ResetProfileSelection(0));
		}
		// With inDir 0, as from SetClan, the current clanNum is applied without stepping.
		playerMeshScript.UpdateType(clanNum);
		labelName.text = LanguageX.GetText("StageName" + clanNum);
		UpdateTint();
		if(playerNum >= 0) PlayerDataX.UpdateData(playerNum, charIndex.Clan, clanNum.ToString());

		// A stat of "7" fills its bar to 0.7.
		for(int i=0; i<statBars.Length; i++) statBars[i].UpdateBar(int.Parse(charStats[clanNum+1, i+1]) / 10.0f);
		// If guiMainControl has no receiver for this message, it is ignored.
		guiMainControl.SendMessage("CharacterEditorInput", this, SendMessageOptions.DontRequireReceiver);
		charProgress = UpdateProgress(clanNum);
	}
	public void LoadData(int inNum)
	{
		if(isDebugging) Debug.Log(GetType() + ": LoadData: " + inNum);
		
		if(inNum >= 0)
		{
			string[] loadData = PlayerDataX.GetData(inNum);
			Color curTint = ToolsX.ColorParse(loadData[(int)charIndex.Tint]);
			string curHex = ToolsX.ColorToHex(curTint);
			// A tint missing from the swatch list gives -1, which the clamp below turns into 0.
			tintNum = Array.IndexOf(GameData.colorSwatches, curHex);
			clanNum = int.Parse(loadData[(int)charIndex.Clan]);
			accessoryNum = int.Parse(loadData[(int)charIndex.Accessory]);
			tintNum = Mathf.Clamp(tintNum, 0, GameData.colorSwatches.Length);
			clanNum = Mathf.Clamp(clanNum, 0, playerMeshScript.typeLength);
			accessoryNum = (int)Mathf.Clamp(accessoryNum, 0, Mathf.Infinity);
			// The clan is applied first because UpdateClan also reapplies the tint from the
			// carousel.
			SetClan(clanNum);
			SetTint(tintNum);
			SetAccessory(accessoryNum);
		}
	}
	public bool[] UpdateProgress(int inClan)
	{
		string[] clanProgress = CharAchievements.GetCharProgress(inClan);
		bool[] clanUnlocked = new bool[clanProgress.Length];
		for(int i=0; i<clanProgress.Length; i++)
		{
			// Entry i counts as unlocked if its progress string is not "0" or i is at or past
			// progressLength.
			clanUnlocked[i] = (clanProgress[i] != "0" || i >= CharAchievements.progressLength);
		}
		for(int i=1; i<carouselScripts[0].total; i++)
		{
			// Accessory i takes flag i-1, so accessory 0 never gets a lock from here.
			carouselScripts[0].guiLocks[i].SetActive(!clanUnlocked[i-1]);
		}
		return clanUnlocked;
	}
}
