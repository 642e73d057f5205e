/*
 * Holds game-wide tables and settings in static fields, so other code reads one shared copy
 * through the class name instead of a component reference. Fixed per-stage tables get their values
 * at declaration. Awake fills the weapon names, weapon records and colour swatches, so those
 * arrays stay null until some GameData instance has awoken. Other statics, such as game type,
 * mode, selected stage and time limit, are slots that other code sets.
 */
using System;
using UnityEngine;

[Serializable]
public class GameData : MonoBehaviour
{
	/// <summary>
	/// weaponsLength sizes weaponNames and rawWeaponData. Lowering it below 12 makes LoadArmsData
	/// index past the arrays, and raising it leaves trailing null entries.
	/// </summary>
	[NonSerialized]
	public static int weaponsLength = 12;
	
	[NonSerialized]
	public static int stylesLength = 13;
	
	[NonSerialized]
	public static int freeStylesLength = 6;
	
	[NonSerialized]
	public static string[] rawCharData;
	
	[NonSerialized]
	public static string[] rawWeaponFireData;
	
	[NonSerialized]
	public static string[] rawWeaponLightningData;
	
	[NonSerialized]
	public static string[] rawWeaponFireDesc;
	
	[NonSerialized]
	public static string[] rawWeaponLightningDesc;
	
	[NonSerialized]
	public static string[] rawBombFireData;
	
	[NonSerialized]
	public static string[] rawBombLightningData;
	
	[NonSerialized]
	public static string[] rawWeaponData;
	
	[NonSerialized]
	public static string[] weaponNames;
	
	[NonSerialized]
	public static string[] weaponFireNames;
	
	[NonSerialized]
	public static string[] weaponLightningNames;
	
	[NonSerialized]
	public static int[] weaponCosts;
	
	/// <summary>
	/// stageNames, stagePoints, stagesVolume, stagesFogStarts, stagesFogEnds and stagesLowerLimits
	/// are parallel arrays with stagesLength (9) entries, indexed by stage number. Adding a stage
	/// means extending every one of them and the count.
	/// </summary>
	[NonSerialized]
	public static string[] stageNames = new string[] {"Ice", "Lantern", "Stone", "Candy", "City", "Totem", "Windmill", "Clock", "Volcano"};
	
	/// <summary>
	/// Rises from 0 for the first stage to 30000 for the last.
	/// </summary>
	[NonSerialized]
	public static int[] stagePoints = new int[] {0, 100, 500, 1000, 5000, 10000, 15000, 20000, 30000};
	
	[NonSerialized]
	public static int stagesLength = 9;
	
	[NonSerialized]
	public static string[] styleDescription;
	
	[NonSerialized]
	public static int[] styleCosts;
	
	[NonSerialized]
	public static float[] stagesVolume = new float[] {0.4f, 0.4f, 0.35f, 0.4f, 0.4f, 0.4f, 0.4f, 0.4f, 0.35f};
	
	[NonSerialized]
	public static string[] colorSwatches;
	
	[NonSerialized]
	public static int[] stagesFogStarts = new int[] {18, 17, 17, 17, 16, 17, 17, 17, 17};
	
	[NonSerialized]
	public static int[] stagesFogEnds = new int[] {27, 27, 27, 28, 27, 29, 27, 27, 37};
	
	[NonSerialized]
	public static int[] stagesLowerLimits = new int[] {-43, -38, -44, -38, -47, -48, -48, -45, -46};
	
	/// <summary>
	/// Plain fog range values, separate from the per-stage start and end tables.
	/// </summary>
	[NonSerialized]
	public static float defaultFogStart = 15f;
	
	[NonSerialized]
	public static float defaultFogEnd = 21f;
	
	/// <summary>
	/// Twelve ascending thresholds, starting at 0 for index 0.
	/// </summary>
	[NonSerialized]
	public static int[] levelExp = new int[] {0, 100, 500, 1000, 5000, 10000, 50000, 100000, 500000, 1000000, 5000000, 10000000};
	
	[NonSerialized]
	public static gameType gameType;
	
	[NonSerialized]
	public static gameMode gameMode;
	
	[NonSerialized]
	public static int charCount;
	
	[NonSerialized]
	public static string[] charTypes;
	
	[NonSerialized]
	public static int screenCount;
	
	[NonSerialized]
	public static int stageSelect;
	
	[NonSerialized]
	public static int timeLimit;
	
	/// <summary>
	/// Three entries, falling from 30 to 10.
	/// </summary>
	[NonSerialized]
	public static int[] gameTimeLimit = new int[] {30, 20, 10};
	
	/// <summary>
	/// Starts at -1 rather than the zero that the other counters default to.
	/// </summary>
	[NonSerialized]
	public static int newCharLimit = -1;
	
	public GameData ()
	{
	}
	
	/// <summary>
	/// Each awakening instance rebuilds these arrays, replacing any arrays made earlier. Anything
	/// read before the first Awake finds them null.
	/// </summary>
	public virtual void Awake ()
	{
		this.LoadArmsData();
		this.LoadColorData();
	}
	
	public virtual void LoadColorData ()
	{
		// Twenty six-digit hex strings at indices 0 to 19.
		GameData.colorSwatches = new string[20];
		GameData.colorSwatches[0] = "754c29";
		GameData.colorSwatches[1] = "a87c50";
		GameData.colorSwatches[2] = "594a42";
		GameData.colorSwatches[3] = "9a8479";
		GameData.colorSwatches[4] = "ed2a7b";
		GameData.colorSwatches[5] = "d0d2d3";
		GameData.colorSwatches[6] = "662d90";
		GameData.colorSwatches[7] = "2b398f";
		GameData.colorSwatches[8] = "27a9e0";
		GameData.colorSwatches[9] = "2bb573";
		GameData.colorSwatches[10] = "009344";
		GameData.colorSwatches[11] = "8cc53f";
		GameData.colorSwatches[12] = "f8ec32";
		GameData.colorSwatches[13] = "f6931e";
		GameData.colorSwatches[14] = "ee4136";
		GameData.colorSwatches[15] = "bd1e2d";
		GameData.colorSwatches[16] = "e5e6e7";
		GameData.colorSwatches[17] = "a6a8ab";
		GameData.colorSwatches[18] = "6d6e71";
		GameData.colorSwatches[19] = "231f20";
	}
	
	public virtual void LoadArmsData ()
	{
		GameData.weaponNames = new string[GameData.weaponsLength];
		GameData.weaponNames[0] = "ElectricBlue";
		GameData.weaponNames[1] = "FireCracker";
		GameData.weaponNames[2] = "SolarFlare";
		GameData.weaponNames[3] = "StarFire";
		GameData.weaponNames[4] = "ThunderBall";
		GameData.weaponNames[5] = "FireBird";
		GameData.weaponNames[6] = "LightningBolt";
		GameData.weaponNames[7] = "PhotonTorpedo";
		GameData.weaponNames[8] = "FireBall";
		GameData.weaponNames[9] = "LaserBeam";
		GameData.weaponNames[10] = "IonCanon";
		GameData.weaponNames[11] = "Meteor";
		// Each record is the weapon's name followed by four comma-separated numbers, so
		// weaponNames must be filled first. The name is field 0 of each record.
		GameData.rawWeaponData = new string[GameData.weaponsLength];
		GameData.rawWeaponData[0] = GameData.weaponNames[0] + ",1,24,0.5,1.0";
		GameData.rawWeaponData[1] = GameData.weaponNames[1] + ",1,26,0.4,1.0";
		GameData.rawWeaponData[2] = GameData.weaponNames[2] + ",1,24,0.6,1.2";
		GameData.rawWeaponData[3] = GameData.weaponNames[3] + ",1,20,0.7,1.7";
		GameData.rawWeaponData[4] = GameData.weaponNames[4] + ",1,22,0.3,0.8";
		GameData.rawWeaponData[5] = GameData.weaponNames[5] + ",1,23,0.7,1.3";
		GameData.rawWeaponData[6] = GameData.weaponNames[6] + ",1,23,0.5,1.2";
		GameData.rawWeaponData[7] = GameData.weaponNames[7] + ",1,20,0.7,1.6";
		GameData.rawWeaponData[8] = GameData.weaponNames[8] + ",1,22,0.3,0.8";
		GameData.rawWeaponData[9] = GameData.weaponNames[9] + ",1,26,0.3,0.8";
		GameData.rawWeaponData[10] = GameData.weaponNames[10] + ",1,18,0.9,2.3";
		GameData.rawWeaponData[11] = GameData.weaponNames[11] + ",1,18,1.0,2.3";
	}
	
	public virtual void Main ()
	{
	}
}
