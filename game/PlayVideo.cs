using UnityEngine;
using System.Collections;

/// <summary>
/// Sits on the intro video object. IntroManager sends Play when the video starts and Skip when
/// Start is pressed during it; isDone is true once the video has ended or was skipped.
/// </summary>
[System.Serializable]
public class PlayVideo : MonoBehaviour  {

public static bool isDone;
public float videoLength = 5;

public void Play()
{
	isDone = false;
	StopCoroutine("Playing");
	StartCoroutine("Playing");
}

public void Skip()
{
	StopCoroutine("Playing");
	isDone = true;
}

IEnumerator Playing()
{
	yield return new WaitForSeconds(videoLength);
	isDone = true;
}
}
