/*
 * Loads a player's skill definition from a shared CSV table, spawns that many skill objects as
 * hidden children, and releases them one by one when the player uses the skill. The row is found
 * by the stage name at the player's charClan index: column 3 gives the count, column 0 the prefab
 * name, and column 10 the usage mode that Skill and Reset switch on. Use advances currentNum and
 * detaches an element into the world; Reload sets currentNum back to 0 and reloads every element,
 * and Charge refills the bar for the ChargeSpawn mode before calling Reload. Counters and tutorial
 * prompts on the player's camera follow each change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

[System.Serializable]
//Skillのクラス
public class PlayerSkill : MonoBehaviour
{
	//Playerのスクリプト----------------------------------------
	public Player playerScript;	

	//1Weaponのスクリプトたち---------------------------------
	public SkillElement[] skillElementScripts;
	
	private int prefabNum;

	//Skill管理のファイル-------------------------------------
	[System.NonSerialized]
	public static string[,] allSkills;
	public string[] skills;

	//UsedSkills----------------------------------
	public Transform usedSkillsParent;

	//Skill数----------------------------------
	public int currentNum = -1;
	/// <summary>
	/// Stays -1 until GetSkill runs; Skill and Reset do nothing while it is negative.
	/// </summary>
	public int total = -1;

	//Charge----------------------------------
	private float chargeNum = -1;
	private float targetChargeNum = 1;

	public Vector3 offset = new Vector3(0, 0.5f, 0);

	//SkillBar関係---------------------
	public GUIBar skillBar;
	public GUIStrikeCount skillCount;

	//Skillファイル読み込み-----------------------------
	public void LoadSkills()
	{
		if(allSkills==null) allSkills = ToolsX.CsvToMultiArray("Data/Skill");

		GetSkill();
	}

	//使用するスキルを取得-----------------------------
	public void GetSkill()
	{
		string stageName = GameData.stageNames[playerScript.charClan];
		int rowNum = ToolsX.GetRowNumMultiArray(stageName, allSkills);
		skills = ToolsX.GetRowFromMultiArray(rowNum, allSkills);
		// Column 3 must hold an integer; it sets how many elements CreateSkills spawns.
		total = int.Parse(skills[3]);

		//Skillを作成する
		CreateSkills(total, skills[0]);
	}

	//Weaponを生成----------------------------------
	public void CreateSkills(int inTotal, string inName)
	{
		//Skillを作成する前に別のスキルが存在するならDestroy---------
        if (skillElementScripts != null && skillElementScripts.Length > 0)
        {
							// Old elements are destroyed first so reloading a skill never leaves
							// extra copies under the player.
							for(int i = 0, l = skillElementScripts.Length; i < l; i++) Destroy(skillElementScripts[i].gameObject);
        }

        //Skillの総数分の配列長を生成------------------------
        skillElementScripts = new SkillElement[inTotal];

        //Skillの総数分スポーン
        for (int i = 0; i < inTotal; i++)
        {
            //Skillを生成する----------------
            GameObject createdSkillObj = (GameObject)Instantiate(Resources.Load("Prefabs/Skills/"+inName, typeof(GameObject)), Vector3.zero, Quaternion.identity);

						//SkillElementスクリプトの取得-------------------------
           skillElementScripts [i] = createdSkillObj.GetComponent (typeof(SkillElement)) as SkillElement;

						 //初期設定を行う-------------------------
						 skillElementScripts[i].gameObject.name = inName + "_" + i;
						 // Each copy is parented at this object's origin and starts inactive; Use
						 // activates and detaches one at a time.
						 skillElementScripts[i].gameObject.tag = "PlayerSkill";
						 skillElementScripts[i].transform.parent = this.transform;
						 skillElementScripts[i].transform.localPosition = Vector3.zero;
						 skillElementScripts[i].playerSkillScript = this;
						 skillElementScripts[i].gameObject.SetActive(false);
        }

				//Skill数が1を超えていたらSkillバー表示
				if(inTotal>1){
					// The remaining-count display is only used when there is more than one
					// element.
					skillCount.gameObject.SetActive(true);
					skillCount.Create(inTotal);
					skillCount.UpdateCount(inTotal);
				}

				//SkillBarの表示タイプなら表示
				skillBar.gameObject.SetActive(string.Equals(skills[10], "ChargeSpawn"));

	}

	//左クリックで使用する攻撃----------------------------------------
	public void Skill()
	{
		if(total >= 0){
			switch(skills[10]){
				
				//チャージしてからスポーン
				case "ChargeSpawn":
				// MoveTowards lands exactly on the target, so the equality test works; Charge sets
				// chargeNum to 0 before its first yield, so further presses are refused until the
				// bar refills.
				if(chargeNum == targetChargeNum && !playerScript.isMoving){
					StartCoroutine(Use());
					StartCoroutine(Charge());
				}
				break;

				//回数制限あり
				case "LimitAll":
				// Neither mode reloads here, so the stock drains with each use until Reset or
				// Charge refills it.
				case "LimitSpawn":
				if(!playerScript.isMoving) StartCoroutine(Use());
				break;

				//回数制限あり（最後に使用したSkillがリリース）
				case "LimitOne":
				// Reloading before each use puts currentNum back to 0 and reloads every element,
				// so only the element just used stays out.
				if(!playerScript.isMoving){
					Reload();
					StartCoroutine(Use());
				}
				break;

				//止まっている時に使用可能
				case "Still":
				// This mode also refuses use while blocking or attacking.
				if(!playerScript.isMoving && !playerScript.isBlocking && !playerScript.isAttack){
					Reload();
					StartCoroutine(Use());
				}
				break;
			}
		}
	}

	//発射--------------------------------------------------------
	public IEnumerator Use(){
		//////一つのSkillをSkillMeterの位置に移動して、IndexNumをインクリメント、Skillを値を調整
		//変数------------------------------
		int index = Mathf.Clamp(currentNum, 0, total-1);

		// The index is clamped, e.g. total 3 with currentNum 3 gives 2; Use continues only while
		// that element is still a child of this object, so once the last one is released further
		// presses do nothing. The wait below is the clip length times column 14, parsed with the
		// invariant culture, e.g. 1.2 s × 0.5 = 0.6 s.
		if(skillElementScripts[index].gameObject.transform.parent == transform){
			//Animation----------------------------------------
			playerScript.playerMeshScript.charAnimation.Play(skills[13]);

			//Animationが終わるまで待機-------------------------
			yield return new WaitForSeconds(playerScript.playerMeshScript.charAnimation[skills[13]].length * float.Parse(skills[14], CultureInfo.InvariantCulture));
			// A second press during the wait finds the element already released by the first.
			if(skillElementScripts[index].gameObject.transform.parent != transform) yield break;

			//位置と角度を調整-------------------------------
			skillElementScripts[index].gameObject.SetActive(true);
			skillElementScripts[index].gameObject.transform.position = this.transform.position + offset;
			skillElementScripts[index].gameObject.transform.rotation = Quaternion.identity;
			// The parent is cleared after positioning, so the element stays where it was placed in
			// the world while the player moves on.
			skillElementScripts[index].gameObject.transform.parent = null;

			//数値調整-----------------------------------
			currentNum++;

			//Tutorials-------------------------------------
			if(playerScript.playerCameraScript)playerScript.playerCameraScript.isUsedTutorials[(int)imgTutorialIndex.Skill] = true;
			
			//終わったら次を生成できないように
			if(currentNum >= total && playerScript.playerCameraScript){
				// With the stock used up, the skill prompt and its control colour are turned off
				// until Reload shows them again.
				playerScript.playerCameraScript.imgTutorials[(int)imgTutorialIndex.Skill].gameObject.SetActive(false);
				RazerX.ActiveControlColor(playerScript.playerCameraScript.screenNum, 5, false);
				playerScript.playerCameraScript.animTutorials[(int)imgTutorialIndex.Skill].Rewind();
				playerScript.playerCameraScript.animTutorials[(int)imgTutorialIndex.Skill].Stop();
			} 

			//Skillのカウントを更新
			UpdateCount(currentNum, total);  

			//制限をかける---------------------
			currentNum = Mathf.Clamp(currentNum, 0, total);
		}
	}

	//Skillの量を更新----------------------------------------
	public void UpdateCount(int inNum, int inTotal){
		// Shows how many remain, e.g. total 3 after one use shows 2; single-element skills have no
		// counter.
		if(total > 1) skillCount.UpdateCount(total-inNum);
	}

	//リセット----------------------------------------
	public void Reset(){
	  if(total >= 0){
			switch(skills[10]){
				case "ChargeSpawn":
				// Starts the first charge only; later resets leave a running or finished charge
				// alone.
				if(chargeNum < 0) StartCoroutine(Charge());
				break;

				case "LimitSpawn":
				// This mode refills the whole stock on every reset.
				Reload();
				break;

				case "LimitAll":
				// A negative currentNum means the stock was never loaded, so the first reset loads
				// it; later resets leave the stock as it was used.
				if(currentNum < 0) Reload();
				break;
			}
		}

	}

	//回数制限があれば、チャージする処理-------------------------
	public IEnumerator Charge(){
		//Skillのtutorialを初期化
		if(playerScript.playerCameraScript) {
			playerScript.playerCameraScript.imgTutorials[(int)imgTutorialIndex.Skill].gameObject.SetActive(false);
			RazerX.ActiveControlColor(playerScript.playerCameraScript.screenNum, 5, false);
		}
		// Cleared before the first yield so Skill sees an empty bar immediately.
		chargeNum = 0;
		while(chargeNum < targetChargeNum){
			// Column 11 is the fill rate per second, e.g. 0.5 fills the bar from 0 to 1 in 2
			// seconds.
			chargeNum = Mathf.MoveTowards(chargeNum, targetChargeNum, Time.deltaTime * float.Parse(skills[11], CultureInfo.InvariantCulture));
			skillBar.UpdateBar(chargeNum);
			yield return null;
		}

		//Skillをリセット
		Reload();
	}

	//Skillのリセット--------------------------
	public void Reload(){ 
		// Restores the full stock and updates the counter to total.
		currentNum = 0;
		UpdateCount(currentNum, total);

		//Skillたちを削除
		foreach(SkillElement singleSkillScript in skillElementScripts) singleSkillScript.Reload();
		
		//Skillのtutorialを起動
		if(playerScript.playerCameraScript && playerScript.isHuman){
			// The prompt is shown only for human players that have a camera.
			playerScript.playerCameraScript.imgTutorials[(int)imgTutorialIndex.Skill].gameObject.SetActive(true);
			RazerX.ActiveControlColor(playerScript.playerCameraScript.screenNum, 5, true);

			// The alert animation plays until the skill has been used once, which Use records in
			// isUsedTutorials.
			if(!playerScript.playerCameraScript.isUsedTutorials[(int)imgTutorialIndex.Skill]) playerScript.playerCameraScript.animTutorials[(int)imgTutorialIndex.Skill].Play("ButtonAlert");
			else{
				playerScript.playerCameraScript.animTutorials[(int)imgTutorialIndex.Skill].Rewind();
				playerScript.playerCameraScript.animTutorials[(int)imgTutorialIndex.Skill].Stop();
			}
		} 
	}

	public void Main () {
	
	}
		
}
