/*
 * Fills leaderboard slots with challenger characters built from tab-separated records. Awake takes
 * each child as a slot button and finds the TextMesh and PlayerMesh under it, so the three arrays
 * share one index per slot. LoadChallengerGoats then walks the records in order, and record i
 * always fills slot i. Each record is saved, its mesh loaded and shown, a frame waited, its
 * accessory and tint applied, its score parsed and a rank, name and score label written.
 */
using UnityEngine;
using System.Collections;

public class LeaderboardX : MonoBehaviour
{
	GUIButton[] charButtons;
	PlayerMesh[] charPlayerMeshs;
	TextMesh[] charLabels;
	int charLoadLimit = 50;
	int charLoadLimitTop = 10;
	public string[] charSelects;
	int charSelectHuman = 50;
	public TextMesh[] challengerGuiLabels;
	int[] challengersScores;
	int[] challengersScoresExp;
	string[] challengersLabels;
	string[] challengersLabelsRaw;
	string[] charData;

	public virtual void Awake ()
	{
		GameObject[] selectObjects = ToolsX.ChildrenToArray (gameObject);
		charButtons = GUIButton.GameObjectsToButtons (selectObjects);
		int goatCount = charButtons.Length;
		charLabels = new TextMesh[goatCount];
		charPlayerMeshs = new PlayerMesh[goatCount];
		for (int i = 0; i < charButtons.Length; i++) {
			charLabels [i] = (TextMesh)charButtons [i].gameObject.GetComponentInChildren (typeof(TextMesh));
			charPlayerMeshs [i] = (PlayerMesh)charLabels [i].gameObject.GetComponentInChildren (typeof(PlayerMesh));
		}
	}

	public virtual IEnumerator LoadChallengerGoats (string[] otherData)
	{
		int charDataLength = otherData.Length;
		bool humanSet = false;
		int charOffset = 0;
		int playerCharType = 0;
		int prevcharSelectHuman = charSelectHuman;
		
		int charLength = charPlayerMeshs.Length;
		charSelects = new string[charLength];
		challengersScores = new int[charLength];
		challengersScoresExp = new int[charLength];
		challengersLabels = new string[charLength];
		challengersLabelsRaw = new string[charLength];
		// Reset to the last slot index; the last slot is hidden at the end only when that index is
		// 50, which happens with 51 slots.
		charSelectHuman = charLength - 1;
		for (int i = 0; i < charDataLength; i++) {
			yield return new WaitForSeconds (0.008f);
			// With charOffset at 0 this splits record i on tab: field 0 is the name, 1 the
			// character, 3 the tint, 7 the accessory and 10 the score.
			charData = otherData [i - charOffset].Split (new char[]{"\t" [0]});
			PlayerDataX.SaveData (i, charData);
			charPlayerMeshs [i].gameObject.SetActive (true);
			charPlayerMeshs [i].LoadCharacters (int.Parse (charData [1]), 1);
			charPlayerMeshs [i].UpdateType (0);
			charPlayerMeshs [i].ShowMesh (true);
			charPlayerMeshs [i].charAnimation.Play ();
			yield return null;
			// After the frame, any local height the mesh has is zeroed.
			if (charPlayerMeshs [i].transform.localPosition.y != 0) {
				Vector3 positionVector = charPlayerMeshs [i].transform.localPosition;
				positionVector.y = 0;
				charPlayerMeshs [i].transform.localPosition = positionVector;
			}
			
			LoadPlayerMesh (charPlayerMeshs [i], charData);
			// The score is floored to a whole number; its digit count is kept, and only the first
			// 9 digits are parsed so larger scores stay within int range.
			charData [10] = Mathf.Floor (float.Parse (charData [10])).ToString ("F0");
			// For "12345678901" the length is 11, so the stored score is its first nine digits,
			// 123456789.
			challengersScoresExp [i] = charData [10].Length;
			if (challengersScoresExp [i] > 9) {
				challengersScores [i] = int.Parse (charData [10].Substring (0, 9));
			} else {
				challengersScores [i] = int.Parse (charData [10]);
			}
			// For rank 3 this reads "3", the name and the formatted score on three lines; the raw
			// label keeps the unformatted score.
			challengersLabels [i] = (i + 1) + "\n" + charData [0] + "\n" + ToolsX.MillionParse (charData [10]);
			challengersLabelsRaw [i] = (i + 1) + "\n" + charData [0] + "\n" + charData [10];
			((TextMesh)charPlayerMeshs [i].GetComponentInParent (typeof(TextMesh))).text = challengersLabels [i];
		}
		if (charSelectHuman == 50) {
			charPlayerMeshs [50].gameObject.SetActive (false);
		}
	}

	public virtual void LoadPlayerMesh (PlayerMesh other, string[] otherArray)
	{
		other.UpdateAccessory (int.Parse (otherArray [7]));
		other.UpdateTint (ToolsX.ColorParse (otherArray [3]));
	}

	public virtual void Main ()
	{
	}
}
