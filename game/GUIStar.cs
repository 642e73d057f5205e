/*
 * Pops up a star with a counting prize label and flies the star away when its button is pressed.
 * PopUpStar plays a sound, resets the star under resetTargetTransform, plays "ShowStar", waits one
 * second and then counts the label up to the prize. ButtonInput starts HideStar only for "Btn
 * Star". HideStar moves the star under animTargetTransform, shrinks it toward that parent's origin
 * and deactivates it.
 */
using System.Collections;
using UnityEngine;

public class GUIStar : MonoBehaviour
{
	public Animation starAnimation;
	public TextMesh prizeLabel;
	public Transform animTargetTransform;
	public Transform resetTargetTransform;
	
	public AudioSource audioComponent;
	
	private bool isDisplay;
	
	public IEnumerator PopUpStar(int inPrize)
	{
		isDisplay = true;
		
		AudioPlayer.PlaySound((int)soundIndex.GreatJob);
		
		starAnimation.transform.parent = resetTargetTransform;
		starAnimation.transform.localPosition = Vector3.zero;
		starAnimation.transform.localScale = new Vector3(1,1,1);
		
		starAnimation.gameObject.SetActive(true);
		starAnimation.enabled = true;
		
		starAnimation["ShowStar"].time = 0;
		
		starAnimation.Play("ShowStar");
		
		prizeLabel.text = "+ 0 pts";
		
		float countingPrize		= 0;
		// The count grows by inPrize / 200 each frame, so it takes 200 frames at any prize; 500
		// points rise 2.5 per frame. The clamp stops exactly on inPrize, and a prize of 0 or less
		// skips the loop.
		float countPrizeSpeed	= inPrize / 200.0f;
		int displayPrize		= 0;
		
		float now				= Time.time;
		int previousPrize		= 0;
		
		yield return new WaitForSeconds(1);
		
		while (countingPrize < inPrize)
		{
			countingPrize = Mathf.Clamp(countingPrize + countPrizeSpeed, 0, inPrize);
			displayPrize = (int)countingPrize;
			
			prizeLabel.text = "+ " + displayPrize + " pts";
			
			if (Time.time > (now + 0.1f) && previousPrize != displayPrize)
			{
				previousPrize = displayPrize;
				now = Time.time;
			}
			
			yield return null;
		}
		
		starAnimation.enabled = false;
	}
	
	public void ButtonInput(GUIButton otherComponent)
	{
		string buttonName = otherComponent.gameObject.name;
		
		if (buttonName == "Btn Star")
			StartCoroutine(HideStar());
	}
	
	public IEnumerator HideStar()
	{
		isDisplay = false;
		
		if (starAnimation.gameObject.activeSelf)
		{
			starAnimation.enabled = false;
			
			if (starAnimation.gameObject.activeSelf)
			{
				// Setting parent keeps the world position, so the flight starts where the star was
				// shown.
				starAnimation.transform.parent = animTargetTransform;
				float startTime = Time.time;
				
				float targetHeight = starAnimation.transform.localPosition.y + 3.5f;
				while (Time.time < startTime + 1)
				{
					if (Time.time < startTime + 0.25f)
					{
						Vector3 position = starAnimation.transform.localPosition;
						position.y = Mathf.Lerp(starAnimation.transform.localPosition.y, targetHeight, Time.deltaTime * 6);
						starAnimation.transform.localPosition = position;
					}
					
					starAnimation.transform.localPosition = Vector3.MoveTowards(starAnimation.transform.localPosition, Vector3.zero, 15 * Time.deltaTime);
					
					// Scale follows the local height capped to 0–2, so the star shrinks as it
					// nears the parent's origin.
					float scaleTarget = Mathf.Clamp(starAnimation.transform.localPosition.y, 0, 2);
					starAnimation.transform.localScale = new Vector3(scaleTarget, scaleTarget, scaleTarget);
					
					yield return null;
				}
				
				starAnimation.gameObject.SetActive(false);
			}
		}
	}
}
