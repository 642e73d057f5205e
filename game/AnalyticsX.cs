/*
 * Keeps one persistent analytics object that collects per-match results and the game's log output,
 * then posts them in one batch. LevelLoaded records which stage the new scene is and finds its
 * GameManager. OnGameOver appends that match's figures to running " | "-separated strings and
 * fires a Unity Analytics custom event, while HandleLog appends each message logged while the
 * component is enabled. Send joins these with user, version and timing data into newline-separated
 * text, hands it to DatabaseX.SyncData, and waits for a completion key in PlayerPrefs before
 * reading back an id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

[System.Serializable]
/*GameAnalytics------------------------------------------*/
public class AnalyticsX : MonoBehaviour {
    [System.NonSerialized]
    public static AnalyticsX instance;
/*設定-------------------------------------------------*/
     /*CSV-------------------------------------------------*/
	private string gameTimes;		//CSVで保存するゲーム時間
	private string playersCounts;	//CSVで保存するプレイヤー数
	private string stages;			//CSVで保存するステージ
	private string characters;		//CSVで保存するキャラタイプ
  private string gameType;     //CSVで保存するゲームタイプ
  private string gameMode;			//CSVで保存するゲームモード

    private GameManager gameManager;
    private string log = string.Empty;
    private int logNum = 0;

    [System.NonSerialized]
    public static int id = -1;

    /// <summary>
    /// Set while a Send is waiting for its result, so a second Send started meanwhile returns at
    /// once instead of posting the same data twice.
    /// </summary>
    private bool isSent = false;

    //データベースを送る変数--------------------------------
    private int sceneIndex = -1;

    public void Awake(){
        // A copy arriving with a later scene destroys itself, so only the first instance
        // subscribes to sceneLoaded and keeps collecting.
        if(instance){
            Destroy(this.gameObject);
        }else{
            instance = this;
            DontDestroyOnLoad(this.gameObject);

            SceneManager.sceneLoaded += LevelLoaded;
        }
    }

    /// <summary>
    /// A destroyed duplicate also runs this; removing a handler it never added leaves the event
    /// unchanged.
    /// </summary>
    public void OnDestroy(){
        SceneManager.sceneLoaded -= LevelLoaded;
    }

    /*SQL送信------------------------------------------*/
    public IEnumerator Send()
    {
        if (!isSent)
        {
            isSent = true;
            string sendData = PlayerPrefs.GetString("AuthUser");

            sendData += ("\n" + LanguageX.gameVersion );
            sendData += ("\n" + GameManager.gameCount );
            sendData += ("\n" + playersCounts);
            sendData += ("\n" + gameTimes);
            sendData += ("\n" + Time.time);


            sendData += ("\n" + LanguageX.currentLanguage);
            // Fields are separated by newlines, and stack traces can contain newlines, so the log
            // is flattened to tabs to stay a single field.
            sendData += ("\n" + log.Replace("\n", "\t"));
            sendData += ("\n" + stages);
            sendData += ("\n" + characters);
            sendData += ("\n" + gameType);
            sendData += ("\n" + gameMode);

            sendData += ("\n" + id);

            StartCoroutine(DatabaseX.SyncData("OnlineAnalyticsResult", sendData, DatabaseX.urlAnalytics));

            // Polls once per frame until some code sets the completion key, so the id below is
            // read only after the result is stored.
            while (!PlayerPrefs.HasKey("OnlineAnalyticsResult_Done"))
                yield return null;

            // The id is parsed only on the first completed send; later sends reuse it.
            if(id < 0)
                id = int.Parse(PlayerPrefs.GetString("OnlineAnalyticsResult"));

            isSent = false;
        }
    }

    /*シーンロード時に実行される--------------------------------*/
    public void LevelLoaded(Scene inScene, LoadSceneMode inMode){
        // Non-stage scenes give -1, which makes OnGameOver ignore matches played there.
        sceneIndex = System.Array.IndexOf(GameData.stageNames, inScene.name);

        gameManager = (GameManager) FindObjectOfType(typeof(GameManager));
    }

    public void OnGameOver(bool isOver){
        if(isOver && sceneIndex >= 0){
            if(gameManager){
                int humanCount = 0;
                // Starts as null; string concatenation treats null as empty, so human players of
                // clans 2 and 5 give "2,5,".
                string charName = null;

                foreach(Player singlePlayerScript in gameManager.playerScripts) if(singlePlayerScript && singlePlayerScript.isHuman){
                    humanCount++;
                    charName += singlePlayerScript.charClan + ",";
                }

                //キャラが存在したら
                if(humanCount > 0){
                    //StageとPlayerとStatus作成-------------------------------------------------
                    playersCounts += humanCount + " | ";
                    // Each finished match adds one entry per field, so after two matches stages
                    // might read "3 | 1 | ", and entries stay aligned across fields.
                    stages += sceneIndex + " | ";
                    this.characters += charName + " | ";

                    //ゲームデータ保存---------------------
                    this.gameType += gameManager.globalGameType + " | ";
				    this.gameMode += gameManager.globalGameMode + " " + PlayerDataX.difficultyLevel + " | ";

                    // Truncated to whole seconds, e.g. 93.7 becomes 93, for both the CSV string
                    // and the event.
                    int gameTime = (int)gameManager.GameTime();
                    gameTimes += gameTime + " | ";

                    //Development---------------------
                    Dictionary<string, object> parameters = new Dictionary<string, object>();
                    parameters.Add ("stage", sceneIndex);
                    parameters.Add("playerCount", humanCount);
                    parameters.Add("gameType", gameManager.globalGameType);
                    parameters.Add("gameMode", gameManager.globalGameMode);
                    parameters.Add("gameDifficulty", PlayerDataX.difficultyLevel);
                    parameters.Add("gameTime", gameTime);
                    UnityEngine.Analytics.Analytics.CustomEvent("gameOver", parameters);
                }
            }
        }
    }

    public void OnEnable(){
        Application.logMessageReceived += HandleLog;
    }
		
    public void OnDisable(){
        Application.logMessageReceived -= HandleLog;
    }

	public void HandleLog (string logString, string stackTrace, LogType type){
		// Each entry looks like "0: Error | message | trace" followed by a tab, with logNum
		// numbering entries from 0 for the life of this object.
		log += logNum + ": " + type + " | " + logString + " | " + stackTrace + "\t";
		logNum++;
	}

	public void Main(){ }
}
