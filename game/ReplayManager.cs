/*
 * Shows a 2, 1, 0 countdown one second apart, then loads the selected stage. Online, only the
 * master client loads it through Photon; otherwise the scene loads locally.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[System.Serializable]
public class ReplayManager : MonoBehaviour {

	[Header("UI")]
	public Text labelCounter;

	// Use this for initialization
	public virtual void Start () {
		StartCoroutine(NextStage());
	}
	
	public virtual IEnumerator NextStage (){
		int counter = 2;
		while (true) {
			labelCounter.text = counter.ToString();
			counter--;
			yield return new WaitForSeconds(1);
			// Breaks after 0 has shown for a second, about three seconds in all.
			if(counter < 0){
				break;	
			}
		}

		if(GameData.gameType == gameType.Online){
			if(PhotonNetwork.isMasterClient)
				PhotonNetwork.LoadLevel(GameData.stageNames[PlayerPrefs.GetInt("StageSelect") % GameData.stagesLength]);
		}else{
			SceneManager.LoadScene(GameData.stageNames[PlayerPrefs.GetInt("StageSelect") % GameData.stagesLength]);
		}
	}
	
	  public virtual void Main (){
	}
}
