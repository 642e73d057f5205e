/*
 * Replays the object's default Animation clip from its start every time the object is enabled,
 * using the component cached in Awake.
 */
using UnityEngine;

[System.Serializable]
public class GUIAnimOnWake : MonoBehaviour  {
	
//// PRIVATE /////////////////////////////////////////////////////////////////////

private Animation animationComponent;

public void Awake () { animationComponent = GetComponent<Animation>(); }

public void OnEnable ()
{
	animationComponent[animationComponent.clip.name].time = 0;
	animationComponent.Play(animationComponent.clip.name);
}
}
