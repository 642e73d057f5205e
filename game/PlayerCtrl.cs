/*
 * Reads one gamepad each frame and turns it into player actions. On the goal the stick aims a
 * target rig and the buttons shoot or dismount; on foot it moves, blocks, attacks, acts and uses a
 * skill; while not alive it offers a recover action. All input is gated on the player existing,
 * being active, and isCtrlEnabled. isOverride stops gamepad reads for the stick and buttons.
 * joystickDir then keeps its last assigned value, which Aim or Move still use.
 */
using UnityEngine;

[System.Serializable]
public class PlayerCtrl : MonoBehaviour
{
	public GameManager gameManagerScript;
	public Camera playerCameraComponent;
	public Player playerScript;
	public bool isOverride;
	/// <summary>
	/// Stored as a float and cast to int for every GamepadX call; -1 until assigned.
	/// </summary>
	public float joystickID = -1;
	public Vector2 joystickDir;
	public bool isShootEnabled;
	public bool isCtrlEnabled;

	public virtual void Start()
	{
		// lets load controllers
		GamepadX.LoadJoysticks();
	}

	public virtual void Update()
	{
		// check if player is there
		if(playerScript)
		{
			// check if object is enabled
			if(playerScript.gameObject.activeSelf)
			{
				// check is input control is allowed globally
				if(isCtrlEnabled)
				{
					// check if player is alive
					if(playerScript.isAlive)
					{
						// check if measured in override mode
						if(!isOverride)
							joystickDir = GamepadX.GetDirection((int)joystickID);
						// check if player is on the goal
						if(playerScript.isOnGoal)
						{
							Aim(joystickDir);
							if(!isOverride)
							{
								// Bottom or R1 shoots, and Top dismounts except in PracticeShoot,
								// where the player keeps the goal.
								if(GamepadX.GetButtonDown((int)joystickID, buttonIndex.Bottom) || GamepadX.GetButtonDown((int)joystickID, buttonIndex.R1))
									Shoot();
								if(GamepadX.GetButtonDown((int)joystickID, buttonIndex.Top) && gameManagerScript.globalGameType != gameType.PracticeShoot)
									Dismount();
							}
						}
						// check if player is on foot
						else
						{
							playerScript.playerDirScript.Move(joystickDir);
							if(!isOverride)
							{
								// Block, Attack and Action get the held state every frame, so they
								// see both press and release; Skill gets only the frame on which
								// Right is released.
								playerScript.Block(GamepadX.GetButton((int)joystickID, buttonIndex.Left));
								playerScript.Attack(GamepadX.GetButton((int)joystickID, buttonIndex.Bottom));
								playerScript.Action(GamepadX.GetButton((int)joystickID, buttonIndex.Top));
								playerScript.Skill(GamepadX.GetButtonUp((int)joystickID, buttonIndex.Right));
							}
						}
					}
					else if(!isOverride)
						playerScript.RecoverAction(GamepadX.GetButtonDown((int)joystickID, buttonIndex.Top));

					// update weapon attack ctrl regardless of goal or state of player, so they can be still use over the goal
					if(playerScript.playerWeapon.weapon)
						playerScript.playerWeapon.Attack(GamepadX.GetSecondaryDirection((int)joystickID));
				}
			}
		}
	}

	public virtual void Aim(Vector2 inDir)
	{
		// Inputs with magnitude up to 0.05 are ignored, so a resting stick neither turns nor pans
		// the target.
		if(!(Mathf.Abs(inDir.magnitude) <= 0.05f))
		{
			gameManagerScript.shootCtrlScript.targetCtrls[(int)targetCtrlsIndex.Rotate].SetActive(true);
			// Stick x turns the rotate rig at up to 250 degrees per second, reversed. Stick y
			// moves the pan rig up to 25 units per second, and its height is then clamped to the
			// camera orbit's lower and upper limits.
			gameManagerScript.shootCtrlScript.targetCtrls[(int)targetCtrlsIndex.Rotate].transform.Rotate(Vector3.up*-inDir.x*250*Time.deltaTime);
			gameManagerScript.shootCtrlScript.targetCtrls[(int)targetCtrlsIndex.Pan].transform.Translate(Vector3.up*inDir.y*25*Time.deltaTime);
			Vector3 targetPosition = gameManagerScript.shootCtrlScript.targetCtrls[(int)targetCtrlsIndex.Pan].transform.position;
			targetPosition.y = Mathf.Clamp(targetPosition.y, playerScript.playerCameraScript.cameraOrbit.lowerLimit, playerScript.playerCameraScript.cameraOrbit.upperLimit);
			gameManagerScript.shootCtrlScript.targetCtrls[(int)targetCtrlsIndex.Pan].transform.position = targetPosition;
			// The point object goes on this camera's layer so it is drawn for this player.
			gameManagerScript.shootCtrlScript.targetCtrls[(int)targetCtrlsIndex.Point].layer = playerCameraComponent.gameObject.layer;
		}
		// Runs even inside the dead zone, so the look object faces the camera every frame.
		gameManagerScript.shootCtrlScript.targetCtrls[(int)targetCtrlsIndex.Look].transform.LookAt(playerCameraComponent.transform);
	}

	public virtual void Shoot()
	{
		// The ray goes from the camera through the pan target's screen position, so it passes
		// through that target.
		Ray ray = playerCameraComponent.ScreenPointToRay(playerCameraComponent.WorldToScreenPoint(gameManagerScript.shootCtrlScript.targetCtrls[(int)targetCtrlsIndex.Pan].transform.position));
		if(isShootEnabled && isCtrlEnabled)
		{
			RaycastHit hit;
			// Only colliders on the Shoot layer within 25 units count; with no hit or no shots
			// left, nothing fires and no records change.
			if(Physics.Raycast(ray, out hit, 25, 1 << LayerMask.NameToLayer("Shoot")))
			{
				if(gameManagerScript.shootCtrlScript.shotsAvailable > 0)
				{
					gameManagerScript.shootCtrlScript.Shoot(hit.point);
					if(playerScript.playerCameraScript)
						playerScript.playerCameraScript.isUsedTutorials[(int)imgTutorialIndex.Shoot] = true;
					// char stat update
					playerScript.charRecs[(int)recIndex.ShootDetects] += 1;
					// Hits whose object sits at y -4 or higher also count as high hits.
					if(hit.transform.position.y >= -4)
						playerScript.charRecs[(int)recIndex.HighHits] += 1;
				}
			}
		}
	}

	public virtual void Dismount()
	{
		// Distances are truncated to whole units and compared with a strict less-than, so 3.2 and
		// 3.9 tie and the earlier platform wins. Platforms 100 or more units away never replace
		// the first entry, which is also the fallback.
		int mostNear = 100;
		Transform mostClosest = gameManagerScript.topPlatforms[0];
		foreach(Transform inTransform in gameManagerScript.topPlatforms)
		{
			int inTransformDistance = (int)Vector3.Distance(inTransform.position, playerCameraComponent.transform.position);
			if(inTransformDistance < mostNear)
			{
				mostNear = inTransformDistance;
				mostClosest = inTransform;
			}
		}
		playerScript.SetMoveTarget(mostClosest);
		playerScript.LeaveGoalPlatform();
		gameManagerScript.shootCtrlScript.goatOnTop = null;
		
		// tutorial update
		TutorialManager.Counter("Dismount", 5);
		if(playerScript.playerCameraScript)
			playerScript.playerCameraScript.isUsedTutorials[(int)imgTutorialIndex.Dismount] = true;
		playerScript.charRecs[(int)recIndex.Dismount] += 1;
	}
}
