/*
 * Keeps player profiles as rows of strings in a static table, with one row per slot and columns
 * indexed by charIndex, and builds the default profile and AI tuning strings. Reads go through
 * GetData, which returns a row repaired by CleanData when the slot's first column is non-empty and
 * a fresh Default row otherwise. Writes reach the table only through SaveData, either directly,
 * through TransferData, or one field at a time through UpdateData. DefaultAI and BossAI pick a
 * preset array of aiIndex values by level or stage, multiply it by the shared difficultyScale, and
 * return it as one comma-joined string. That string is what the AI column holds and what CleanData
 * checks by parsing it back.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerDataX : MonoBehaviour
{
	/// <summary>
	/// When true, every public method here logs its name and arguments through Debug.Log before
	/// doing any work.
	/// </summary>
	[NonSerialized]
	public static bool isPlayerDataXDebbuging;

	[NonSerialized]
	public static int maxPlayers = 4;
	[NonSerialized]
	public static difficultyIndex difficultyLevel;
	/// <summary>
	/// Shared multiplier read by DefaultAI and BossAI each time they build a string. At 1 the
	/// presets come out unchanged. The scale is applied when the string is built, so changing it
	/// later does not alter AI strings already stored in charData.
	/// </summary>
	[NonSerialized]
	public static float difficultyScale = 1;
	// AI presets on the 0..6 scale DefaultAI takes (Player.LoadDifficulty); 5, 6 and other values fall to Easy.
	public enum aiLevelIndex {Medium, Hard, Intense, Insane, Inconceivable}

	/// <summary>
	/// Ten rows by nineteen columns, with every entry null until written. The row is the slot
	/// number passed as inNum, and a row counts as present only while its column 0 is non-empty
	/// (see IsDataValid).
	/// </summary>
	[NonSerialized]
	public static string[,] charData = (string[,]) System.Array.CreateInstance(typeof(string), new int[]{10, 19});

	/// <summary>
	/// Changes a single field of a slot. The row is first made complete if needed, then read,
	/// edited in the chosen column and written back as a whole.
	/// </summary>
	public static void UpdateData(int inNum, charIndex index, string inData)
	{
		if (isPlayerDataXDebbuging) { Debug.Log("PlayerDataX: UpdateData: inNum " + inNum + ", index " + index + ", inData " + inData); }
		// An empty or deleted slot is seeded with a full Default row first. The single field
		// written below then lands in a complete profile instead of a row whose other columns are
		// null or left over from a deleted profile.
		if (!IsDataValid(inNum)) { SaveData(inNum, Default()); }
		string[] charDataArray = ToolsX.GetRowFromMultiArray(inNum, charData);
		// The edit is made on the row array returned by GetRowFromMultiArray, and it is stored in
		// charData only through the SaveData call that follows.
		charDataArray[((int) index)] = inData;
		SaveData(inNum, charDataArray);
	}

	/// <summary>
	/// Repairs a stored row before it is handed out. Rows of ten entries or fewer are discarded and
	/// replaced by Default(). Longer rows are padded, their empty slots are filled from the
	/// defaults, and their AI and Rec strings are reset if they parse to the wrong number of
	/// values.
	/// </summary>
	public static string[] CleanData(string[] inData)
	{
		if (isPlayerDataXDebbuging) { Debug.Log("PlayerDataX: CleanData: inData " + inData.Length); }
		if (((inData != null) && inData.Length > 10))
		{
			// The row is passed to ToolsX.ExtendArray with the charIndex member count and
			// string.Empty as filler. The loop below then walks exactly that many slots.
			int length = Enum.GetValues(typeof(charIndex)).Length;
			inData = ToolsX.ExtendArray(inData, length, string.Empty);
			for (int n = 0; length > n; n++)
			{
				// Default() builds a whole new row, including a DefaultAI string, on each call, so
				// every empty slot rebuilds it. The value used is the one at the same column
				// index.
				if (string.IsNullOrEmpty(inData[n])) {inData[n] = Default()[n];}
			}
			// An AI string that parses to a different number of floats than aiIndex has members,
			// one value too few or too many, is replaced by the Medium preset (level 0) scaled by
			// the current difficultyScale.
			if (ToolsX.FloatArrayParse(inData[((int) charIndex.AI)]).Length != Enum.GetValues(typeof(aiIndex)).Length)
			{
				inData[((int) charIndex.AI)] = DefaultAI(0);
			}
			// The Rec field is checked the same way against the recIndex member count, and a
			// mismatch resets it to all zeros.
			if (ToolsX.IntArrayParse(inData[((int) charIndex.Rec)]).Length != Enum.GetValues(typeof(recIndex)).Length)
			{
				inData[((int) charIndex.Rec)] = DefaultRec();
			}
		}
		else
		{
			// This branch also covers a row of exactly ten entries, which is dropped entirely, not
			// padded.
			inData = Default();
		}
		return inData;
	}

	/// <summary>
	/// Only column 0 is tested, so DeleteData can mark a slot absent by clearing that one entry. An
	/// inNum outside 0 to 9 throws, because the array has ten rows.
	/// </summary>
	public static bool IsDataValid(int inNum)
	{
		return !string.IsNullOrEmpty(charData[inNum,0]);
	}

	public static string[] GetData(int inNum)
	{
		if (isPlayerDataXDebbuging) { Debug.Log("PlayerDataX: GetData: inNum " + inNum); }
		string[] data = null;
		// A present slot is always passed through CleanData, so callers get a padded, repaired row
		// even if the stored one is malformed. An absent slot gets a fresh Default() row.
		if ((IsDataValid(inNum))) { data = CleanData(ToolsX.GetRowFromMultiArray(inNum, charData)); }
		else {data = Default();}
		return data;
	}

	/// <summary>
	/// This returns a lighter copy of the profile in which skins, stats, experience, weapons,
	/// records and AI are blanked. Name, clan, tint and accessory are kept. The array is built by
	/// GetData, so blanking it does not change the stored row.
	/// </summary>
	public static string[] GetFastData(int inNum)
	{
		if (isPlayerDataXDebbuging) { Debug.Log("PlayerDataX: GetFastData: inNum " + inNum); }
		string[] data = GetData(inNum);
		// Fifteen fields are set to string.Empty here. If this array were passed to SaveData, a
		// later GetData would refill those empty slots through CleanData, so the original values
		// in them would be lost.
		data[((int) charIndex.Class)] = string.Empty;
		data[((int) charIndex.Points)] = string.Empty;
		data[((int) charIndex.Weapon)] = string.Empty;
		data[((int) charIndex.Inventory)] = string.Empty;
		data[((int) charIndex.Purchases)] = string.Empty;
		data[((int) charIndex.Score)] = string.Empty;
		data[((int) charIndex.HighScore)] = string.Empty;
		data[((int) charIndex.Special)] = string.Empty;
		data[((int) charIndex.Shield)] = string.Empty;
		data[((int) charIndex.PlayCount)] = string.Empty;
		data[((int) charIndex.Level)] = string.Empty;
		data[((int) charIndex.Achievements)] = string.Empty;
		data[((int) charIndex.Goals)] = string.Empty;
		data[((int) charIndex.Rec)] = string.Empty;
		data[((int) charIndex.AI)] = string.Empty;
		return data;
	}

	/// <summary>
	/// Overwrites the whole row for a slot.
	/// </summary>
	public static void SaveData(int inNum, string[] inData)
	{
		if (isPlayerDataXDebbuging) { Debug.Log("PlayerDataX: SaveData: inNum " + inNum + ", inData " + inData.Length); }
		// The array returned by SetMultiArrayRow is assigned back to charData, so whatever that
		// helper returns becomes the table from then on.
		charData = ToolsX.SetMultiArrayRow(charData, inNum, inData);
	}

	/// <summary>
	/// Copies a slot's profile into another slot. The source goes through GetData, so the target
	/// receives a cleaned row. If the source is empty, the target receives a Default row:
	/// TransferData(2, 0) with slot 0 empty writes a default profile into slot 2.
	/// </summary>
	public static void TransferData(int inTarget, int inSource)
	{
		if (isPlayerDataXDebbuging) { Debug.Log("PlayerDataX: TransferData: inTarget " + inTarget + ", inSource " + inSource); }
		SaveData(inTarget, GetData(inSource));
	}

	public static void DeleteData(int inNum)
	{
		if (isPlayerDataXDebbuging) { Debug.Log("PlayerDataX: DeleteData"); }
		// Only column 0 is cleared, and the rest of the row stays in the table. IsDataValid then
		// reports the slot as empty, GetData returns Default(), and UpdateData reseeds the whole
		// row before writing into it.
		charData[inNum,0] = string.Empty;
	}

	/// <summary>
	/// Starts from the standard default row and overrides only the name, clan and tint entries. A
	/// null or empty argument is stored as given. If that row later passes through CleanData, such
	/// a slot is swapped for the default value.
	/// </summary>
	public static string[] Default(string otherName, string otherClan, string otherTint)
	{
		if (isPlayerDataXDebbuging) { Debug.Log("PlayerDataX: Default: otherName " + otherName + ", otherClan " + otherClan + ", otherTint " + otherTint); }
		string[] arrayDefault = Default();
		arrayDefault[((int) charIndex.Name)] = otherName;
		arrayDefault[((int) charIndex.Clan)] = otherClan;
		arrayDefault[((int) charIndex.Tint)] = otherTint;
		return arrayDefault;
	}

	public static string[] Default()
	{
		if (isPlayerDataXDebbuging) { Debug.Log("PlayerDataX: Default"); }
		// The array is sized from the charIndex member count, while nineteen slots are filled
		// below. Any further charIndex slot stays null until CleanData fills it from this same
		// array.
		string[] arrayDefault = new string[Enum.GetValues(typeof(charIndex)).Length];
		arrayDefault[((int) charIndex.Name)] = "Player";
		arrayDefault[((int) charIndex.Clan)] = "0";
		arrayDefault[((int) charIndex.Class)] = "0";
		arrayDefault[((int) charIndex.Tint)] = "0.5,0.5,0.5,0.5";
		arrayDefault[((int) charIndex.Weapon)] = "0";
		arrayDefault[((int) charIndex.Special)] = "-1";
		arrayDefault[((int) charIndex.Shield)] = "-1";
		arrayDefault[((int) charIndex.Accessory)] = "-1";
		arrayDefault[((int) charIndex.Inventory)] = "0";
		arrayDefault[((int) charIndex.Purchases)] = "0";
		arrayDefault[((int) charIndex.Score)] = "0";
		arrayDefault[((int) charIndex.HighScore)] = "0";
		arrayDefault[((int) charIndex.Points)] = "0";
		arrayDefault[((int) charIndex.Level)] = "0";
		arrayDefault[((int) charIndex.Achievements)] = "0";
		arrayDefault[((int) charIndex.Goals)] = "0";
		arrayDefault[((int) charIndex.PlayCount)] = "0";
		// The Rec field is an all-zero list with one entry per recIndex member, joined with
		// commas.
		arrayDefault[((int) charIndex.Rec)] = DefaultRec();
		// The AI field uses level 0, the Medium preset, scaled by whatever difficultyScale holds
		// at this moment.
		arrayDefault[((int) charIndex.AI)] = DefaultAI(0);
		return arrayDefault;
	}

	/// <summary>
	/// Builds an int array of recIndex length, which stays all zeros, and turns it into a string
	/// with ToolsX.ArrayToString using a comma separator.
	/// </summary>
	public static string DefaultRec()
	{
		if (isPlayerDataXDebbuging) { Debug.Log("PlayerDataX: DefaultRec"); }
		int[] iArray = new int[Enum.GetValues(typeof(recIndex)).Length];
		return ToolsX.ArrayToString(iArray, ",");
	}

	/// <summary>
	/// Picks one preset by comparing difficulty with the int values of aiLevelIndex: 0 for Medium
	/// through 4 for Inconceivable. It then scales every slot by difficultyScale and returns the
	/// values as a comma-joined string. Any aiIndex slot not named in a preset stays 0.
	/// </summary>
	public static string DefaultAI(int difficulty)
	{
		if (isPlayerDataXDebbuging) { Debug.Log("PlayerDataX: DefaultAI"); }
		float[] fArray = new float[Enum.GetValues(typeof(aiIndex)).Length];
		// The presets mostly harden from here on. For example, ReloadTime drops from 4.2 at Medium
		// through 3.9, 3.6 and 3.3 to 3 at Inconceivable, while DismountSelect falls from 0.1 to
		// 0.02.
		if (difficulty == ((int) aiLevelIndex.Medium))
		{ // Medium

			fArray[((int) aiIndex.UpSelect)] = 0.4f;
			fArray[((int) aiIndex.PlayerAttacks)] = 0.3f;
			fArray[((int) aiIndex.SpecialSelect)] = 0.3f;
			fArray[((int) aiIndex.ActionSelect)] = 0.4f;
			fArray[((int) aiIndex.AvoidTrap)] = 0.2f;
			fArray[((int) aiIndex.AvoidShield)] = 0.1f;
			fArray[((int) aiIndex.ObjectiveSelect)] = 0.6f;
			fArray[((int) aiIndex.HighestAttacks)] = 0.4f;
			fArray[((int) aiIndex.ReloadTime)] = 4.2f;
			fArray[((int) aiIndex.DismountSelect)] = 0.1f;
			fArray[((int) aiIndex.DismountAttacks)] = 0.3f;
			fArray[((int) aiIndex.ShieldAttacks)] = 0.2f;
			fArray[((int) aiIndex.ChargeAttacks)] = 0.2f;
			fArray[((int) aiIndex.SkillAttacks)] = 0.2f;
			fArray[((int) aiIndex.Recoveries)] = 0.3f;
			fArray[((int) aiIndex.EndPanic)] = 0.5f;
		}
		else
		{
			if (difficulty == ((int) aiLevelIndex.Hard))
			{ // Hard
				fArray[((int) aiIndex.UpSelect)] = 0.45f;
				fArray[((int) aiIndex.PlayerAttacks)] = 0.6f;
				fArray[((int) aiIndex.SpecialSelect)] = 0.3f;
				fArray[((int) aiIndex.ActionSelect)] = 0.4f;
				fArray[((int) aiIndex.AvoidTrap)] = 0.2f;
				fArray[((int) aiIndex.AvoidShield)] = 0.3f;
				fArray[((int) aiIndex.ObjectiveSelect)] = 0.85f;
				fArray[((int) aiIndex.HighestAttacks)] = 0.5f;
				fArray[((int) aiIndex.ReloadTime)] = 3.9f;
				fArray[((int) aiIndex.DismountSelect)] = 0.08f;
				fArray[((int) aiIndex.DismountAttacks)] = 0.4f;
				fArray[((int) aiIndex.ShieldAttacks)] = 0.3f;
				fArray[((int) aiIndex.ChargeAttacks)] = 0.5f;
				fArray[((int) aiIndex.SkillAttacks)] = 0.2f;
				fArray[((int) aiIndex.Recoveries)] = 0.7f;
				fArray[((int) aiIndex.EndPanic)] = 0.6f;
			}
			else
			{
				if (difficulty == ((int) aiLevelIndex.Intense))
				{ // Intense
					fArray[((int) aiIndex.UpSelect)] = 0.5f;
					fArray[((int) aiIndex.PlayerAttacks)] = 0.6f;
					fArray[((int) aiIndex.SpecialSelect)] = 0.3f;
					fArray[((int) aiIndex.ActionSelect)] = 0.4f;
					fArray[((int) aiIndex.AvoidTrap)] = 0.2f;
					fArray[((int) aiIndex.AvoidShield)] = 0.3f;
					fArray[((int) aiIndex.ObjectiveSelect)] = 0.85f;
					fArray[((int) aiIndex.HighestAttacks)] = 0.5f;
					fArray[((int) aiIndex.ReloadTime)] = 3.6f;
					fArray[((int) aiIndex.DismountSelect)] = 0.06f;
					fArray[((int) aiIndex.DismountAttacks)] = 0.5f;
					fArray[((int) aiIndex.ShieldAttacks)] = 0.5f;
					fArray[((int) aiIndex.ChargeAttacks)] = 0.3f;
					fArray[((int) aiIndex.SkillAttacks)] = 0.2f;
					fArray[((int) aiIndex.Recoveries)] = 0.7f;
					fArray[((int) aiIndex.EndPanic)] = 0.7f;
				}
				else
				{
					if (difficulty == ((int) aiLevelIndex.Insane))
					{ // Insane
						fArray[((int) aiIndex.UpSelect)] = 0.6f;
						fArray[((int) aiIndex.PlayerAttacks)] = 0.6f;
						fArray[((int) aiIndex.SpecialSelect)] = 0.3f;
						fArray[((int) aiIndex.ActionSelect)] = 0.4f;
						fArray[((int) aiIndex.AvoidTrap)] = 0.2f;
						fArray[((int) aiIndex.AvoidShield)] = 0.3f;
						fArray[((int) aiIndex.ObjectiveSelect)] = 0.85f;
						fArray[((int) aiIndex.HighestAttacks)] = 0.5f;
						fArray[((int) aiIndex.ReloadTime)] = 3.3f;
						fArray[((int) aiIndex.DismountSelect)] = 0.04f;
						fArray[((int) aiIndex.DismountAttacks)] = 0.6f;
						fArray[((int) aiIndex.ShieldAttacks)] = 0.3f;
						fArray[((int) aiIndex.ChargeAttacks)] = 0.3f;
						fArray[((int) aiIndex.SkillAttacks)] = 0.5f;
						fArray[((int) aiIndex.Recoveries)] = 0.7f;
						fArray[((int) aiIndex.EndPanic)] = 0.8f;
					}
					else
					{
						if (difficulty == ((int) aiLevelIndex.Inconceivable))
						{ // Inconceivable
							fArray[((int) aiIndex.UpSelect)] = 0.7f;
							fArray[((int) aiIndex.PlayerAttacks)] = 0.6f;
							fArray[((int) aiIndex.SpecialSelect)] = 0.3f;
							fArray[((int) aiIndex.ActionSelect)] = 0.4f;
							fArray[((int) aiIndex.AvoidTrap)] = 0.2f;
							fArray[((int) aiIndex.AvoidShield)] = 0.3f;
							fArray[((int) aiIndex.ObjectiveSelect)] = 0.85f;
							fArray[((int) aiIndex.HighestAttacks)] = 0.5f;
							fArray[((int) aiIndex.ReloadTime)] = 3f;
							fArray[((int) aiIndex.DismountSelect)] = 0.02f;
							fArray[((int) aiIndex.DismountAttacks)] = 0.7f;
							fArray[((int) aiIndex.ShieldAttacks)] = 0.6f;
							fArray[((int) aiIndex.ChargeAttacks)] = 0.6f;
							fArray[((int) aiIndex.SkillAttacks)] = 0.4f;
							fArray[((int) aiIndex.Recoveries)] = 0.7f;
							fArray[((int) aiIndex.EndPanic)] = 0.9f;
						}
						else
						{ // Easy
							// Reached for every difficulty not matched above, such as
							// DefaultAI(-1) or DefaultAI(7). It gives UpSelect 0.8 and ReloadTime
							// 3 before scaling.
							fArray[((int) aiIndex.UpSelect)] = 0.8f;
							fArray[((int) aiIndex.PlayerAttacks)] = 0.6f;
							fArray[((int) aiIndex.SpecialSelect)] = 0.3f;
							fArray[((int) aiIndex.ActionSelect)] = 0.4f;
							fArray[((int) aiIndex.AvoidTrap)] = 0.2f;
							fArray[((int) aiIndex.AvoidShield)] = 0.3f;
							fArray[((int) aiIndex.ObjectiveSelect)] = 0.85f;
							fArray[((int) aiIndex.HighestAttacks)] = 0.5f;
							fArray[((int) aiIndex.ReloadTime)] = 3f;
							fArray[((int) aiIndex.DismountSelect)] = 0.02f;
							fArray[((int) aiIndex.DismountAttacks)] = 0.7f;
							fArray[((int) aiIndex.ShieldAttacks)] = 0.5f;
							fArray[((int) aiIndex.ChargeAttacks)] = 0.5f;
							fArray[((int) aiIndex.SkillAttacks)] = 0.3f;
							fArray[((int) aiIndex.Recoveries)] = 0.7f;
							fArray[((int) aiIndex.EndPanic)] = 0.9f;
						}
					}
				}
			}
		}
		for( int i = 0 ; i < fArray.Length ; i++)
		{
			// Index 8 is the slot that aiIndex.ReloadTime fills in the tables above, so it is scaled
			// inversely: (1 - difficultyScale + 1) equals 2 - difficultyScale. With
			// difficultyScale 1.2, Medium's 4.2 becomes 4.2 * 0.8 = 3.36 while every other value
			// is multiplied by 1.2. If aiIndex is reordered, this literal index stops matching
			// ReloadTime.
			if( i == 8 ){ fArray[i] = fArray[i] * (1f - difficultyScale + 1f) ; }
			else fArray[i] = fArray[i] * difficultyScale ;
		}
		// Produces the same comma-joined float format that CleanData later checks with
		// FloatArrayParse.
		return ToolsX.ArrayToString(fArray, ",");
	}

	/// <summary>
	/// Returns a boss tuning string for stages 0 through 8 in the same comma-joined layout as
	/// DefaultAI, so it passes the same length check in CleanData. The debug message reuses the
	/// DefaultAI label.
	/// </summary>
	public static string BossAI(int stage)
	{
		if (isPlayerDataXDebbuging) { Debug.Log("PlayerDataX: DefaultAI"); }
		float[] aiArray = new float[Enum.GetValues(typeof(aiIndex)).Length];
		// Every boss stage sets AvoidTrap to 1. ReloadTime varies by stage between 1 and 3, for
		// example 1 at stages 0 and 8, 3 at stage 2 and 1.75 at stage 3.
		if (stage == 0)
		{
			aiArray[((int) aiIndex.UpSelect)] = 0.95f;
			aiArray[((int) aiIndex.PlayerAttacks)] = 0.4f;
			aiArray[((int) aiIndex.SpecialSelect)] = 0.9f;
			aiArray[((int) aiIndex.ActionSelect)] = 0.4f;
			aiArray[((int) aiIndex.AvoidTrap)] = 1f;
			aiArray[((int) aiIndex.AvoidShield)] = 1f;
			aiArray[((int) aiIndex.ObjectiveSelect)] = 0.85f;
			aiArray[((int) aiIndex.HighestAttacks)] = 0.9f;
			aiArray[((int) aiIndex.ReloadTime)] = 1f;
			aiArray[((int) aiIndex.DismountSelect)] = 0.02f;
			aiArray[((int) aiIndex.DismountAttacks)] = 0.9f;
			aiArray[((int) aiIndex.ShieldAttacks)] = 0.1f;
			aiArray[((int) aiIndex.ChargeAttacks)] = 0.2f;
			aiArray[((int) aiIndex.SkillAttacks)] = 0.1f;
			aiArray[((int) aiIndex.Recoveries)] = 0.6f;
			aiArray[((int) aiIndex.EndPanic)] = 0.98f;
		}
		else
		{
			if (stage == 1)
			{
				aiArray[((int) aiIndex.UpSelect)] = 0.9f;
				aiArray[((int) aiIndex.PlayerAttacks)] = 0.5f;
				aiArray[((int) aiIndex.SpecialSelect)] = 0.9f;
				aiArray[((int) aiIndex.ActionSelect)] = 0.4f;
				aiArray[((int) aiIndex.AvoidTrap)] = 1f;
				aiArray[((int) aiIndex.AvoidShield)] = 1f;
				aiArray[((int) aiIndex.ObjectiveSelect)] = 0.85f;
				aiArray[((int) aiIndex.HighestAttacks)] = 0.9f;
				aiArray[((int) aiIndex.ReloadTime)] = 1f;
				aiArray[((int) aiIndex.DismountSelect)] = 0.02f;
				aiArray[((int) aiIndex.DismountAttacks)] = 0.9f;
				aiArray[((int) aiIndex.ShieldAttacks)] = 0.1f;
				aiArray[((int) aiIndex.ChargeAttacks)] = 0.9f;
				aiArray[((int) aiIndex.SkillAttacks)] = 0.1f;
				aiArray[((int) aiIndex.Recoveries)] = 0.7f;
				aiArray[((int) aiIndex.EndPanic)] = 0.98f;
			}
			else
			{
				if (stage == 2)
				{
					aiArray[((int) aiIndex.UpSelect)] = 0.85f;
					aiArray[((int) aiIndex.PlayerAttacks)] = 0.7f;
					aiArray[((int) aiIndex.SpecialSelect)] = 0.9f;
					aiArray[((int) aiIndex.ActionSelect)] = 0.2f;
					aiArray[((int) aiIndex.AvoidTrap)] = 1f;
					aiArray[((int) aiIndex.AvoidShield)] = 0.75f;
					aiArray[((int) aiIndex.ObjectiveSelect)] = 1f;
					aiArray[((int) aiIndex.HighestAttacks)] = 0.65f;
					aiArray[((int) aiIndex.ReloadTime)] = 3f;
					aiArray[((int) aiIndex.DismountSelect)] = 0.01f;
					aiArray[((int) aiIndex.DismountAttacks)] = 0.75f;
					aiArray[((int) aiIndex.ShieldAttacks)] = 0.5f;
					aiArray[((int) aiIndex.ChargeAttacks)] = 0.95f;
					aiArray[((int) aiIndex.SkillAttacks)] = 0.5f;
					aiArray[((int) aiIndex.Recoveries)] = 0.85f;
					aiArray[((int) aiIndex.EndPanic)] = 0.9f;
				}
				else
				{
					if (stage == 3)
					{
						aiArray[((int) aiIndex.UpSelect)] = 0.9f;
						aiArray[((int) aiIndex.PlayerAttacks)] = 0.6f;
						aiArray[((int) aiIndex.SpecialSelect)] = 0.9f;
						aiArray[((int) aiIndex.ActionSelect)] = 0.2f;
						aiArray[((int) aiIndex.AvoidTrap)] = 1f;
						aiArray[((int) aiIndex.AvoidShield)] = 1f;
						aiArray[((int) aiIndex.ObjectiveSelect)] = 1f;
						aiArray[((int) aiIndex.HighestAttacks)] = 0.7f;
						aiArray[((int) aiIndex.ReloadTime)] = 1.75f;
						aiArray[((int) aiIndex.DismountSelect)] = 0.06f;
						aiArray[((int) aiIndex.DismountAttacks)] = 0.9f;
						aiArray[((int) aiIndex.ShieldAttacks)] = 0.1f;
						aiArray[((int) aiIndex.ChargeAttacks)] = 0.9f;
						aiArray[((int) aiIndex.SkillAttacks)] = 0.1f;
						aiArray[((int) aiIndex.Recoveries)] = 0.95f;
						aiArray[((int) aiIndex.EndPanic)] = 0.95f;
					}
					else
					{
						if (stage == 4)
						{
							aiArray[((int) aiIndex.UpSelect)] = 0.9f;
							aiArray[((int) aiIndex.PlayerAttacks)] = 0.7f;
							aiArray[((int) aiIndex.SpecialSelect)] = 0.9f;
							aiArray[((int) aiIndex.ActionSelect)] = 0.2f;
							aiArray[((int) aiIndex.AvoidTrap)] = 1f;
							aiArray[((int) aiIndex.AvoidShield)] = 1f;
							aiArray[((int) aiIndex.ObjectiveSelect)] = 1f;
							aiArray[((int) aiIndex.HighestAttacks)] = 0.75f;
							aiArray[((int) aiIndex.ReloadTime)] = 2.5f;
							aiArray[((int) aiIndex.DismountSelect)] = 0.01f;
							aiArray[((int) aiIndex.DismountAttacks)] = 0.8f;
							aiArray[((int) aiIndex.ShieldAttacks)] = 0.5f;
							aiArray[((int) aiIndex.ChargeAttacks)] = 0.5f;
							aiArray[((int) aiIndex.SkillAttacks)] = 0.5f;
							aiArray[((int) aiIndex.Recoveries)] = 0.9f;
							aiArray[((int) aiIndex.EndPanic)] = 0.9f;
						}
						else
						{
							if (stage == 5)
							{
								aiArray[((int) aiIndex.UpSelect)] = 0.9f;
								aiArray[((int) aiIndex.PlayerAttacks)] = 0.8f;
								aiArray[((int) aiIndex.SpecialSelect)] = 0.9f;
								aiArray[((int) aiIndex.ActionSelect)] = 0.2f;
								aiArray[((int) aiIndex.AvoidTrap)] = 1f;
								aiArray[((int) aiIndex.AvoidShield)] = 1f;
								aiArray[((int) aiIndex.ObjectiveSelect)] = 1f;
								aiArray[((int) aiIndex.HighestAttacks)] = 0.8f;
								aiArray[((int) aiIndex.ReloadTime)] = 1.25f;
								aiArray[((int) aiIndex.DismountSelect)] = 0.04f;
								aiArray[((int) aiIndex.DismountAttacks)] = 0.8f;
								aiArray[((int) aiIndex.ShieldAttacks)] = 0.9f;
								aiArray[((int) aiIndex.ChargeAttacks)] = 0.1f;
								aiArray[((int) aiIndex.SkillAttacks)] = 0.1f;
								aiArray[((int) aiIndex.Recoveries)] = 0.95f;
								aiArray[((int) aiIndex.EndPanic)] = 0.95f;
							}
							else
							{
								if (stage == 6)
								{
									aiArray[((int) aiIndex.UpSelect)] = 0.95f;
									aiArray[((int) aiIndex.PlayerAttacks)] = 0.9f;
									aiArray[((int) aiIndex.SpecialSelect)] = 0.9f;
									aiArray[((int) aiIndex.ActionSelect)] = 0.2f;
									aiArray[((int) aiIndex.AvoidTrap)] = 1f;
									aiArray[((int) aiIndex.AvoidShield)] = 1f;
									aiArray[((int) aiIndex.ObjectiveSelect)] = 1f;
									aiArray[((int) aiIndex.HighestAttacks)] = 0.85f;
									aiArray[((int) aiIndex.ReloadTime)] = 2f;
									aiArray[((int) aiIndex.DismountSelect)] = 0.01f;
									aiArray[((int) aiIndex.DismountAttacks)] = 0.85f;
									aiArray[((int) aiIndex.ShieldAttacks)] = 0.75f;
									aiArray[((int) aiIndex.ChargeAttacks)] = 0.5f;
									aiArray[((int) aiIndex.SkillAttacks)] = 0.95f;
									aiArray[((int) aiIndex.Recoveries)] = 0.95f;
									aiArray[((int) aiIndex.EndPanic)] = 0.95f;
								}
								else
								{
									if (stage == 7)
									{
										aiArray[((int) aiIndex.UpSelect)] = 0.95f;
										aiArray[((int) aiIndex.PlayerAttacks)] = 0.9f;
										aiArray[((int) aiIndex.SpecialSelect)] = 0.9f;
										aiArray[((int) aiIndex.ActionSelect)] = 0.2f;
										aiArray[((int) aiIndex.AvoidTrap)] = 1f;
										aiArray[((int) aiIndex.AvoidShield)] = 1f;
										aiArray[((int) aiIndex.ObjectiveSelect)] = 1f;
										aiArray[((int) aiIndex.HighestAttacks)] = 0.9f;
										aiArray[((int) aiIndex.ReloadTime)] = 1.5f;
										aiArray[((int) aiIndex.DismountSelect)] = 0.01f;
										aiArray[((int) aiIndex.DismountAttacks)] = 0.9f;
										aiArray[((int) aiIndex.ShieldAttacks)] = 0.95f;
										aiArray[((int) aiIndex.ChargeAttacks)] = 0.5f;
										aiArray[((int) aiIndex.SkillAttacks)] = 0.75f;
										aiArray[((int) aiIndex.Recoveries)] = 1f;
										aiArray[((int) aiIndex.EndPanic)] = 1f;
									}
									else
									{
										// Stage 8 sits at or near the top of each range, with
										// DismountAttacks at 0.98 and Recoveries and EndPanic at
										// 1.
										if (stage == 8)
										{
											aiArray[((int) aiIndex.UpSelect)] = 0.95f;
											aiArray[((int) aiIndex.PlayerAttacks)] = 0.9f;
											aiArray[((int) aiIndex.SpecialSelect)] = 0.9f;
											aiArray[((int) aiIndex.ActionSelect)] = 0.1f;
											aiArray[((int) aiIndex.AvoidTrap)] = 1f;
											aiArray[((int) aiIndex.AvoidShield)] = 1f;
											aiArray[((int) aiIndex.ObjectiveSelect)] = 1f;
											aiArray[((int) aiIndex.HighestAttacks)] = 0.95f;
											aiArray[((int) aiIndex.ReloadTime)] = 1f;
											aiArray[((int) aiIndex.DismountSelect)] = 0.01f;
											aiArray[((int) aiIndex.DismountAttacks)] = 0.98f;
											aiArray[((int) aiIndex.ShieldAttacks)] = 0.95f;
											aiArray[((int) aiIndex.ChargeAttacks)] = 0.95f;
											aiArray[((int) aiIndex.SkillAttacks)] = 0.95f;
											aiArray[((int) aiIndex.Recoveries)] = 1f;
											aiArray[((int) aiIndex.EndPanic)] = 1f;
										}
									}
								}
							}
						}
					}
				}
			}
		}
		// For a stage outside 0 to 8, no branch matches and aiArray stays all zeros. Scaling keeps
		// it at zero, so the result is a string of zeros with one entry per aiIndex member.
		for( int i = 0 ; i < aiArray.Length ; i++)
		{
			// Same scaling as DefaultAI: slot 8 is multiplied by 2 - difficultyScale and all other
			// slots by difficultyScale. With difficultyScale 0.5, stage 0's ReloadTime of 1 becomes
			// 1.5 and its UpSelect of 0.95 becomes 0.475.
			if( i == 8 ){ aiArray[i] = aiArray[i] * (1f - difficultyScale + 1f) ; }
			else aiArray[i] = aiArray[i] * difficultyScale ;
		}
		// The caller receives the scaled values. The preset numbers above are never returned
		// unscaled unless difficultyScale is 1.
		return ToolsX.ArrayToString(aiArray, ",");
	}
}
