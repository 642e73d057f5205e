/*
 * Builds a spinning prize wheel from the player's saved store data and animates the draw of one
 * free weapon or style for a round. CreateCarousel counts the unowned entries, clones one slot per
 * entry around a circle and fills random free slots with icons and labels. LanuchCarousel calls
 * Reset, drops the wheel into view and starts RandomRotate. RandomRotate spins the wheel, settles
 * it on the chosen slot and sets isFinished. After that, ButtonInput saves the prize and starts
 * AnimateIcon. The select fields set by RandomRotate carry the result to ButtonInput.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GUICarouselCreator : MonoBehaviour
{
    public Transform carousel;
    public Transform carouselPrefabParent;
    public Transform animTargetTransform;
    public TextMesh bonusLabel;
    /// <summary>
    /// One cloned slot per carousel position; each slot's first child is the icon and holds the
    /// name "empty" until it is filled.
    /// </summary>
    private Transform[] carouselPrefabParents;
    /// <summary>
    /// Index, angle, type and item index of the winning slot, set by RandomRotate and read by
    /// ButtonInput.
    /// </summary>
    private int selectCarousel;
    private float selectAngle;
    private string selectType;
    private string selectIndex;
    private string[] playerData;
    private string[] storeData;
    private string[] weaponData;
    private string[] styleData;
    private int weaponCount;
    private int styleCount;
    public int totalCount;
    private int totalStore;
    private string[] carouselLabels;
    private string[] carouselTypes;
    /// <summary>
    /// Per-slot label, type and item index, all indexed by slot position in carouselPrefabParents.
    /// </summary>
    private string[] carouselIndexes;
    private float smooth = 0.6f;
    /// <summary>
    /// Velocity passed by ref to every SmoothDamp call below, so the label and wheel moves share
    /// it.
    /// </summary>
    private float yVelocity;
    private float targetAngle;
    /// <summary>
    /// Degrees between neighbouring slots, 360 / totalCount; for example 12 slots give 30.
    /// </summary>
    private float snapAngle;
    private bool isStarted;
    private bool isFinished;
    /// <summary>
    /// Only a button on this layer claims the prize in ButtonInput.
    /// </summary>
    private int guiButtonLayer = 17;
    /// <summary>
    /// Indexed by the number parsed from playerData[1]; the same value picks fire or lightning
    /// weapon names.
    /// </summary>
    public Texture[] armsAtlasTexture;
    public virtual void Start()
    {
        CreateCarousel();
    }

    public virtual System.Collections.IEnumerator LanuchCarousel()
    {
        Reset();
        // Reset has just cleared isStarted, so this block runs on each call.
        if (!isStarted)
        {
            isStarted = true;
            float startTime = Time.time;
            // The winning slot is drawn uniformly over all slots, so an empty slot can also be
            // drawn.
            StartCoroutine_Auto(RandomRotate(UnityEngine.Random.Range(0, totalCount)));
            while (Time.time < startTime + 4)
            {
                Vector3 position = transform.localPosition;
                // Starts from the y of 20 set by Reset, so the wheel drops into view over four
                // seconds while the spin runs.
                position.y = Mathf.Lerp(transform.localPosition.y, 0, Time.deltaTime * 5);
                transform.localPosition = position;
                yield return null;
            }
        }
    }

    public virtual void GetTotals()
    {
        playerData = PlayerPrefsX.GetStringArray("PlayerData");
        // Element 9 of the saved data holds "|"-separated groups; group 0 is comma-separated
        // weapon flags, group 1 style flags.
        storeData = playerData[9].Split("|"[0]);
        storeData[0] = "0,0,0,0,0,0";
        storeData[1] = "0,0,0,0,0,0";
        weaponData = storeData[0].Split(","[0]);
        styleData = storeData[1].Split(","[0]);
        weaponCount = 0;
        // An entry of "0" marks an unowned item and counts as one wheel slot. With the six-entry
        // strings set above, each list has six entries, giving totalCount 12 and totalStore 12.
        for (int weaponIndex = 0; weaponIndex < weaponData.Length; weaponIndex++)
        {
            if (weaponData[weaponIndex] == "0")
                weaponCount++;
        }

        styleCount = 0;
        for (int styleIndex = 0; styleIndex < styleData.Length; styleIndex++)
        {
            if (styleData[styleIndex] == "0")
                styleCount++;
        }

        totalCount = weaponCount + styleCount;
        totalStore = weaponData.Length + styleData.Length;
    }

    public virtual void CreateCarousel()
    {
        GetTotals();
        carouselPrefabParents = new Transform[totalCount];
        snapAngle = 360.0f / totalCount;
        string label = null;
        carouselLabels = new string[totalCount];
        carouselTypes = new string[totalCount];
        carouselIndexes = new string[totalCount];
        string itemIndex = null;
        string itemType = null;
        int slot = 0;
        float slotIndex;
        // Each clone copies the template after its y angle is set, so slot i sits at snapAngle *
        // i; the clone then joins the template's parent.
        for (slotIndex = 0; slotIndex < totalCount; slotIndex = slotIndex + 1)
        {
            float angle = snapAngle * slotIndex;
            Vector3 eulerAngles = carouselPrefabParent.localEulerAngles;
            eulerAngles.y = angle;
            carouselPrefabParent.localEulerAngles = eulerAngles;
            carouselPrefabParents[(int) slotIndex] = (Transform) UnityEngine.Object.Instantiate(carouselPrefabParent, carouselPrefabParent.position, carouselPrefabParent.rotation);
            carouselPrefabParents[(int) slotIndex].parent = carouselPrefabParent.parent;
        }

        int storeIndex;
        for (storeIndex = 0; storeIndex < totalStore; storeIndex++)
        {
            int iconOffset = 0;
            // Indices below weaponData.Length are weapons; the rest map onto styleData by
            // subtracting that length.
            if (storeIndex < weaponData.Length)
            {
                if (((weaponData[storeIndex] == "0")))
                {
                    itemIndex = storeIndex.ToString();
                    itemType = "weapon";
                    if (((playerData[1] == "0")))
                        label = GameData.weaponFireNames[storeIndex % GameData.weaponsLength];
                    else
                        label = GameData.weaponLightningNames[storeIndex % GameData.weaponsLength];
                }
                else
                {
                    itemIndex = string.Empty;
                }
            }
            else if (((styleData[storeIndex - weaponData.Length] == "0")))
            {
                itemIndex = (storeIndex - weaponData.Length).ToString();
                itemType = "style";
                // Style icons sit 30 frames after the weapon icons in the atlas.
                iconOffset = 30;
                label = GameData.styleDescription[storeIndex % GameData.stylesLength];
            }
            else
            {
                itemIndex = string.Empty;
            }

            // Probes forward from a random slot, wrapping, for an icon still named "empty". After
            // totalCount tries it stops on whatever slot it reached. A store entry with no item
            // still uses a probe but fills nothing.
            slot = UnityEngine.Random.Range(0, totalCount);
            int attempts = 0;
            while (!(((carouselPrefabParents[slot].GetChild(0).name == "empty"))))
            {
                slot = (slot + 1) % totalCount;
                attempts++;
                if (attempts >= totalCount)
                    break;
            }

            if (!string.IsNullOrEmpty(itemIndex))
            {
                Transform icon = carouselPrefabParents[slot].GetChild(0);
                carouselLabels[slot] = label;
                // Renaming the icon takes this slot out of the "empty" search for later entries.
                icon.name = itemIndex;
                carouselIndexes[slot] = itemIndex;
                carouselPrefabParents[slot].name = itemType;
                carouselTypes[slot] = itemType;
                LoadIcon(icon.GetComponent<GUIButton>(), int.Parse(itemIndex), iconOffset);
                icon.GetChild(0).GetComponent<TextMesh>().text = label;
                int atlasIndex = int.Parse(playerData[1]);
                // The texture is set on the shared material, so every renderer sharing it shows
                // the same atlas; it is written only when it differs.
                if (icon.GetComponent<Renderer>().sharedMaterial.GetTexture("_MainTex") != armsAtlasTexture[atlasIndex])
                    icon.GetComponent<Renderer>().sharedMaterial.SetTexture("_MainTex", armsAtlasTexture[atlasIndex]);
            }
        }

        // The template stays hidden so only the clones show.
        carouselPrefabParent.gameObject.SetActive(false);
    }

    public virtual void LoadIcon(GUIButton other, int otherIndex, int otherOffset)
    {
        // Both button states show the same atlas frame; for example style index 2 uses frame 32.
        other.normalIndex = otherIndex + otherOffset;
        other.onNormalIndex = otherIndex + otherOffset;
        other.guiAtlas.LoadAtlas(otherIndex + otherOffset);
    }

    public virtual void Reset()
    {
        if (carouselPrefabParents != null)
        {
            float slotIndex = 0;
            for (; slotIndex < carouselPrefabParents.Length; slotIndex += 1)
            {
                // Puts every slot back on the wheel at its own angle, also taking back the winner
                // that RandomRotate moved to animTargetTransform, and restores the icon scale of 2
                // that AnimateIcon changed.
                carouselPrefabParents[(int) slotIndex].parent = carousel;
                carouselPrefabParents[(int) slotIndex].transform.localPosition = Vector3.zero;
                float angle = snapAngle * slotIndex;
                Vector3 eulerAngles = carouselPrefabParents[(int) slotIndex].transform.localEulerAngles;
                eulerAngles.y = angle;
                carouselPrefabParents[(int) slotIndex].transform.localEulerAngles = eulerAngles;
                carouselPrefabParents[(int) slotIndex].GetChild(0).localScale = new Vector3(2.0f, 2.0f, 2.0f);
            }
        }

        Vector3 position = transform.localPosition;
        // Lifts the wheel to y 20 so LanuchCarousel can lower it, and parks the label at y 2 with
        // no text.
        position.y = 20;
        transform.localPosition = position;
        Vector3 labelPosition = bonusLabel.transform.localPosition;
        labelPosition.y = 2.0f;
        bonusLabel.transform.localPosition = labelPosition;
        bonusLabel.text = string.Empty;
        isStarted = false;
        isFinished = false;
        // This shows the parent object, so the spin coroutine started next can run frames.
        transform.parent.gameObject.SetActive(true);
    }

    public virtual System.Collections.IEnumerator RandomRotate(int other)
    {
        selectCarousel = other;
        selectAngle = carouselPrefabParents[other].transform.localEulerAngles.y;
        selectType = carouselTypes[other];
        selectIndex = carouselIndexes[other];
        bonusLabel.text = "CONGRATULATIONS!!\nYou've won " + carouselLabels[other] + " for one round.\nTap icon to use for the\nnext battle.";
        // The wheel angle that brings slot other to the front. Example: snapAngle 30, other 3
        // gives |360 - 90| % 360 = 270.
        targetAngle = Mathf.Abs(360 - other * snapAngle) % 360;
        // A marker angle 160 degrees past the target, wrapped into 0..360; 270 + 160 = 430 becomes
        // 70.
        float otherTargetAngle = targetAngle + 160;
        if (!(otherTargetAngle <= 360))
            otherTargetAngle = otherTargetAngle - 360;
        float startTime = Time.time;
        int rotCount = 0;
        bool firstStep = false;
        float currentAngle = carousel.localEulerAngles.y;
        float audioTime = Time.time;
        float runningCarousel = 0;
        float carouselSteps = 0;
        float previousRot = 0;
        int totalCountRot = 0;
        int previousCountRot = 0;
        // Spins at 300 degrees per second with y falling. Each time the angle goes above the
        // marker and then drops back below it counts one pass; the fast spin ends after two passes
        // or 15 seconds.
        while ((rotCount < 2) && (Time.time < startTime + 15.0f))
        {
            yield return null;
            carousel.Rotate((Vector3.down) * Time.deltaTime * 300);
            if (!((carousel.localEulerAngles.y <= otherTargetAngle)))
            {
                firstStep = true;
            }
            else if (firstStep)
            {
                firstStep = false;
                rotCount++;
            }

            if (!((previousRot < 0)))
            {
                if (!((carousel.localEulerAngles.y > 360)))
                {
                    // While the wheel turns downward, a rise in y means it wrapped from near 0 to
                    // near 360. Adding 360 to carouselSteps keeps runningCarousel a falling,
                    // unwrapped angle.
                    if ((!(carousel.localEulerAngles.y <= previousRot) && (totalCountRot == previousCountRot)))
                    {
                        totalCountRot++;
                        carouselSteps += 360;
                    }
                }
            }

            previousCountRot = totalCountRot;
            previousRot = carousel.localEulerAngles.y;
            runningCarousel = carousel.localEulerAngles.y - carouselSteps;
            // Plays a tick each time the unwrapped angle falls a full slot below the last tick.
            // For example, with a tick at -31 and snapAngle 30, the next one comes below -61.
            // Ticks are at least 0.1 seconds apart.
            if (!((runningCarousel >= currentAngle - snapAngle)))
            {
                currentAngle = runningCarousel;
                if (!((Time.time <= audioTime + 0.1f)))
                {
                    audioTime = Time.time;
                    AudioPlayer.PlaySound((int)soundIndex.Carousel);
                }
            }
        }

        startTime = Time.time;
        while (Time.time < startTime + 3.0f)
        {
            // Eases toward the target angle along the shortest way round over three seconds, with
            // the same tick logic as the spin.
            carousel.localEulerAngles = new Vector3(0, Mathf.LerpAngle(carousel.localEulerAngles.y, targetAngle, Time.deltaTime * 2), 0);
            if (!((previousRot < 0)))
            {
                if (!((carousel.localEulerAngles.y > 360)))
                {
                    if ((!(carousel.localEulerAngles.y <= previousRot) && (totalCountRot == previousCountRot)))
                    {
                        totalCountRot++;
                        carouselSteps += 360;
                    }
                }
            }

            previousCountRot = totalCountRot;
            previousRot = carousel.localEulerAngles.y;
            runningCarousel = carousel.localEulerAngles.y - carouselSteps;
            if (!((runningCarousel >= currentAngle - snapAngle)))
            {
                currentAngle = runningCarousel;
                if (!((Time.time <= audioTime + 0.1f)))
                {
                    audioTime = Time.time;
                    AudioPlayer.PlaySound((int)soundIndex.Carousel);
                }
            }

            yield return null;
        }

        isFinished = true;
        AudioPlayer.PlaySound((int)soundIndex.Won);
        // The winner leaves the wheel so it can be animated apart from the rest.
        carouselPrefabParents[other].parent = animTargetTransform;
        startTime = Time.time;
        while (Time.time < startTime + 1.0f)
        {
            Vector3 labelPosition = bonusLabel.transform.localPosition;
            // Slides the message down into view in one second, then raises the wheel back to y 20
            // over three seconds.
            labelPosition.y = Mathf.SmoothDamp(bonusLabel.transform.localPosition.y, -0.5f, ref yVelocity, smooth / 4);
            bonusLabel.transform.localPosition = labelPosition;
            yield return null;
        }

        startTime = Time.time;
        while (Time.time < startTime + 3.0f)
        {
            Vector3 position = transform.localPosition;
            position.y = Mathf.SmoothDamp(transform.localPosition.y, 20, ref yVelocity, smooth / 2);
            transform.localPosition = position;
            yield return null;
        }
    }

    public virtual void ButtonInput(GUIButton otherComponent)
    {
        // Clicks are ignored until the draw has settled; any button then plays the accept sound.
        if (isFinished)
        {
            AudioPlayer.PlaySound((int)soundIndex.Accept);
            if (((otherComponent.gameObject.layer == guiButtonLayer)))
            {
                if (((selectType == "weapon")))
                {
                    // Saves the prize as "index,type", for example "2,weapon", under the
                    // BonusReward key.
                    PlayerPrefs.SetString("BonusReward", selectIndex + "," + selectType);
                    StartCoroutine_Auto(AnimateIcon(carouselPrefabParents[selectCarousel], animTargetTransform));
                }
                else
                {
                    PlayerPrefs.SetString("BonusReward", selectIndex + "," + selectType);
                    StartCoroutine_Auto(AnimateIcon(carouselPrefabParents[selectCarousel], animTargetTransform));
                }
            }
        }
    }

    public virtual System.Collections.IEnumerator AnimateIcon(Transform obj, Transform target)
    {
        float startTime = Time.time;
        // The lift target is three units above the slot's start height.
        float targetHeight = obj.localPosition.y + 3.0f;
        float scaleTarget;
        while (Time.time < startTime + 1)
        {
            // For one second the slot moves toward local (0, 0, 3) at 20 units per second. In the
            // first quarter second it also eases upward.
            obj.localPosition = Vector3.MoveTowards(obj.localPosition, new Vector3(0, 0, 3), 20 * Time.deltaTime);
            if (!((Time.time >= startTime + 0.25f)))
            {
                Vector3 position = obj.localPosition;
                position.y = Mathf.Lerp(obj.localPosition.y, targetHeight, Time.deltaTime * 6);
                obj.localPosition = position;
            }

            // The icon's scale follows its height, clamped to 0..2, so it grows as it rises.
            scaleTarget = Mathf.Clamp(obj.localPosition.y, 0, 2.0f);
            obj.GetChild(0).localScale = new Vector3(scaleTarget, scaleTarget, scaleTarget);
            yield return null;
        }

        startTime = Time.time;
        while (Time.time < startTime + 1.0f)
        {
            Vector3 labelPosition = bonusLabel.transform.localPosition;
            // Raises the message back to y 2, the height Reset gives it.
            labelPosition.y = Mathf.SmoothDamp(bonusLabel.transform.localPosition.y, 2.0f, ref yVelocity, smooth / 4);
            bonusLabel.transform.localPosition = labelPosition;
            yield return null;
        }
    }
}
