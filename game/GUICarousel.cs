/*
 * Arranges button slots in a ring around center and turns this object so that one slot faces
 * forward. Selection comes from mouse drags on this object's collider, taps on slot buttons, arrow
 * buttons, a gamepad or a random spin. Awake builds the ring before LoadComponents reads the
 * buttons and derives snapAngle from total; Start then routes every button's messages back here.
 * Update, selectTarget, NextTarget and Spin share select, targetAngle and snapAngle, and each
 * selection change or confirmation is reported to guiMainControl as CarouselInput.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GUICarousel : MonoBehaviour
{
    /// <summary>
    /// Selected slot index; it also indexes guiButtons in UserInput and Spin.
    /// </summary>
    public int select;
    /// <summary>
    /// Last slot reported during a drag and last slot chosen by a tap, each -1 until set; tapping
    /// either of them confirms it.
    /// </summary>
    int dragSelect = -1;
    int pressSelect = -1;
    public int total = 12;
    public bool reverse;
    public bool isDouble = true;
    public GameObject guiMainControl;
    public bool isMoving;
    public bool isDragSelectReverse;
    /// <summary>
    /// Marks a confirmed choice, and blocks taps, gamepad input and spins until a drag reaches a
    /// new slot or OnEnable runs.
    /// </summary>
    public bool isPressed;
    bool isRandomSelect;

    public GUIButton[] guiButtons;
    public GUIAtlas[] guiAtlass;

    public TextMesh[] guiLabels;
    public GameObject[] guiLocks;
    GameObject[] btnParents;

    public Transform prefab;
    public Transform center;
    public int create;
    public bool isIncrementAtlas;
    public int onButtonAtlasOffset;

    bool mouseDownBegan;
    bool drag;
    Vector3 pressPos;
    Vector3 deltaPos;
    /// <summary>
    /// Last non-zero per-frame drag rotation, shrunk by 1.04 each frame and applied while drag is
    /// set.
    /// </summary>
    float inertiaY;
    float rotateY;
    float scrollDistanceY;
    float rotationRate = 2f;
    Touch oneTouch;
    /// <summary>
    /// Time of the last drag movement; snapping waits clickSpeed seconds after it.
    /// </summary>
    float stopTime;
    float smooth = .1f;
    float yVelocity;
    public float targetAngle;
    float snapAngle;
    float clickSpeed = 0.2f;
    RaycastHit hit;
    GameObject hitObject;

    float inputTime;
    public float joystickSpeed = 0.1f;
    public bool hasCtrl;
    public int playerHasCtrl = -1;

    float rotateSensitivity = 7;
    public Camera cameraComponent;

    // Use this for initialization
    public virtual void Awake ()
    {
        Create(create);
        LoadComponents();
    }

    public virtual void LoadComponents()
    {
        // Degrees per slot, 30 for 12 slots; Awake calls Create first because it can change total.
        snapAngle = 360f / total * 1f;
        // Inactive children are included, and hierarchy order sets each button's slot number.
        guiButtons = center.gameObject.GetComponentsInChildren<GUIButton>(true);
        guiLabels = center.gameObject.GetComponentsInChildren<TextMesh>(true);
        guiLocks = ToolsX.FindNamesInRecursiveChildren(center.gameObject, "Lock", true);
        guiAtlass = new GUIAtlas[guiButtons.Length];
    }

    public virtual void LoadAtlas()
    {
        if (guiButtons.Length > 0)
        {
            for (int j=0; j<guiButtons.Length; j++)
            {
                if (guiButtons[j].guiAtlas)
                {
                    guiAtlass[j] = guiButtons[j].guiAtlas;
                    if (isIncrementAtlas)
                    {
                        // Button j shows frame j, and frame j+onButtonAtlasOffset when on: with
                        // offset 12, button 3 uses frames 3 and 15.
                        guiAtlass[j].LoadAtlas(j);
                        guiButtons[j].normalIndex = j;
                        guiButtons[j].onNormalIndex = j + onButtonAtlasOffset;
                    }
                    else
                        guiButtons[j].OnTouchLoad(false);
                }
                // Sends each button's ButtonInput message to this carousel.
                guiButtons[j].guiMainControl = gameObject;
            }
        }
    }

    public virtual void Start()
    {
        LoadAtlas();
    }

    public virtual void OnEnable()
    {
        isPressed = false;
        isRandomSelect = false;
    }

    public virtual void OnDisable()
    {
        StopRandomSelect();
    }

    public virtual void Create(float inNum)
    {
        // Builds only when inNum is positive and the serialized guiButtons holds at most one
        // entry. With 12 slots, each parent turns 30 degrees further than the last and is named
        // like "3 Parent", and its first child is named by the index.
        if (inNum > 0 && guiButtons.Length <= 1)
        {
            total = (int)inNum;
            btnParents = new GameObject[(int)inNum];
            float degreeChange = 360 / inNum;
            for (int i = 0; i < inNum; i++)
            {
                btnParents[i] = (GameObject)Instantiate(prefab.gameObject, prefab.position, prefab.rotation);
                btnParents[i].transform.parent = center;
                btnParents[i].transform.localEulerAngles = new Vector3(
                    btnParents[i].transform.localEulerAngles.x,
                    btnParents[i].transform.localEulerAngles.y + i * degreeChange,
                    btnParents[i].transform.localEulerAngles.z);
                btnParents[i].name = i + " Parent";
                btnParents[i].transform.GetChild(0).gameObject.name = i.ToString();
                btnParents[i].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Appends one slot and re-spaces every slot at i*360/total+180 degrees, so going from 4 to 5
    /// slots gives 180, 252, 324, 396 and 468. Then it reloads components and atlases, labels the
    /// last TextMesh found, and returns the new slot's index.
    /// </summary>
    public virtual int Add(string inString)
    {
        int start = 0;
        int prevTotal = total;
        total += 1;
        float degreeChange = 360f / total;

        snapAngle = 360f / total * 1f;
        for (int i=0; i<total; i++)
        {
            if (i >= prevTotal)
            {
                start = i;
                GameObject newBtn = (GameObject)Instantiate(prefab.gameObject, prefab.position, prefab.rotation);
                btnParents = ToolsX.AddToObjArray(btnParents, newBtn);
                btnParents[i].transform.parent = center;
                btnParents[i].name = i + " Parent";
                btnParents[i].transform.GetChild(0).gameObject.name = i.ToString();
                btnParents[i].gameObject.SetActive(true);
            }
            btnParents[i].transform.localEulerAngles = new Vector3(
                    btnParents[i].transform.localEulerAngles.x,
                    i * degreeChange + 180,
                    btnParents[i].transform.localEulerAngles.z);
        }
        LoadComponents();
        LoadAtlas();
        guiLabels[guiLabels.Length-1].text = inString;
        return start;
    }

    public virtual IEnumerator RemoveAll()
    {
        total = 0;
        guiButtons = new GUIButton[0];
        guiLabels = new TextMesh[0];
        guiLocks = new GameObject[0];
        guiAtlass = new GUIAtlas[0];
        btnParents = new GameObject[0];
        // The arrays are cleared first, and the coroutine then waits frame by frame until center
        // has no children, so a caller that yields on it can rebuild afterwards.
        if (center.childCount > 0)
        {
            ToolsX.DestroyAllChildren(center.gameObject);
            while(center.childCount > 0)
                yield return null;
        }
    }

    public virtual void selectTarget(int other)
    {
        // Maps a slot to a y angle: with 12 slots, slot 2 gives (|360-60|+180)%360 = 120, or 60
        // when reverse is set. Clearing drag hands the motion over to the damping in Update.
        if (reverse)
            targetAngle = Mathf.Abs(other * 1f * snapAngle) % 360;
        else
            targetAngle = (Mathf.Abs(360 - other * 1f * snapAngle) + 180) % 360;
            
        select = other;
        drag = false;
    }

    public virtual void NextTarget(int other)
    {
        // Mathf.Repeat wraps both ways: with 12 slots, 11+1 gives 0 and 0-1 gives 11.
        select = (int)Mathf.Repeat(select + other, total);
        if (reverse)
            targetAngle = Mathf.Abs(select * 1f * snapAngle) % 360;
        else
            targetAngle = (Mathf.Abs(360 - select * 1f * snapAngle) + 180) % 360;

        guiMainControl.SendMessage("CarouselInput", this, SendMessageOptions.DontRequireReceiver);
    }

    // Update is called once per frame
    public virtual void Update ()
    {
        UserInput();
        if (!isRandomSelect)
        {
            // Drag handling runs only while the pointer ray hits this object's own collider.
            if (GuiInput())
            {
                if (Input.GetMouseButton(0))
                {
                    if (!mouseDownBegan)
                    {
                        mouseDownBegan = true;
                        pressPos = Input.mousePosition;
                        drag = false;
                    }
                    // pressPos is reset to the pointer after each frame, so this is the movement
                    // since the last frame.
                    deltaPos = Input.mousePosition - pressPos;
                    if (deltaPos != Vector3.zero)
                    {
                        drag = true;
                        // Dividing by the camera viewport width makes a half-width viewport turn
                        // twice as far per pixel.
                        rotateY = deltaPos.x * -ToolsX.RelativeScale(transform, cameraComponent) * rotateSensitivity * (1 / cameraComponent.rect.width);
                        if (rotateY != 0)
                            inertiaY = rotateY;
                        transform.Rotate(0, rotateY, 0, Space.World);
                        stopTime = Time.time;
                    }
                }
                pressPos = Input.mousePosition;
            }
            if (drag)
            {
                // Nearest slot angle: at y 47 with 30-degree slots, round(1.57)=2 gives 60.
                targetAngle = Mathf.Round(transform.localEulerAngles.y / snapAngle) * snapAngle;

                if (isDouble)
                {
                    // isDouble picks the opposite slot. With 12 slots and target 60, |360-60|/30 =
                    // 10, plus 6 makes 16, which wraps to 4; without isDouble the slot is 10.
                    if (reverse)
                        select = (int)(Mathf.Repeat(Mathf.Abs(targetAngle) / snapAngle + total / 2, total));
                    else
                        select = (int)(Mathf.Repeat(Mathf.Abs(360 - targetAngle) / snapAngle + total / 2, total));
                }
                else
                {
                    if (reverse)
                        select = (int)(Mathf.Abs(targetAngle) / snapAngle % total);
                    else
                        select = (int)(Mathf.Abs(360 - targetAngle) / snapAngle % total);
                }

                if (isDragSelectReverse)
                    select = (int)Mathf.Repeat(select + total / 2, total);

                // Reports only when the slot under the drag changes, and that change withdraws any
                // confirmation.
                if (select != dragSelect)
                {
                    dragSelect = select;
                    isPressed = false;
                    guiMainControl.SendMessage("CarouselInput", this, SendMessageOptions.DontRequireReceiver);
                }

                // The carousel counts as moving while inertia is at least 0.1 or clickSpeed has
                // not passed since the last movement; once both lapse, a drag begun by a press
                // snaps once through selectTarget.
                if (Mathf.Abs(inertiaY) >= 0.1f || Time.time <= stopTime + clickSpeed)
                    isMoving = true;
                else
                {
                    if (mouseDownBegan)
                    {
                        mouseDownBegan = false;
                        selectTarget(select);
                    }
                    isMoving = false;
                }
            }
            else
            {
                if (Time.time > stopTime + clickSpeed)
                {
                    // SmoothDampAngle takes the short way across 0 and 360 degrees.
                    float newAngle = Mathf.SmoothDampAngle(transform.localEulerAngles.y, targetAngle, ref yVelocity, smooth);
                    transform.localEulerAngles = new Vector3(
                        transform.localEulerAngles.x,
                        newAngle,
                        transform.localEulerAngles.z);
                    isMoving = false;
                }
            }
            
            // Starting at 2 degrees per frame, inertia drops below 0.1 after 77 frames (2/1.04^77
            // is about 0.098).
            inertiaY = inertiaY / 1.04f;
            if (drag)
                transform.Rotate(0, inertiaY, 0, Space.World);
        }

    }

    public virtual void ButtonInput(GUIButton otherComponent)
    {
        // A tap selects its slot and turns the carousel there; tapping the slot already reached by
        // a drag or by the previous tap confirms it. Taps are ignored while dragging, while
        // spinning and after a confirmation.
        if (!drag && !isRandomSelect && !isPressed)
        {
            select = GUIButton.GetButtonIndex(guiButtons, otherComponent);
            isPressed = dragSelect == select || pressSelect == select;
            selectTarget(select);
            pressSelect = select;
            guiMainControl.SendMessage("CarouselInput", this, SendMessageOptions.DontRequireReceiver);
        }
        // Arrow buttons step by name, whatever the guard above decided.
        switch (otherComponent.gameObject.name)
        {
            case "Btn Left":
                NextTarget(1);
                break;
            case "Btn Right":
                NextTarget(-1);
                break;
        }
    }

    public virtual void UserInput()
    {
        if (hasCtrl && !isRandomSelect && !isPressed)
        {
            for (int i = 0; i < GamepadX.maxControllers; i++)
            {
                // A negative playerHasCtrl accepts every controller; otherwise only that
                // controller index is read.
                if (playerHasCtrl < 0 || playerHasCtrl > -1 && playerHasCtrl == i)
                {
                    float dir = GamepadX.GetDirection(i).x;
                    // The repeat delay shrinks with tilt: joystickSpeed 0.1 with dir 0.6 gives
                    // 0.1-0.1 = 0, so a step comes each frame. Only tilts past 0.5 either way
                    // step.
                    if (Time.time > inputTime + (joystickSpeed - Mathf.Abs(dir / 6)))
                    {
                        if (dir > 0.5f)
                        {
                            NextTarget(1);
                            inputTime = Time.time;
                        }
                        else if (dir < -0.5f)
                        {
                            NextTarget(-1);
                            inputTime = Time.time;
                        }
                    }
                    // The bottom face button confirms the current slot and the left one starts a
                    // spin, both only when that slot's button is enabled.
                    if (guiButtons[select].btnEnabled && GamepadX.GetButtonUp(i, buttonIndex.Bottom))
                    {
                        isPressed = true;
                        guiMainControl.SendMessage("CarouselInput", this, SendMessageOptions.DontRequireReceiver);
                    }
                    if (guiButtons[select].btnEnabled && GamepadX.GetButtonUp(i, buttonIndex.Left))
                        RandomSelect();
                }
            }
        }
    }

    public virtual bool GuiInput()
    {
        bool returnBool = false;
        Ray ray = cameraComponent.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));

        // Casts 50 units against the UI, 3DButton and Player0 to Player3 layers; a hit on this
        // GameObject anywhere in the results counts.
        RaycastHit[] hits = Physics.RaycastAll(ray, 50, 1 << LayerMask.NameToLayer("UI") | 1 << LayerMask.NameToLayer("3DButton") 
            | 1 << LayerMask.NameToLayer("Player0") | 1 << LayerMask.NameToLayer("Player1") | 1 << LayerMask.NameToLayer("Player2")
            | 1 << LayerMask.NameToLayer("Player3"));
        for (int i = 0; i < hits.Length; i++)
        {
            hitObject = hits[i].transform.gameObject;
            if (hitObject == gameObject)
                returnBool = true;
        }
        return returnBool;
    }

    public virtual void RandomSelect()
    {
        if (!isRandomSelect && !isPressed)
        {
            isRandomSelect = true;
            // Started by name so that StopRandomSelect can stop it by the same name.
            StartCoroutine("Spin");
        }
    }

    public virtual void StopRandomSelect()
    {
        isRandomSelect = false;
        StopCoroutine("Spin");
    }

    public virtual IEnumerator Spin()
    {
        while (true)
        {
            // Draws from 0 to total-1, one try per frame, until the drawn slot's button is
            // enabled.
            select = Random.Range(0, total);
            yield return null;
            if (guiButtons[select].btnEnabled) break;
        }

        if (reverse)
            targetAngle = Mathf.Abs(select * snapAngle) % 360;
        else
            targetAngle = (Mathf.Abs(360 - select * snapAngle) + 180) % 360;

        // Lap marker 160 degrees past the target, wrapped, so a target of 300 gives 100.
        float otherTargetAngle = targetAngle + 160;
        if (otherTargetAngle > 360)
            otherTargetAngle -= 360;

        float startTime = Time.time;
        int rotCount = 0;
        bool firstStep = false;

        float currentAngle = transform.localEulerAngles.y;
        float audioTime = Time.time;

        float runningCarousel = 0; 
        float carouselSteps = 0;
        float previousRot = 0;

        int totalCountRot = 0;
        int previousCountRot = 0;

        // Spins at 300 degrees per second with y decreasing, for at most 4 s; it ends sooner after
        // two laps, each counted when y drops from above the marker to at or below it.
        while (rotCount < 2 && Time.time < startTime + 4)
        {
            yield return null;
            transform.Rotate(Vector3.down * Time.deltaTime * 300);

            if (transform.localEulerAngles.y > otherTargetAngle)
                firstStep = true;
            else if (firstStep)
            {
                firstStep = false;
                rotCount++;
            }
            // Because y decreases, a rise means it wrapped past 0 to near 360. Adding 360 to
            // carouselSteps keeps runningCarousel falling steadily: y of 355 after 5 gives -5.
            if (previousRot >= 0 && transform.localEulerAngles.y <= 360 && transform.localEulerAngles.y > previousRot && totalCountRot == previousCountRot) {
                totalCountRot++;
                carouselSteps += 360;
            }
            previousCountRot = totalCountRot;
            previousRot = transform.localEulerAngles.y;
            runningCarousel = transform.localEulerAngles.y - carouselSteps;

            // Plays a tick each time the unwrapped angle falls another snapAngle below the last
            // tick point, at most once per 0.1 s.
            if (runningCarousel < currentAngle - snapAngle)
            {
                currentAngle = runningCarousel;
                if (Time.time > audioTime + 0.1f)
                {
                    audioTime = Time.time;
                    AudioPlayer.PlaySound((int)soundIndex.Carousel);
                }
            }
        }

        float slowDownTime = Time.time;
        while (Time.time < slowDownTime + 3)
        {
            // Eases toward targetAngle for 3 s with factor deltaTime*2 and zeroes x and z; ticks
            // follow the same tracking as above.
            transform.localEulerAngles = new Vector3(0, Mathf.LerpAngle(transform.localEulerAngles.y, targetAngle, Time.deltaTime * 2), 0);

            if (previousRot >= 0 && transform.localEulerAngles.y <= 360 && transform.localEulerAngles.y > previousRot && totalCountRot == previousCountRot)
            {
                totalCountRot++;
                carouselSteps += 360;
            }
            previousCountRot = totalCountRot;
            previousRot = transform.localEulerAngles.y;
            runningCarousel = transform.localEulerAngles.y - carouselSteps;

            if (runningCarousel < currentAngle - snapAngle)
            {
                currentAngle = runningCarousel;
                if (Time.time > audioTime + 0.1f)
                {
                    audioTime = Time.time;
                    AudioPlayer.PlaySound((int)soundIndex.Carousel);
                }
            }
            yield return null;
        }
        // The random slot counts as confirmed. isRandomSelect stays set, so drag handling in
        // Update stays off until StopRandomSelect (also run by OnDisable) or OnEnable clears it.
        isPressed = true;
        guiMainControl.SendMessage("CarouselInput", this, SendMessageOptions.DontRequireReceiver);
    }
}
