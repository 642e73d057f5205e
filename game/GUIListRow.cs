/*
 * One achievement row with a progress slider, labels, and lock and complete icons. Complete shows
 * one icon and hides the other, and Start resets the row to locked.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class GUIListRow : MonoBehaviour
{	
	public Slider progressBar;
	public Text titleLabel;
	public Text descLabel;
	public RectTransform rectTransform;
	public Image lockImage;
	public Image completeImage;
	
	public virtual void Start (){
		Complete(false);
	}

	public virtual void  Complete (bool inBool){
		lockImage.gameObject.SetActive(!inBool);
		completeImage.gameObject.SetActive(inBool);
	}
	
	public virtual void Main (){}
}
