/*
 * Drives a settings panel where each gamepad button is bound by turning on its toggle and then
 * pressing a button on the pad. A Config button clears the current pad name, shows the toggles and
 * turns on the first toggle whose confirm image is still empty. OnToggle starts GamepadSetToggle,
 * which polls GamepadX.SetButton once per frame until it returns a pad name or the static
 * isDetecting flag is dropped. After a binding, UpdateGamepadToggles recolours the confirm images
 * from the pad's saved settings. Half a second later AutoSelect moves to the next empty toggle,
 * and it hides the binding controls once none is left.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
[System.Serializable]
public class GamepadMapping : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every instance. It keeps a GamepadSetToggle wait loop running,
    /// and setting it false from anywhere ends that loop on its next frame.
    /// </summary>
    [System.NonSerialized]
    public static bool isDetecting;

    /// <summary>
    /// Indexed by buttonIndex value, in the same order as the array from
    /// GamepadX.GetGamepadSettings. Each image's parent object carries the Toggle that AutoSelect
    /// turns on, and the image's colour records whether that button is bound.
    /// </summary>
    public Image[] toggleConfirmImages;

    public Color confirmColor;

    /// <summary>
    /// AutoSelect finds unbound buttons by an exact match against this colour.
    /// </summary>
    public Color emptyColor;

    public Text gamepadNameLabel;

    /// <summary>
    /// The toggle that most recently started detection. A finished wait calls AutoSelect only if it
    /// is still this one.
    /// </summary>
    private Toggle prevGamePadToggle;

    /// <summary>
    /// Empty after a Config button until the first binding names the pad; GamepadSetToggle branches
    /// on that emptiness.
    /// </summary>
    private string currentJoystickName;

    public bool isEnabled;

    public Toggle[] toggles;

    public Button[] buttons;

    /// <summary>
    /// Zero while no wait is running, otherwise the Time.time at which the current wait began.
    /// </summary>
    private float startSetButtonTime;

    /// <summary>
    /// Passed to every GamepadX.SetButton call; the Config Single and Config All buttons set it.
    /// </summary>
    public bool isConfigAll = true;

    public Button configSingleButton;

    public Button configAllButton;

    /// <summary>
    /// The panel always opens with the binding controls hidden and only the two Config buttons
    /// shown.
    /// </summary>
    public virtual void OnEnable()
    {
        EnableButtonsAndToggles(false);
    }

    /// <summary>
    /// Shows the binding buttons and toggles when true and the Config buttons when false, so the
    /// two groups are never shown together; isEnabled mirrors the choice.
    /// </summary>
    public virtual void EnableButtonsAndToggles(bool inBool)
    {
        for (int index = 0; index < buttons.Length; index++)
        {
            buttons[index].gameObject.SetActive(inBool);
        }
        for (int index = 0; index < toggles.Length; index++)
        {
            toggles[index].gameObject.SetActive(inBool);
        }
        isEnabled = inBool;
        configSingleButton.gameObject.SetActive(!inBool);
        configAllButton.gameObject.SetActive(!inBool);
    }

    /// <summary>
    /// Chooses the buttonIndex from the toggle's GameObject name, so a toggle whose name matches no
    /// case starts nothing, although the press sound still plays. Each match starts a new detection
    /// coroutine, whether the toggle went on or off.
    /// </summary>
    public virtual void OnToggle(Toggle inToggle)
    {
        AudioPlayer.PlaySound((int)soundIndex.Press);
        switch (inToggle.gameObject.name)
        {
            case "Toggle Settings Gamepad Action":
                {
                    StartCoroutine_Auto(GamepadSetToggle(buttonIndex.Top, inToggle));
                    break;
                }
            case "Toggle Settings Gamepad Attack":
                {
                    StartCoroutine_Auto(GamepadSetToggle(buttonIndex.Bottom, inToggle));
                    break;
                }
            case "Toggle Settings Gamepad Skill":
                {
                    StartCoroutine_Auto(GamepadSetToggle(buttonIndex.Right, inToggle));
                    break;
                }
            case "Toggle Settings Gamepad Block":
                {
                    StartCoroutine_Auto(GamepadSetToggle(buttonIndex.Left, inToggle));
                    break;
                }
            case "Toggle Settings Gamepad Up":
                {
                    StartCoroutine_Auto(GamepadSetToggle(buttonIndex.DPadUp, inToggle));
                    break;
                }
            case "Toggle Settings Gamepad Down":
                {
                    StartCoroutine_Auto(GamepadSetToggle(buttonIndex.DPadDown, inToggle));
                    break;
                }
            case "Toggle Settings Gamepad Right":
                {
                    StartCoroutine_Auto(GamepadSetToggle(buttonIndex.DPadRight, inToggle));
                    break;
                }
            case "Toggle Settings Gamepad Left":
                {
                    StartCoroutine_Auto(GamepadSetToggle(buttonIndex.DPadLeft, inToggle));
                    break;
                }
            case "Toggle Settings Gamepad Up Second":
                {
                    StartCoroutine_Auto(GamepadSetToggle(buttonIndex.SecondAnalogUp, inToggle));
                    break;
                }
            case "Toggle Settings Gamepad Down Second":
                {
                    StartCoroutine_Auto(GamepadSetToggle(buttonIndex.SecondAnalogDown, inToggle));
                    break;
                }
            case "Toggle Settings Gamepad Right Second":
                {
                    StartCoroutine_Auto(GamepadSetToggle(buttonIndex.SecondAnalogRight, inToggle));
                    break;
                }
            case "Toggle Settings Gamepad Left Second":
                {
                    StartCoroutine_Auto(GamepadSetToggle(buttonIndex.SecondAnalogLeft, inToggle));
                    break;
                }
            case "Toggle Settings Gamepad L1":
                {
                    StartCoroutine_Auto(GamepadSetToggle(buttonIndex.L1, inToggle));
                    break;
                }
            case "Toggle Settings Gamepad R1":
                {
                    StartCoroutine_Auto(GamepadSetToggle(buttonIndex.R1, inToggle));
                    break;
                }
            case "Toggle Settings Gamepad Start":
                {
                    StartCoroutine_Auto(GamepadSetToggle(buttonIndex.Start, inToggle));
                    break;
                }
            default:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// Binds one button by cancelling any running wait and then polling GamepadX.SetButton until it
    /// returns a pad name. Before waiting, it settles the previous toggle: with no pad named yet
    /// that toggle is switched off, otherwise the images are redrawn from the named pad's settings.
    /// </summary>
    public virtual IEnumerator GamepadSetToggle(buttonIndex inButton, Toggle inToggle)
    {
        startSetButtonTime = 0;
        isDetecting = false;
        // Waiting one frame lets an earlier call's wait loop see isDetecting and exit before this
        // call raises the flag again. A toggle being turned off only ends that wait.
        yield return null;
        if (!inToggle.isOn) yield break;
        isDetecting = true;
        if (prevGamePadToggle && prevGamePadToggle != inToggle)
        {
            if (string.IsNullOrEmpty(currentJoystickName))
            {
                prevGamePadToggle.isOn = false;
            }
            else
            {
                UpdateGamepadToggles(currentJoystickName);
            }
        }
        prevGamePadToggle = inToggle;
        if (inToggle.isOn)
        {
            GamepadX.SaveJoystickInitAxis();
            startSetButtonTime = Time.time;
            string joystickName = null;
            // The loop ends when SetButton returns a non-empty name or when isDetecting is cleared
            // elsewhere, such as by the Clear button or a newer call. In the second case
            // joystickName stays null.
            while (string.IsNullOrEmpty(joystickName) && isDetecting)
            {
                joystickName = GamepadX.SetButton(inButton, isConfigAll);
                yield return null;
            }
            // The toggle is switched off whether or not a pad answered.
            inToggle.isOn = false;
            // An empty currentJoystickName means this is the first binding since a Config button.
            // Any earlier layout of the detected pad is cleared, and only the new button is
            // written, onto the settings for the empty name. That write happens before the name is
            // stored.
            if (string.IsNullOrEmpty(currentJoystickName))
            {
                string tempButton = GamepadX.GetGamepadSettings(joystickName)[(int)inButton];
                ClearToggles();
                string[] newArray = GamepadX.GetGamepadSettings(currentJoystickName);
                newArray[(int)inButton] = tempButton;
                PlayerPrefs.SetString("GamepadSetting_" + joystickName, ToolsX.ArrayToString(newArray, ","));
            }
            // Only a detected press names the pad; a cancelled wait leaves currentJoystickName and
            // the label as they were.
            if (!string.IsNullOrEmpty(joystickName))
            {
                UpdateGamepadToggles(joystickName);
                currentJoystickName = joystickName;
                gamepadNameLabel.text = "Gamepad Name:\n" + joystickName;
            }
        }
        isDetecting = false;
        // The half-second pause comes before moving to the next unset toggle, so the same press is
        // not taken as the next binding. A call that a newer toggle took over moves on to nothing.
        yield return new WaitForSeconds(0.5f);
        if (prevGamePadToggle == inToggle) AutoSelect();
    }

    /// <summary>
    /// Turns on the toggle of the first non-null image, in array order, that still shows
    /// emptyColor. It only sets isOn and does not start GamepadSetToggle itself. Example: images
    /// coloured confirm, empty, empty select the second toggle. With no such image, including an
    /// array of all nulls, the binding controls are hidden and the Config buttons return.
    /// </summary>
    public virtual void AutoSelect()
    {
        bool allSet = true;
        for (int index = 0; index < toggleConfirmImages.Length; index++)
        {
            Image img = toggleConfirmImages[index];
            if (img && img.color == emptyColor)
            {
                allSet = false;
                var toggle = img.transform.parent.gameObject.GetComponent(typeof(Toggle)) as Toggle;
                toggle.isOn = true;
                break;
            }
        }
        if (allSet)
        {
            EnableButtonsAndToggles(false);
        }
    }

    /// <summary>
    /// Colours each non-null image from the settings entry at the same index: confirmColor where a
    /// value is stored, emptyColor where it is empty or null. The array must therefore hold at
    /// least as many entries as there are images.
    /// </summary>
    public virtual void UpdateGamepadToggles(string inJoystickName)
    {
        string[] settingArray = GamepadX.GetGamepadSettings(inJoystickName);
        for (int index = 0; index < toggleConfirmImages.Length; index++)
        {
            if (toggleConfirmImages[index])
            {
                toggleConfirmImages[index].gameObject.SetActive(true);
                if (string.IsNullOrEmpty(settingArray[index]))
                {
                    toggleConfirmImages[index].color = emptyColor;
                }
                else
                {
                    toggleConfirmImages[index].color = confirmColor;
                }
            }
        }
        // An axis covers both directions, so a stored X axis of the left stick or D-pad marks both
        // D-pad Left and Right as bound even when their own slots are empty. These four blocks
        // index images directly, without the null check of the loop above.
        if (!string.IsNullOrEmpty(settingArray[(int)buttonIndex.LeftAnalogX]) || !string.IsNullOrEmpty(settingArray[(int)buttonIndex.DPadX]))
        {
            toggleConfirmImages[(int)buttonIndex.DPadLeft].gameObject.SetActive(true);
            toggleConfirmImages[(int)buttonIndex.DPadRight].gameObject.SetActive(true);
            toggleConfirmImages[(int)buttonIndex.DPadLeft].color = confirmColor;
            toggleConfirmImages[(int)buttonIndex.DPadRight].color = confirmColor;
        }
        if (!string.IsNullOrEmpty(settingArray[(int)buttonIndex.LeftAnalogY]) || !string.IsNullOrEmpty(settingArray[(int)buttonIndex.DPadY]))
        {
            toggleConfirmImages[(int)buttonIndex.DPadUp].gameObject.SetActive(true);
            toggleConfirmImages[(int)buttonIndex.DPadDown].gameObject.SetActive(true);
            toggleConfirmImages[(int)buttonIndex.DPadUp].color = confirmColor;
            toggleConfirmImages[(int)buttonIndex.DPadDown].color = confirmColor;
        }
        // For the second stick the direction slots count as well, so binding only SecondAnalogLeft
        // also marks SecondAnalogRight as bound.
        if (!string.IsNullOrEmpty(settingArray[(int)buttonIndex.RightAnalogX]) || !string.IsNullOrEmpty(settingArray[(int)buttonIndex.SecondAnalogLeft]) || !string.IsNullOrEmpty(settingArray[(int)buttonIndex.SecondAnalogRight]))
        {
            toggleConfirmImages[(int)buttonIndex.SecondAnalogLeft].gameObject.SetActive(true);
            toggleConfirmImages[(int)buttonIndex.SecondAnalogRight].gameObject.SetActive(true);
            toggleConfirmImages[(int)buttonIndex.SecondAnalogLeft].color = confirmColor;
            toggleConfirmImages[(int)buttonIndex.SecondAnalogRight].color = confirmColor;
        }
        if (!string.IsNullOrEmpty(settingArray[(int)buttonIndex.RightAnalogY]) || !string.IsNullOrEmpty(settingArray[(int)buttonIndex.SecondAnalogUp]) || !string.IsNullOrEmpty(settingArray[(int)buttonIndex.SecondAnalogDown]))
        {
            toggleConfirmImages[(int)buttonIndex.SecondAnalogUp].gameObject.SetActive(true);
            toggleConfirmImages[(int)buttonIndex.SecondAnalogDown].gameObject.SetActive(true);
            toggleConfirmImages[(int)buttonIndex.SecondAnalogUp].color = confirmColor;
            toggleConfirmImages[(int)buttonIndex.SecondAnalogDown].color = confirmColor;
        }
    }

    /// <summary>
    /// For the current pad, deletes one per-button key for each index from 0 to
    /// toggleConfirmImages.Length - 1, then the joined settings key; image colours are not reset
    /// here. With an empty currentJoystickName nothing is deleted and only the label is cleared,
    /// which is how the first-binding branch of GamepadSetToggle calls it.
    /// </summary>
    public virtual void ClearToggles()
    {
        if (!string.IsNullOrEmpty(currentJoystickName))
        {
            for (int index = 0; index < toggleConfirmImages.Length; index++)
            {
                if (toggleConfirmImages[index])
                {
                    toggleConfirmImages[index].gameObject.SetActive(true);
                }
                PlayerPrefs.DeleteKey("GamepadSetting_" + index + "_" + currentJoystickName);
            }
            PlayerPrefs.DeleteKey("GamepadSetting_" + currentJoystickName);
        }
        gamepadNameLabel.text = string.Empty;
    }

    /// <summary>
    /// Like OnToggle, dispatches on the GameObject name.
    /// </summary>
    public virtual void OnClick(Button inButton)
    {
        AudioPlayer.PlaySound((int)soundIndex.Press);
        switch (inButton.gameObject.name)
        {
            case "Btn Settings Gamepad Clear":
                {
                    ClearToggles();
                    // Ends any running wait loop once the keys are gone.
                    isDetecting = false;
                    break;
                }
            case "Btn Settings Gamepad Config Single":
                {
                    isConfigAll = false;
                    // Emptying the name sends the next binding through the first-binding branch of
                    // GamepadSetToggle, which discards the pad's earlier layout.
                    currentJoystickName = string.Empty;
                    // A single SetButton poll supplies a pad name, if any, whose saved settings
                    // colour the images before AutoSelect picks the first unbound toggle. If every
                    // image is already confirmed, AutoSelect hides the controls and the next line
                    // shows them again.
                    UpdateGamepadToggles(GamepadX.SetButton(buttonIndex.Top, isConfigAll));
                    AutoSelect();
                    EnableButtonsAndToggles(true);
                    break;
                }
            case "Btn Settings Gamepad Config All":
                {
                    isConfigAll = true;
                    currentJoystickName = string.Empty;
                    // Same sequence as Config Single; only isConfigAll differs.
                    UpdateGamepadToggles(GamepadX.SetButton(buttonIndex.Top, isConfigAll));
                    AutoSelect();
                    EnableButtonsAndToggles(true);
                    break;
                }
            default:
                {
                    break;
                }
        }
    }

    public virtual void Main()
    {
    }
}
