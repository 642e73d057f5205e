/*
 * Plays the startup intro: a logo with audio, then a video, each framed by fades, and then loads
 * the Main scene. Start launches joystick detection and the Sequence coroutine. Update polls the
 * Start button every frame and sets skip flags that Sequence checks inside its wait loops, so the
 * two communicate only through these private bools.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class IntroManager : MonoBehaviour
{
	public GUIFade fade;

	public GameObject logoObj;

	public GameObject videoObj;

	private bool isLogoStarted;

	private bool isVideoStarted;

	private bool isSkippedLogo;

	private bool isSkippedVideo;

	public AudioSource audioSource;

	public virtual void Start()
	{
		StartCoroutine_Auto(GamepadX.DetectJoysticks(true));
		StartCoroutine_Auto(Sequence());
	}

	public virtual IEnumerator Sequence()
	{
		logoObj.SetActive(true);
		videoObj.SetActive(false);
		StartCoroutine_Auto(fade.Fade(0f, 0.6f));
		while (!fade.isDone)
		{
			yield return null;
		}
		float timeout = Time.time;
		isLogoStarted = true;
		audioSource.Play();
		// The logo holds for 4 seconds after the fade finishes, or until UserInput sets
		// isSkippedLogo.
		while (!(Time.time >= timeout + 4f) && !isSkippedLogo)
		{
			yield return null;
		}
		StartCoroutine_Auto(fade.Fade(1f, 1f));
		while (!fade.isDone)
		{
			yield return null;
		}
		yield return new WaitForSeconds(2f);
		audioSource.Stop();
		logoObj.SetActive(false);
		videoObj.SetActive(true);
		isVideoStarted = true;
		videoObj.SendMessage("Play", SendMessageOptions.DontRequireReceiver);
		StartCoroutine_Auto(fade.Fade(0f, 0.6f));
		// PlayVideo.isDone is a static flag shared with the video object, and a skip ends this
		// wait on its own.
		while (!PlayVideo.isDone && !isSkippedVideo)
		{
			yield return null;
		}
		while (!fade.isDone)
		{
			yield return null;
		}
		StartCoroutine_Auto(fade.Fade(1f, 0.6f));
		while (!fade.isDone)
		{
			yield return null;
		}
		SceneManager.LoadScene("Main");
	}

	public virtual void Update()
	{
		UserInput();
	}

	public virtual void UserInput()
	{
		if (GamepadX.GetAllButtonUp(buttonIndex.Start))
		{
			// isLogoStarted stops a press during the opening fade from skipping the logo before it
			// has been shown.
			if (isLogoStarted && !isSkippedLogo)
			{
				isSkippedLogo = true;
			}
			if (!PlayVideo.isDone && isVideoStarted && !isSkippedVideo)
			{
				videoObj.SendMessage("Skip", SendMessageOptions.DontRequireReceiver);
				isSkippedVideo = true;
			}
		}
	}

	public virtual void Main()
	{
	}
}
