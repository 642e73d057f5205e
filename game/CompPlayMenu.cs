/*
 * When enabled, connects and sets up a competitive room, then reopens the menu three entries back
 * in MainManager's history and removes those three entries from it.
 */
using UnityEngine;
using System;

[Serializable]
public class CompPlayMenu : MonoBehaviour
{
	private MainManager mainManager;
	
	public virtual void Awake ()
	{
		mainManager = (MainManager)FindObjectOfType(typeof(MainManager));
	}
	
	public virtual void  OnEnable ()
	{
	    PhotonX.Connect();
	    PhotonX.CompRoom(false);
	    mainManager.MenuOpen((menuIndex)MainManager.prevMenus[MainManager.prevMenus.Length - 3]);
	    MainManager.prevMenus = ToolsX.RemoveLastFromIntArray(MainManager.prevMenus, 3);
	    mainManager.prevMenu = MainManager.prevMenus;
	}
	
	public virtual void  Main ()
	{

	}
}
