/*
 * Toggles a button on and off when it is touched or entered by a collider tagged PlayerCtrl, swaps
 * its atlas frame and label colour to match, and reports each toggle to guiMainControl as a
 * ButtonInput message carrying the button. OnTouchLoad and OnButtonEnabled set state from outside
 * without that message, and updateTexture makes every visual change. Static helpers apply these
 * calls across button arrays and convert between buttons, their GameObjects and their indices.
 */
using UnityEngine;

[System.Serializable]
public class GUIButton : MonoBehaviour
{
    public bool on;
    public bool btnEnabled = true;
    public bool updateBtnTexture = true;
    public bool triggerEnabled;
    public GameObject guiMainControl;

    public GUIAtlas guiAtlas;
    /// <summary>
    /// Atlas frame numbers passed to guiAtlas.LoadAtlas for the off, on and disabled looks.
    /// </summary>
    public int normalIndex;
    public int onNormalIndex;
    public bool useDisabledTexture;
    public int disabledIndex;

    public TextMesh label;
    public MeshRenderer labelMeshRenderer;
    public bool useTextColor = false;
    public Color onColor;
    public Color offColor;

	// Use this for initialization
	public virtual void Awake ()
    {
        LoadLabel();
    }

    public virtual void LoadLabel()
    {
        // Only looks up the label when none is assigned and there are children, then its renderer
        // when useTextColor is set; with no label found, the colour updates fail.
        if (!label && transform.childCount > 0)
            label = (TextMesh)GetComponentInChildren(typeof(TextMesh));
        if(label && !labelMeshRenderer && useTextColor)
            labelMeshRenderer = (MeshRenderer)label.gameObject.GetComponent(typeof(MeshRenderer));
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "PlayerCtrl" && triggerEnabled)
            OnTouchDown();
    }

    public virtual void OnTouchDown()
    {
        // Disabled buttons ignore touches and send nothing. The state flips first and the message
        // goes last, so the receiver reads the new value of on; updateBtnTexture only controls the
        // visual swap.
        if(btnEnabled)
        {
            if(!on)
            {
                if(updateBtnTexture)
                    updateTexture(btnState.On);
                on = true;
            }
            else
            {
                if(updateBtnTexture)
                    updateTexture(btnState.Off);
                on = false;
            }
            guiMainControl.SendMessage("ButtonInput", this, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Sets the state without sending ButtonInput, and updates the look even when updateBtnTexture
    /// is off or the button is disabled.
    /// </summary>
    public virtual void OnTouchLoad(bool other)
    {
        on = other;
        if (on)
            updateTexture(btnState.On);
        else
            updateTexture(btnState.Off);
    }

    public virtual void OnButtonEnabled(bool other)
    {
        btnEnabled = other;

        // Disabling leaves on unchanged, so re-enabling restores the on or off look the button had
        // before.
        if(!btnEnabled)
        {
            updateTexture(btnState.Disabled);
        }
        else
        {
            updateTexture(on ? btnState.On : btnState.Off);
            if(useTextColor)
            {
                LoadLabel();
                // Runs after updateTexture has set the state's colour, so an enabled button ends
                // with onColor on its label.
                labelMeshRenderer.material.color = onColor;
            }
        }
    }

    public virtual void updateTexture(btnState other)
    {
        // Without an atlas nothing changes, including the label colour.
        if(guiAtlas)
        {
            switch(other)
            {
                case btnState.Disabled:
                    if(useDisabledTexture)
                    {
                        guiAtlas.LoadAtlas(disabledIndex);
                        if(useTextColor)
                        {
                            LoadLabel();
                            labelMeshRenderer.material.color = offColor;
                        }
                    }
                    else
                    {
                        // Without a disabled frame, a disabled button shows the normal frame with
                        // onColor, so only btnEnabled sets it apart.
                        guiAtlas.LoadAtlas(normalIndex);
                        if(useTextColor)
                        {
                            LoadLabel();
                            labelMeshRenderer.material.color = onColor;
                        }
                    }
                    break;
                case btnState.On:
                    guiAtlas.LoadAtlas(onNormalIndex);
                    if(useTextColor)
                    {
                        LoadLabel();
                        labelMeshRenderer.material.color = onColor;
                    }
                    break;
                case btnState.Off:
                    guiAtlas.LoadAtlas(normalIndex);
                    if(useTextColor)
                    {
                        LoadLabel();
                        labelMeshRenderer.material.color = offColor;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Activates only the GameObject at inSelect; an index outside the array deactivates all of
    /// them.
    /// </summary>
    public static void SingleButtonToggle(GUIButton[] others, int inSelect)
    {
        for (int i = 0; i < others.Length; i++)
            others[i].gameObject.SetActive(i == inSelect);
    }

    /// <summary>
    /// Sets only the flag; unlike OnButtonEnabled, the look is left as it is.
    /// </summary>
    public static void EnableButtons(GUIButton[] otherButtons, bool other)
    {
        foreach (GUIButton button in otherButtons)
            button.btnEnabled = other;
    }

    public static void ResetButtons(GUIButton[] otherButtons, bool other)
    {
        foreach (GUIButton button in otherButtons)
            button.OnTouchLoad(other);
    }

    /// <summary>
    /// Marks the button at index other as on and the rest as off through OnTouchLoad, so no
    /// ButtonInput messages go out; -1 turns every button off.
    /// </summary>
    public static void SingleButtonSelect(GUIButton[] otherButtons, int other)
    {
        for (int i = 0; i < otherButtons.Length; i++)
            otherButtons[i].OnTouchLoad((other==i) ? true : false);
    }

    public static GameObject[] ButtonsToGameObjects(GUIButton[] otherButtons)
    {
        int total = otherButtons.Length;
        GameObject[] gameObjArray = new GameObject[total];
        for(int i = 0; i < total; i++)
            gameObjArray[i] = otherButtons[i].gameObject;
        return gameObjArray;
    }

    public static GUIButton[] GameObjectsToButtons(GameObject[] inObjs)
    {
        int total = inObjs.Length;
        GUIButton[] otherButtons = new GUIButton[total];
        for (int i = 0; i < total; i++)
            otherButtons[i] = (GUIButton)inObjs[i].GetComponent(typeof(GUIButton));
        return otherButtons;
    }

    /// <summary>
    /// Returns the first index holding inButton, or -1 when it is absent; GUICarousel uses this
    /// index as the slot number.
    /// </summary>
    public static int GetButtonIndex(GUIButton[] inArray, GUIButton inButton)
    {
        int index = -1;
        for (int i = 0; i < inArray.Length; i++)
        {
            if (inArray[i] == inButton)
            {
                index = i;
                break;
            }
        }
        return index;
    }

    public static GUIButton[] AddToGUIButtonArray(GUIButton[] inArray, GUIButton inObj)
    {
        GUIButton[] inGUIButtonArray;
        // A null array yields a one-element array; otherwise the result holds the old buttons in
        // order with inObj last.
        if (inArray != null)
        {
            UnityScript.Lang.Array buttonList = new UnityScript.Lang.Array((System.Collections.IEnumerable)inArray);
		    buttonList.Add(inObj);
		    inGUIButtonArray = (buttonList.ToBuiltin(typeof(GUIButton)) as GUIButton[]);
        }
        else
            inGUIButtonArray = new GUIButton[] {inObj};

        return inGUIButtonArray;
    }
}
