/*
 * Slides one indicator per player toward that player's chosen item. OnEnable resets every choice
 * to item 0 and shows only labels whose text matches the localized "Text New" or "Text Unlocked".
 * SelectTarget and NextTarget change the choices, and Update animates the indicators toward them.
 */
using UnityEngine;

public class GUISelector : MonoBehaviour
{
	public int[] selects;
	public MeshRenderer[] selectorIndicators;
	private int selectorLength;
	
	public float offset;
	public GameObject[] selectionItems;
	
	public TextMesh[] labels;
	public PlayerMesh[] playerMeshs;
	
	public GameObject[] imageNews;
	
	void OnEnable()
	{
		selectorLength = selectorIndicators.Length;
		selects = new int[selectorLength];
		
		for (int i=0; i < selectionItems.Length; i++)
		{
			labels[i].gameObject.SetActive(false);
			
			if (labels[i].text == LanguageX.GetText("Text New") || labels[i].text == LanguageX.GetText("Text Unlocked"))
				labels[i].gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// The sideways spread uses integer division: 3 indicators with offset 0.5 sit at -0.5, 0 and
	/// 0.5 around their item.
	/// </summary>
	void Update()
	{
		// Move the selectors towards their selected items
		for (int i=0; i < selectorLength; i++)
			selectorIndicators[i].transform.position = Vector3.Lerp(selectorIndicators[i].transform.position, selectionItems[selects[i]].transform.position + new Vector3(offset * i - selectorLength/2 * offset, 0,0), Time.deltaTime * 15);
	}
	
	public void SelectTarget(int inPlayer, int inSelect)
	{
		selects[inPlayer] = inSelect;
	}
	
	public void NextTarget(int inPlayer, int inSelect)
	{
		// Repeat wraps both ways: with 4 items, stepping -1 from 0 gives 3.
		selects[inPlayer] = (int)Mathf.Repeat(selects[inPlayer] + inSelect, selectionItems.Length);
	}
}
