/*
 * Provides per-player chat over Photon. Load sends a buffered RPC so that every client, including
 * ones that join later, attaches this UI under the chosen player's camera canvas once GameManager
 * has loaded. On the owning client, C starts typing into sendText and X hides both texts on all
 * clients. Enter or Return sends the line to all clients through ReceiveText, which shows it below
 * the previous message. Player control is off while typing, and isTyping stops a second typing
 * coroutine from starting.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


public class OnlinePlayerMessage : MonoBehaviour
{
	private GameManager gameManager;
	
	public PhotonView photonView;
	public PlayerCamera playerCamera;

	public Text sendText;
	public Text receiveText;

	private string previousText;

	private bool isTyping;
	private bool isLoaded;


	public virtual void Load(int inNum)
	{
		// AllBuffered makes Photon replay the call for players who join later.
		photonView.RPC("SyncMessageLoad", PhotonTargets.AllBuffered, inNum);
	}
	
	
	[PunRPC]
	public virtual IEnumerator SyncMessageLoad(int inNum)
	{
		gameManager = (GameManager)FindObjectOfType(typeof(GameManager));
		
		// Waits frame by frame for GameManager to finish loading, since playerCameraScripts is
		// read right after.
		while(!gameManager.isLoaded)
			yield return null;

		playerCamera = gameManager.playerCameraScripts[inNum];
		transform.SetParent(playerCamera.guiCanvas.transform);

		RectTransform rectTrans = (RectTransform)GetComponent(typeof(RectTransform));
		// After reparenting, z and both offsets are zeroed so the panel sits flush and fills the
		// canvas.
		Vector3 localPos = rectTrans.localPosition;
		localPos.z = 0;
		rectTrans.localPosition = localPos;
		rectTrans.offsetMax = Vector2.zero;
		rectTrans.offsetMin = Vector2.zero;
		
		transform.localRotation = Quaternion.identity;
		transform.localScale = new Vector3(1, 1, 1);

		isLoaded = true;
	}


	public virtual void Update()
	{
		if(isLoaded == true  &&  photonView.isMine == true)
		{
			if(Input.GetKeyUp("c"))
				if(isTyping == false)
				{
					StartCoroutine(StartTyping());

					sendText.gameObject.SetActive(true);
				}
				
			if(Input.GetKeyUp("x"))
				if(isTyping == false)
					photonView.RPC("HideText", PhotonTargets.All);
		}
	}


	[PunRPC]
	public virtual void HideText()
	{
		sendText.gameObject.SetActive(false);
		receiveText.gameObject.SetActive(false);
	}


	public virtual IEnumerator StartTyping()
	{
		if(playerCamera.playerScript  &&  playerCamera.playerScript.playerCtrlScript)
		{
			playerCamera.playerScript.playerCtrlScript.isCtrlEnabled = false;
			
			bool isFinished = false;
			isTyping = true;
			
			while(!isFinished)
			{
				if(Input.anyKeyDown)
					foreach(char c in Input.inputString)
						if(c == "\b"[0])
						{
							if(sendText.text.Length != 0)
								sendText.text = sendText.text.Substring(0, sendText.text.Length - 1);
						}
						else
						{
							if(c == "\n"[0] || c == "\r"[0])
							{
								isFinished = true;
								AudioPlayer.PlaySound((int)soundIndex.ChatSend);
								break;
							}

							// The check runs before appending, so the text can reach 141
							// characters.
							if(sendText.text.Length <= 140)
								sendText.text += c;
						}
				
				yield return null;
			}
		
			// These two exact entries toggle the player's isNpc flag, and the text is still sent.
			if(sendText.text == "AutoBot")
				playerCamera.playerScript.isNpc = true;
			if(sendText.text == "StopBot")
				playerCamera.playerScript.isNpc = false;
			
			photonView.RPC("ReceiveText", PhotonTargets.All, sendText.text);
			
			sendText.text = string.Empty;
			
			playerCamera.playerScript.playerCtrlScript.isCtrlEnabled = true;
			isTyping = false;
		}
	}


	[PunRPC]
	public virtual void ReceiveText(string inText)
	{
		if(!photonView.isMine)
			AudioPlayer.PlaySound((int)soundIndex.ChatRecieve);
		
		receiveText.gameObject.SetActive(true);
		// Shows the previous message and then the new one, so on the first message the top line is
		// empty.
		receiveText.text = previousText + "\n" + inText;
		previousText = inText;
	}
}
