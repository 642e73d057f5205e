using UnityEngine;

[System.Serializable]
public class GUIHide : MonoBehaviour 
{	
	//quick hide function for gui menu buttons
	public void hideMenu() { this.gameObject.SetActive(false); }
}
