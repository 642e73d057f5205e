using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Static helpers shared by the game: CSV tables from Resources, small array edits, hierarchy
/// searches, layout and number, colour and text conversions.
/// </summary>
[Serializable]
public class ToolsX : MonoBehaviour
{
	static CultureInfo inv = CultureInfo.InvariantCulture;

	////////////////////////////
	///// TABLES
	////////////////////////////

	/// <summary>
	/// Loads a text asset from Resources as [row, col]: rows split on new lines, cells on commas.
	/// Row 0 is the header and column 0 the row key. Empty lines are skipped and short rows are
	/// padded with "".
	/// </summary>
	public static string[,] CsvToMultiArray(string inPath)
	{
		string text = ((TextAsset)Resources.Load(inPath, typeof(TextAsset))).text;
		List<string[]> rows = new List<string[]>();
		int cols = 0;
		foreach (string line in text.Split('\n'))
		{
			string row = line.TrimEnd('\r');
			if (row.Length == 0) continue;
			rows.Add(row.Split(','));
			cols = Math.Max(cols, rows[rows.Count - 1].Length);
		}
		string[,] table = new string[rows.Count, cols];
		for (int r = 0; r < rows.Count; r++)
			for (int c = 0; c < cols; c++)
				table[r, c] = c < rows[r].Length ? rows[r][c] : "";
		return table;
	}

	/// <summary>
	/// The cell in the row keyed inRow and the column headed inCol, or "" when either is missing.
	/// </summary>
	public static string GetStringFromMultiArray(string inRow, string inCol, string[,] inTable)
	{
		int row = GetRowNumMultiArray(inRow, inTable);
		for (int c = 0; row >= 0 && c < inTable.GetLength(1); c++)
			if (inTable[0, c] == inCol) return inTable[row, c] ?? "";
		return "";
	}

	/// <summary>
	/// Index of the row whose column 0 equals inRow, or -1.
	/// </summary>
	public static int GetRowNumMultiArray(string inRow, string[,] inTable)
	{
		for (int r = 0; r < inTable.GetLength(0); r++)
			if (inTable[r, 0] == inRow) return r;
		return -1;
	}

	public static T[] GetRowFromMultiArray<T>(int inRow, T[,] inTable)
	{
		T[] row = new T[inTable.GetLength(1)];
		for (int c = 0; c < row.Length; c++) row[c] = inTable[inRow, c];
		return row;
	}

	/// <summary>
	/// The row becomes inValues (cells past its end are cleared). The table grows when the row or
	/// the values fall outside it, so the returned table must be kept.
	/// </summary>
	public static T[,] SetMultiArrayRow<T>(T[,] inTable, int inRow, T[] inValues)
	{
		int rows = inTable.GetLength(0), cols = inTable.GetLength(1);
		if (inRow >= rows || inValues.Length > cols)
		{
			T[,] grown = new T[Math.Max(rows, inRow + 1), Math.Max(cols, inValues.Length)];
			for (int r = 0; r < rows; r++)
				for (int c = 0; c < cols; c++) grown[r, c] = inTable[r, c];
			inTable = grown;
		}
		for (int c = 0; c < inTable.GetLength(1); c++)
			inTable[inRow, c] = c < inValues.Length ? inValues[c] : default(T);
		return inTable;
	}

	////////////////////////////
	///// ARRAYS
	////////////////////////////

	public static int[] AddToIntArray(int[] inArray, int inValue) { return Append(inArray, inValue); }

	public static GameObject[] AddToObjArray(GameObject[] inArray, GameObject inValue) { return Append(inArray, inValue); }

	public static string[] AddToStringArray(string[] inArray, string inValue) { return Append(inArray, inValue); }

	// Array.Resize makes a new array from null, so a null history starts empty.
	static T[] Append<T>(T[] inArray, T inValue)
	{
		Array.Resize(ref inArray, (inArray == null ? 0 : inArray.Length) + 1);
		inArray[inArray.Length - 1] = inValue;
		return inArray;
	}

	/// <summary>
	/// A copy without the last inNum entries; 0 keeps them all, more than the length leaves none.
	/// </summary>
	public static int[] RemoveLastFromIntArray(int[] inArray, int inNum)
	{
		Array.Resize(ref inArray, Math.Max(0, inArray.Length - inNum));
		return inArray;
	}

	/// <summary>
	/// Pads the array up to inLength with inFill; a longer array is returned unchanged.
	/// </summary>
	public static string[] ExtendArray(string[] inArray, int inLength, string inFill)
	{
		int start = inArray.Length;
		if (start >= inLength) return inArray;
		Array.Resize(ref inArray, inLength);
		for (int i = start; i < inLength; i++) inArray[i] = inFill;
		return inArray;
	}

	public static GameObject[] JoinObjArray(GameObject[] inA, GameObject[] inB)
	{
		GameObject[] joined = new GameObject[inA.Length + inB.Length];
		inA.CopyTo(joined, 0);
		inB.CopyTo(joined, inA.Length);
		return joined;
	}

	/// <summary>
	/// Index of inValue, or -1 when it is absent or the array is null.
	/// </summary>
	public static int GetArrayIndex<T>(T[] inArray, T inValue)
	{
		return inArray == null ? -1 : Array.IndexOf(inArray, inValue);
	}

	// Invariant culture, so floats read back through FloatArrayParse on any system.
	public static string ArrayToString<T>(T[] inArray, string inSeparator)
	{
		return string.Join(inSeparator, Array.ConvertAll(inArray, v => Convert.ToString(v, inv)));
	}

	public static float[] FloatArrayParse(string inString)
	{
		return Array.ConvertAll(inString.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries), s => float.Parse(s, inv));
	}

	public static int[] IntArrayParse(string inString)
	{
		return Array.ConvertAll(inString.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries), s => int.Parse(s, inv));
	}

	/// <summary>
	/// Player indices ordered by value, highest first; equal values keep index order.
	/// </summary>
	public static int[] SortArray(int[] inValues)
	{
		int[] order = new int[inValues.Length];
		for (int i = 0; i < order.Length; i++) order[i] = i;
		for (int i = 1; i < order.Length; i++)
			for (int j = i; j > 0 && inValues[order[j]] > inValues[order[j - 1]]; j--)
			{
				int t = order[j]; order[j] = order[j - 1]; order[j - 1] = t;
			}
		return order;
	}

	/// <summary>
	/// Sorts names and counts together in place, highest count first; equal counts keep their order.
	/// </summary>
	public static void SortArray(string[] inNames, int[] inCounts)
	{
		for (int i = 1; i < inCounts.Length; i++)
			for (int j = i; j > 0 && inCounts[j] > inCounts[j - 1]; j--)
			{
				int t = inCounts[j]; inCounts[j] = inCounts[j - 1]; inCounts[j - 1] = t;
				string s = inNames[j]; inNames[j] = inNames[j - 1]; inNames[j - 1] = s;
			}
	}

	/// <summary>
	/// The place of each index (0 = first) in the SortArray order.
	/// </summary>
	public static int[] GetSortOrder(int[] inValues)
	{
		int[] order = SortArray(inValues);
		int[] places = new int[order.Length];
		for (int i = 0; i < order.Length; i++) places[order[i]] = i;
		return places;
	}

	public static Collider[] SubtractFromArray(Collider[] inArray, Transform inTransform)
	{
		return SubtractArrays(inArray, new Transform[]{inTransform});
	}

	/// <summary>
	/// The colliders whose own transform is not in inTransforms.
	/// </summary>
	public static Collider[] SubtractArrays(Collider[] inArray, Transform[] inTransforms)
	{
		List<Collider> kept = new List<Collider>();
		foreach (Collider c in inArray)
			if (Array.IndexOf(inTransforms, c.transform) < 0) kept.Add(c);
		return kept.ToArray();
	}

	////////////////////////////
	///// HIERARCHY
	////////////////////////////

	public static GameObject[] ChildrenToArray(GameObject inObj)
	{
		GameObject[] children = new GameObject[inObj.transform.childCount];
		for (int i = 0; i < children.Length; i++) children[i] = inObj.transform.GetChild(i).gameObject;
		return children;
	}

	/// <summary>
	/// A chain of first children: inObj, its first child, that child's first child, and so on
	/// until the chain ends.
	/// </summary>
	public static GameObject[] BonesToArray(GameObject inObj)
	{
		return BonesToArray(inObj, int.MaxValue);
	}

	/// <summary>
	/// The same chain, stopped after inCount objects.
	/// </summary>
	public static GameObject[] BonesToArray(GameObject inObj, int inCount)
	{
		List<GameObject> bones = new List<GameObject>();
		for (Transform t = inObj.transform; bones.Count < inCount; t = t.GetChild(0))
		{
			bones.Add(t.gameObject);
			if (t.childCount == 0) break;
		}
		return bones.ToArray();
	}

	/// <summary>
	/// Element i is the first descendant named Enum.GetNames(inType)[i], or null.
	/// </summary>
	public static GameObject[] FindEnumsInRecursiveChildren(GameObject inObj, Type inType)
	{
		string[] names = Enum.GetNames(inType);
		GameObject[] found = new GameObject[names.Length];
		foreach (Transform t in inObj.GetComponentsInChildren<Transform>(true))
		{
			int i = Array.IndexOf(names, t.name);
			if (t.gameObject != inObj && i >= 0 && found[i] == null) found[i] = t.gameObject;
		}
		return found;
	}

	/// <summary>
	/// Descendants whose name contains inName, in hierarchy order.
	/// </summary>
	public static GameObject[] FindNamesInRecursiveChildren(GameObject inObj, string inName, bool includeInactive)
	{
		List<GameObject> found = new List<GameObject>();
		foreach (Transform t in inObj.GetComponentsInChildren<Transform>(includeInactive))
			if (t.gameObject != inObj && t.name.Contains(inName)) found.Add(t.gameObject);
		return found.ToArray();
	}

	public static ParticleSystem[] RecursiveChildrenToParticleSystems(GameObject inObj, bool includeInactive)
	{
		return inObj.GetComponentsInChildren<ParticleSystem>(includeInactive);
	}

	public static ParticleEmitter[] RecursiveChildrenToParticleEmitters(GameObject inObj, bool includeInactive)
	{
		return inObj.GetComponentsInChildren<ParticleEmitter>(includeInactive);
	}

	public static Animation[] RecursiveChildrenToAnimations(GameObject inObj, bool includeInactive)
	{
		return inObj.GetComponentsInChildren<Animation>(includeInactive);
	}

	public static TrailRenderer RecursiveChildToTrailRenderer(GameObject inObj, bool includeInactive)
	{
		TrailRenderer[] trails = inObj.GetComponentsInChildren<TrailRenderer>(includeInactive);
		return trails.Length > 0 ? trails[0] : null;
	}

	public static void SetLayerRecursively(GameObject inObj, int inLayer)
	{
		foreach (Transform t in inObj.GetComponentsInChildren<Transform>(true)) t.gameObject.layer = inLayer;
	}

	public static void DestroyAllChildren(GameObject inObj)
	{
		for (int i = inObj.transform.childCount - 1; i >= 0; i--) Destroy(inObj.transform.GetChild(i).gameObject);
	}

	/// <summary>
	/// Sets inObj to inState and every other object in inObjs to the opposite.
	/// </summary>
	public static void SingleObjectToggle(GameObject inObj, GameObject[] inObjs, bool inState)
	{
		foreach (GameObject obj in inObjs) obj.SetActive((obj == inObj) == inState);
	}

	public static void ToggleAllObjects(GameObject[] inObjs, bool inState)
	{
		foreach (GameObject obj in inObjs) obj.SetActive(inState);
	}

	////////////////////////////
	///// LAYOUT
	////////////////////////////

	/// <summary>
	/// Lines up the active objects along local x, inSpacing apart and centred on 0. Inactive
	/// objects take no place.
	/// </summary>
	public static void ObjectKerning(GameObject[] inObjs, float inSpacing)
	{
		GameObject[] active = Array.FindAll(inObjs, o => o.activeSelf);
		for (int i = 0; i < active.Length; i++)
		{
			Vector3 pos = active[i].transform.localPosition;
			pos.x = (i - (active.Length - 1) / 2f) * inSpacing;
			active[i].transform.localPosition = pos;
		}
	}

	/// <summary>
	/// Lays the active objects out in rows of inPerRow from local y 0 down, each row centred on
	/// local x 0. Inactive objects take no place.
	/// </summary>
	public static void GridKerning(GameObject[] inObjs, float inSpacing, int inPerRow)
	{
		GameObject[] active = Array.FindAll(inObjs, o => o.activeSelf);
		for (int i = 0; i < active.Length; i++)
		{
			int row = i / inPerRow, inRow = Math.Min(inPerRow, active.Length - row * inPerRow);
			Vector3 pos = active[i].transform.localPosition;
			pos.x = (i % inPerRow - (inRow - 1) / 2f) * inSpacing;
			pos.y = -row * inSpacing;
			active[i].transform.localPosition = pos;
		}
	}

	/// <summary>
	/// Turns the object about the vertical axis toward inTarget, at most inSpeed degrees a second.
	/// </summary>
	public static void FaceForward(GameObject inObj, Vector3 inTarget, int inSpeed)
	{
		Vector3 dir = inTarget - inObj.transform.position;
		dir.y = 0;
		if (dir == Vector3.zero) return;
		inObj.transform.rotation = Quaternion.RotateTowards(inObj.transform.rotation, Quaternion.LookRotation(dir), inSpeed * Time.deltaTime);
	}

	/// <summary>
	/// Depth of the object along the camera's view direction.
	/// </summary>
	public static float CameraDist(Transform inTransform, Camera inCamera)
	{
		Vector3 d = inTransform.position - inCamera.transform.position;
		Vector3 f = inCamera.transform.TransformVector(Vector3.forward);
		return d.x * f.x + d.y * f.y + d.z * f.z;
	}

	/// <summary>
	/// World units per screen pixel at the object's depth.
	/// </summary>
	public static float RelativeScale(Transform inTransform, Camera inCamera)
	{
		return RelativeScale(CameraDist(inTransform, inCamera), inCamera);
	}

	/// <summary>
	/// World units per screen pixel at depth inDepth: the view height there over the screen height.
	/// </summary>
	public static float RelativeScale(float inDepth, Camera inCamera)
	{
		return 2f * inDepth * Mathf.Tan(inCamera.fieldOfView * 0.5f * Mathf.Deg2Rad) / Screen.height;
	}

	////////////////////////////
	///// NUMBERS
	////////////////////////////

	/// <summary>
	/// Rounds down to a multiple of inStep: 25 with step 3 gives 24.
	/// </summary>
	public static float SnapToNum(float inValue, float inStep)
	{
		return Mathf.Floor(inValue / inStep) * inStep;
	}

	public static int DigitLength(int inNum)
	{
		return Math.Abs((long)inNum).ToString(inv).Length;
	}

	/// <summary>
	/// Decimal digit inIndex of the whole part, 0 being the ones digit.
	/// </summary>
	public static int DigitAtIndex(float inNum, int inIndex)
	{
		long n = (long)Math.Abs(inNum);
		for (int i = 0; i < inIndex; i++) n /= 10;
		return (int)(n % 10);
	}

	/// <summary>
	/// Eases inValue, clamped to 0..1, out as 1 - (1 - v)^inExp, clamped between inMin and inMax.
	/// </summary>
	public static float ExpDecayNum(float inValue, int inExp, float inMax, float inMin)
	{
		return Mathf.Clamp(1f - (float)Math.Pow(1f - Mathf.Clamp01(inValue), inExp), inMin, inMax);
	}

	/// <summary>
	/// Moves inCurrent toward inTarget by a factor that grows as ((now - start) / duration)^inPower,
	/// reaching inTarget at start + duration. A duration of 0 or less gives inTarget at once.
	/// </summary>
	public static float InverseLerp(float inCurrent, float inTarget, float inStartTime, float inDuration, float inPower)
	{
		float t = inDuration > 0 ? Mathf.Clamp01((Time.time - inStartTime) / inDuration) : 1f;
		return Mathf.Lerp(inCurrent, inTarget, (float)Math.Pow(t, inPower));
	}

	public static float NanSafeNum(float inNum, int inFallback)
	{
		return float.IsNaN(inNum) || float.IsInfinity(inNum) ? inFallback : inNum;
	}

	public static bool IsQuaterionNanSafe(Quaternion inQuat)
	{
		return !(float.IsNaN(inQuat.x) || float.IsNaN(inQuat.y) || float.IsNaN(inQuat.z) || float.IsNaN(inQuat.w));
	}

	////////////////////////////
	///// TEXT
	////////////////////////////

	/// <summary>
	/// Countdown text "d:hh:mm:ss": 90061 gives "1:01:01:01".
	/// </summary>
	public static string ParseTimer(int inSeconds)
	{
		TimeSpan t = TimeSpan.FromSeconds(inSeconds);
		return string.Format(inv, "{0}:{1:00}:{2:00}:{3:00}", t.Days, t.Hours, t.Minutes, t.Seconds);
	}

	/// <summary>
	/// Shortens a whole number to one decimal with K, M, B or T, rounded down: "1250000" gives
	/// "1.2M". Numbers under 1000 come back unchanged.
	/// </summary>
	public static string MillionParse(string inNumber)
	{
		string[] units = {"", "K", "M", "B", "T"};
		double n = double.Parse(inNumber, inv);
		int u = 0;
		while (n >= 1000 && u < units.Length - 1) { n /= 1000; u++; }
		return u == 0 ? inNumber : (Math.Truncate(n * 10) / 10).ToString("0.#", inv) + units[u];
	}

	public static string BoolToString(bool inBool)
	{
		return inBool.ToString();
	}

	public static bool StringToBool(string inString)
	{
		bool b;
		return bool.TryParse(inString, out b) && b;
	}

	////////////////////////////
	///// COLOURS
	////////////////////////////

	/// <summary>
	/// Reads "r,g,b,a" (floats, invariant culture); without a fourth value alpha is 1.
	/// </summary>
	public static Color ColorParse(string inString)
	{
		float[] v = FloatArrayParse(inString);
		return new Color(v[0], v[1], v[2], v.Length > 3 ? v[3] : 1f);
	}

	public static string ColorToString(Color inColor)
	{
		return ArrayToString(new float[]{inColor.r, inColor.g, inColor.b, inColor.a}, ",");
	}

	/// <summary>
	/// Six hex digits without '#', as in GameData.colorSwatches; alpha is 1.
	/// </summary>
	public static Color HexToColor(string inHex)
	{
		return new Color(Convert.ToInt32(inHex.Substring(0, 2), 16) / 255f, Convert.ToInt32(inHex.Substring(2, 2), 16) / 255f, Convert.ToInt32(inHex.Substring(4, 2), 16) / 255f, 1f);
	}

	/// <summary>
	/// Six lower-case hex digits, each channel rounded to the nearest 1/255.
	/// </summary>
	public static string ColorToHex(Color inColor)
	{
		return Mathf.RoundToInt(inColor.r * 255).ToString("x2") + Mathf.RoundToInt(inColor.g * 255).ToString("x2") + Mathf.RoundToInt(inColor.b * 255).ToString("x2");
	}

	public static Color RandomColor()
	{
		return new Color(Random.value, Random.value, Random.value, 1f);
	}
}
