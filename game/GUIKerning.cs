/*
 * Applies ToolsX.ObjectKerning once on Awake to kernObjs with kernAmmount.
 */
using System;
using UnityEngine;

[Serializable]
public class GUIKerning : MonoBehaviour
{
	public float kernAmmount;

	public GameObject[] kernObjs;

	public GUIKerning()
	{
	}

	public virtual void Awake()
	{
		ToolsX.ObjectKerning(kernObjs, kernAmmount);
	}

	public virtual void Main()
	{
	}
}
