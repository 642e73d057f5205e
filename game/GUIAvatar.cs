/*
 * Holds the profile image and name label of an avatar for other code to fill.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class GUIAvatar : MonoBehaviour  {
	
//// SHARED /////////////////////////////////////////////////////////////////////

public UnityEngine.UI.Image profileImage;
public UnityEngine.UI.Text nameLabel;
}
