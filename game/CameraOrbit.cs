/*
 * Moves a camera rig each fixed step in one of three modes chosen from the player's state. Idle
 * spins slowly and rises to the top limit, Follow turns toward a target and tracks its height, and
 * Control lets mouse drag and scroll turn the rig and set its height. LoadPlayer supplies the
 * player, and until it is called the rig idles. After the mode step, a look target is placed at a
 * height derived from the rig height and joystick input, and the child camera looks at it and
 * optionally zooms.
 */
using UnityEngine;
using XInputDotNetPure;

[System.Serializable]
public class CameraOrbit : MonoBehaviour
{
    private GameManager gameManagerScript;
    public float screenNum;
    public bool isDirCtrl;
    public Camera playerCameraComponent;
    public Transform followTarget; //focus on player
    public float panningSpeed = 1.5f;
    float rotateSensitivity = 7;
    private float mousePanSpeed = 2;
    public float orbitSpeed = 3f;
    public float zoomSpeed = 1.5f;
    public float zoomDist = -13f;
    public bool zoomEnabled = false;
    public float targetSpeed = 1.5f;
    public Vector3 targetVector = Vector3.zero;
    public bool targetEnabled;
    public bool touchBreak = false;
    public Transform cameraTarget;
    public int cameraMode;

    private Player playerScript;
    private bool drag = false;
    private Vector3 pressPos;
    private Vector3 deltaPos;
    private Vector2 mouseScroll;
    private float inertiaY;
    private float scrollDistanceY;
    private float rotationRate = 1f;
    private float speed;
    private float distance;
    private Quaternion lookRotation;
    private Touch oneTouch;
    private Vector3 trackHeight;
    private float lookTargetHeight;
    private float smoothTime = 1f; //used to smooth the look target height
    private float yVelocity; //^^
    private float rotateSpeed = 75;
    private float scrollSpeed = 0.5f;
    public float upperLimit = 4f; //-y-limits
    public float lowerLimit = -38.1f; //^^

    public void Awake()
    {
        gameManagerScript = (GameManager)FindObjectOfType(typeof(GameManager));
    }
	
	
    public void Start()
    {
        // fixedDeltaTime is global, so this sets 100 physics steps per second for the whole game.
        // Inside FixedUpdate, Time.deltaTime reads this value.
        Time.fixedDeltaTime = 0.01f;
        transform.position = new Vector3(0, upperLimit, 0);
    }
    
	
    public virtual void LoadPlayer(GameObject other)
    {
        followTarget = other.transform;
        playerScript = (Player)followTarget.GetComponent(typeof(Player));
    }
    
	/// <summary>
	/// Updates per frame
	/// </summary>
	public void FixedUpdate()
	{
		//check if not player is active or finished
		if ((followTarget == null) || (gameManagerScript.isGameOver) || (playerScript == null)) cameraMode = (int)cameraModeIndex.Idle;
		else if (!playerScript.isOnGoal) //always has player
		{
			cameraMode = (int)cameraModeIndex.Follow;
			followTarget = playerScript.transform;
		}
		else if (isDirCtrl) //player is finished, directional controlled
		{
			cameraMode = (int)cameraModeIndex.Follow;
            followTarget = playerScript.gameManagerScript.shootCtrlScript.targetCtrls[(int)targetCtrlsIndex.Pan].transform;
        }
		else //finished, between controlled
		{
			// A finished NPC or overridden player that has its own camera script leaves this rig
			// idling; any other finished player gets free look.
			if ((playerScript.isNpc || playerScript.isOverride) && playerScript.playerCameraScript) cameraMode = (int)cameraModeIndex.Idle;
				else cameraMode = (int)cameraModeIndex.Control;
        }

        switch (cameraMode)
        {
			case (int)cameraModeIndex.Idle: //no player, or multiplayer player
                // At 0.2 degrees per step and 100 steps per second, the rig turns about 20 degrees
                // per second.
                transform.Rotate(0f, -0.2f, 0f, Space.World);
                transform.position = Vector3.Lerp(transform.position, new Vector3(0, upperLimit, 0), Time.deltaTime * 0.5f);
                break;
            
			case (int)cameraModeIndex.Follow: //always has a player
                //assuming we want to view our player...
                //position behind player
                lookRotation = Quaternion.LookRotation(-followTarget.position-transform.position);
                // Keeping only the y and w components limits the turn to the vertical axis.
                lookRotation.x = 0;
                lookRotation.z = 0;
                transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * orbitSpeed);
                // The height is stored negated so that Control mode starts its scroll from where
                // Follow left the rig.
                scrollDistanceY = -followTarget.position.y;
                // For example, a target at y -20 pulls the rig toward y -21.
                trackHeight = new Vector3(0, followTarget.position.y * 1.05f, 0);
                transform.position = Vector3.Lerp(transform.position, trackHeight, Time.deltaTime * panningSpeed * 2f);
                break;

			case (int)cameraModeIndex.Control: //player finished, free look
                //check for touch-looking around
                if (Input.GetMouseButton(0))
                {
                    // pressPos is refreshed every step below, so deltaPos is the mouse movement
                    // since the previous step, not since the press.
                    deltaPos = Input.mousePosition - pressPos;
                    drag = false;
                    drag = true;
					float dragTurn = deltaPos.x * ToolsX.RelativeScale(playerCameraComponent.transform.localPosition.z, playerCameraComponent) * -rotateSensitivity * (1 / playerCameraComponent.rect.width);
                    if (dragTurn != 0) inertiaY = dragTurn;
					transform.Rotate(0, dragTurn, 0, Space.World);
					// The clamp keeps scrollDistanceY within [-upperLimit, -lowerLimit], which is
					// [-4, 38.1] with the defaults, so the rig height -scrollDistanceY stays
					// between -38.1 and 4.
					scrollDistanceY = Mathf.Clamp(scrollDistanceY+deltaPos.y*-ToolsX.RelativeScale(playerCameraComponent.transform.localPosition.z, playerCameraComponent)*(1/playerCameraComponent.rect.width), -upperLimit, -lowerLimit);
                }
                pressPos = Input.mousePosition;

                mouseScroll.x = Input.mouseScrollDelta.x;
                mouseScroll.y = Input.mouseScrollDelta.y;
                if ((mouseScroll.x != 0)||(mouseScroll.y != 0))
                {
                    drag = true;
					float scrollTurn = mouseScroll.x * rotationRate/2;
					inertiaY = scrollTurn;
					transform.Rotate(0f, scrollTurn, 0f, Space.World);
					// With deltaTime at 0.01, one scroll notch (y = 1) changes scrollDistanceY by
					// -0.32, which raises the rig's target height by 0.32.
					scrollDistanceY = Mathf.Clamp(scrollDistanceY+-mouseScroll.y*8f*Time.deltaTime*4f, -upperLimit, -lowerLimit);
                }

                // Inertia decays each step and is roughly halved after 18 steps, since 1.04^18 is
                // about 2.03.
                inertiaY /= 1.04f;
                if (drag)
                {
                    // Once dragging has begun this runs every step, so the last turn keeps
                    // spinning down and the height keeps easing toward trackHeight.
                    transform.Rotate(0, inertiaY, 0f, Space.World);
                    trackHeight = new Vector3(0, -scrollDistanceY, 0);
                    transform.position = Vector3.Lerp(transform.position, trackHeight, Time.deltaTime*panningSpeed*mousePanSpeed);
                }
                break;
        }

        // Applies only to a player on a joystick (joystickID >= 0). The vertical stick, scaled by
        // 3 and clamped to [-1, 1], eases lookTargetHeight over about smoothTime seconds, and game
        // over resets it to 0.
        if ((playerScript)&&(playerScript.playerCtrlScript)&&(playerScript.playerCtrlScript.joystickID >= 0))
        {
            if (!gameManagerScript.isGameOver) lookTargetHeight = Mathf.SmoothDamp(lookTargetHeight, Mathf.Clamp((playerScript.playerCtrlScript.joystickDir.y * 3f), -1f, 1f), ref yVelocity, smoothTime);
			else lookTargetHeight = 0;
        }

        //the targeted position
        float yValue = (transform.position.y / 1.25f) + lookTargetHeight + 0.5f;
        // For example, a rig at y 4 with no stick input gives 4/1.25 + 0 + 0.5 = 3.7.
        cameraTarget.position = new Vector3(cameraTarget.position.x, yValue, cameraTarget.position.z);

        //what is camera looking at
        if (playerCameraComponent)
        {
          playerCameraComponent.transform.LookAt(cameraTarget);
          if (zoomEnabled) playerCameraComponent.transform.localPosition = Vector3.Lerp(playerCameraComponent.transform.localPosition, new Vector3(0, 0, zoomDist), Time.deltaTime * zoomSpeed);
        }
        // This local lerp runs after the height set above, so it pulls the target toward
        // targetVector on all three axes.
        if (targetEnabled) cameraTarget.localPosition = Vector3.Lerp(cameraTarget.localPosition, targetVector, Time.deltaTime * targetSpeed);
    }
}
