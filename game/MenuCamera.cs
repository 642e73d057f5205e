/*
 * Moves and tilts the menu camera for each menu. MenuOpen is called by MainManager, and once in
 * Awake for Main. It sets a target rotation and usually reparents the camera target to
 * initCameraPos. Update then eases the target's position and the camera's rotation toward those
 * goals every frame, so a menu change only sets goals and nothing snaps instantly.
 */
using System;
using UnityEngine;

[Serializable]
public class MenuCamera : MonoBehaviour
{
    public Transform initCameraPos, initCameraRot;
    public Transform[] stageCameraPos;
    public Transform cameraTarget;
    public Camera menuCamera;
    public Quaternion targetRotation;

    private Animation animComponent;
    private float smoothTime = 0.3f;
    /// <summary>
    /// Running state for SmoothDamp; it must persist between frames for the damping to stay smooth.
    /// </summary>
    private Vector3 velocity = Vector3.zero;
    /// <summary>
    /// Rotation lerp factor per second. At 60 frames per second t is about 2/60, so each frame
    /// closes roughly 3% of the remaining angle.
    /// </summary>
    private float speed = 2.0f;

    public void Awake()
    {
        animComponent = (Animation)GetComponent(typeof(Animation));

        MenuOpen(menuIndex.Main);
    }

    public void MenuOpen(menuIndex inMenu)
    {
        // Each branch sets a rotation about the X axis. Play, Difficulty, Practice and
        // PracticeCharacter keep the current parent, and a menu not listed here changes nothing.
        if (inMenu == menuIndex.Main)
        {
            // The pan is started only if it is not already running, so returning to Main does not
            // restart it.
            if (!animComponent.IsPlaying("PingPongPan"))
                animComponent.Play("PingPongPan");
            // Assigning parent keeps the world position, so the local offset becomes nonzero and
            // Update glides the target to the new parent's origin.
            cameraTarget.transform.parent = initCameraPos;
            targetRotation = Quaternion.identity;
        }
        else if (inMenu == menuIndex.Play)
            targetRotation = Quaternion.identity;
        else if (inMenu == menuIndex.Mode)
        {
            cameraTarget.transform.parent = initCameraPos;
            targetRotation = Quaternion.Euler(new Vector3(-20, 0, 0));
        }
        else if (inMenu == menuIndex.Local)
        {
            cameraTarget.transform.parent = initCameraPos;
            targetRotation = Quaternion.Euler(new Vector3(-30, 0, 0));
        }
        else if (inMenu == menuIndex.OnlineCharacter)
        {
            cameraTarget.transform.parent = initCameraPos;
            targetRotation = Quaternion.Euler(new Vector3(-30, 0, 0));
        }
        else if (inMenu == menuIndex.Online)
        {
            cameraTarget.transform.parent = initCameraPos;
            targetRotation = Quaternion.Euler(new Vector3(-30, 0, 0));
        }
        else if (inMenu == menuIndex.OnlineStage)
        {
            cameraTarget.transform.parent = initCameraPos;
            targetRotation = Quaternion.identity;
        }
        else if (inMenu == menuIndex.Stages)
        {
            cameraTarget.transform.parent = initCameraPos;
            targetRotation = Quaternion.identity;
        }
        else if (inMenu == menuIndex.Settings)
        {
            cameraTarget.transform.parent = initCameraPos;
            targetRotation = Quaternion.Euler(new Vector3(-25, 0, 0));
        }
        else if (inMenu == menuIndex.Credits)
        {
            cameraTarget.transform.parent = initCameraPos;
            targetRotation = Quaternion.Euler(new Vector3(-25, 0, 0));
        }
        else if (inMenu == menuIndex.Comp)
        {
            cameraTarget.transform.parent = initCameraPos;
            targetRotation = Quaternion.Euler(new Vector3(-30, 0, 0));
        }
        else if (inMenu == menuIndex.Difficulty)
            targetRotation = Quaternion.Euler(new Vector3(-30, 0, 0));
        else if (inMenu == menuIndex.Practice)
            targetRotation = Quaternion.Euler(new Vector3(-20, 0, 0));
        else if (inMenu == menuIndex.PracticeCharacter)
            targetRotation = Quaternion.Euler(new Vector3(-30, 0, 0));
        else if (inMenu == menuIndex.Custom)
        {
            cameraTarget.transform.parent = initCameraPos;
            targetRotation = Quaternion.Euler(new Vector3(-25, 0, 0));
        }
    }

    public void Update()
    {
        // SmoothDamp takes about smoothTime (0.3 s) to settle the local position at zero.
        cameraTarget.transform.localPosition = Vector3.SmoothDamp(cameraTarget.transform.localPosition, Vector3.zero, ref velocity, smoothTime);
        // Lerping with t = deltaTime * speed gives an easing that slows as the remaining angle
        // shrinks.
        menuCamera.transform.localRotation = Quaternion.Lerp(menuCamera.transform.localRotation, targetRotation, Time.deltaTime * speed);
    }
}
