/*
 * Shows this object only when the first controller is a joystick rather than a keyboard type. For
 * PS4, XBox or Steam pads it then waits each frame until the attached GUIAtlas has index equal to
 * currentIndex before swapping in controller icons. In the keyboard case, deactivating the object
 * also stops this coroutine in Unity.
 */
using UnityEngine;

[System.Serializable]
public class GUICustomOS : MonoBehaviour
{
	/// <summary>
	/// Runs as a coroutine so the icon swap can wait across frames.
	/// </summary>
	void Start() { StartCoroutine(LoadAtlas()); }
	System.Collections.IEnumerator LoadAtlas()
	{
		GamepadX.LoadJoysticks();
		GUIAtlas guiAtlasScript = (GUIAtlas)GetComponent(typeof(GUIAtlas));
		//if no controller...
		if(GamepadX.controllerTypes[0] == (int)controllerIndex.KB0 || GamepadX.controllerTypes[0] == (int)controllerIndex.KB1 || GamepadX.joystickCount == 0) 
			gameObject.SetActive(false);
		else 
			gameObject.SetActive(true);

		//if PS4 controller...
		if(GamepadX.controllerTypes[0] == (int)controllerIndex.PS4 && guiAtlasScript)
		{
			while(guiAtlasScript.index != guiAtlasScript.currentIndex) yield return null;
			GamepadX.CustomIcon(guiAtlasScript, controllerIndex.PS4);
		}
		//if XBox controller...
		if(GamepadX.controllerTypes[0] == (int)controllerIndex.XBox || GamepadX.controllerTypes[0] == (int)controllerIndex.Steam) 
			if(guiAtlasScript)
			{
				while(guiAtlasScript.index != guiAtlasScript.currentIndex) yield return null;
				// Steam controllers share the XBox icon set.
				GamepadX.CustomIcon(guiAtlasScript, controllerIndex.XBox);
			}
	}
}
