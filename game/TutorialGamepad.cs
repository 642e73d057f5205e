/*
 * Feeds an on-screen gamepad into the tutorial player each frame. The stick's anchored position
 * becomes the joystick direction, and each button counts as held while its object is active.
 */
using UnityEngine;

[System.Serializable]
public class TutorialGamepad : MonoBehaviour {

	public TutorialManager tutorialManager;
	
	public RectTransform analogStick;
	public GameObject topButton;
	public GameObject bottomButton;
	public GameObject leftButton;
	public GameObject rightButton;

	public virtual void  Update (){
		if(tutorialManager.playerScript && tutorialManager.playerScript.playerMeshScript.charAnimation){
			if(tutorialManager.playerScript.isAlive){
				tutorialManager.playerScript.playerCtrlScript.joystickDir = analogStick.anchoredPosition * 0.022f;
				// On the goal, the buttons shoot or dismount instead of the usual block, attack,
				// action and skill.
				if(tutorialManager.playerScript.isOnGoal){
					if(bottomButton.activeSelf)
						tutorialManager.playerScript.playerCtrlScript.Shoot();
					if(topButton.activeSelf)
						tutorialManager.playerScript.playerCtrlScript.Dismount();
				}else{
					tutorialManager.playerScript.Block(leftButton.activeSelf);
					tutorialManager.playerScript.Attack(bottomButton.activeSelf);
					tutorialManager.playerScript.Action(topButton.activeSelf);
					tutorialManager.playerScript.Skill(rightButton.activeSelf);
				}
			}else{
				// A player who is not alive only passes Top to recovery.
				tutorialManager.playerScript.RecoverAction(topButton.activeSelf);
			}    
		}
	}
	
	  public virtual void Main (){
	}
}
