/*
 * Holds the two text labels that GUIListManager fills for its popup panels.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class GUIListNotice : MonoBehaviour
{	
	public Text titleLabel;
	public Text descLabel;

	public virtual void Main (){}
}
