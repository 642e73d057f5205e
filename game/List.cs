/*
 * Manages a fixed pool of UI rows inside a scrollable rect. Awake builds maxRows copies of
 * rowPrefab stacked downward. Each Populate overload fills the first rows from parallel arrays,
 * hides the rest and sizes listRect to fit, or shows emptyLabel when there are no names. Next and
 * Scroll move the scrollbar toward a wrapped row index.
 */
using System.Collections;
using UnityEngine;

public class List : MonoBehaviour
{
	public RectTransform listRect;
	public ListRow rowPrefab;
	
	public ListRow[] listRow;
	
	public UnityEngine.UI.Text emptyLabel;
	
	/// <summary>
	/// The Populate loops walk maxRows rows and expect the pool built in Awake; names beyond this
	/// count are never shown.
	/// </summary>
	public int maxRows = 30;
	private int rowCount = 0;
	
	public UnityEngine.UI.Scrollbar scrollBarCtrl;
	
	public int targetNum;
	public float targetScroll;
	
	void Awake()
	{
		Create(maxRows);
	}
	
	public void Create(int inNum)
	{
		listRow = new ListRow[inNum];
		
		for (int i=0; i<inNum; i++)
		{
			GameObject rowObj = (GameObject)Instantiate(rowPrefab.gameObject, rowPrefab.transform.position, rowPrefab.transform.rotation);
			// SetParent keeps the world placement, which can change local scale, hence the reset
			// to 1 below; row i then sits i prefab heights lower.
			rowObj.transform.SetParent(listRect.transform);
			
			listRow[i] = rowObj.GetComponent<ListRow>();
			
			Vector3 position = listRow[i].rectTrans.localPosition;
			position.y = -rowPrefab.rectTrans.rect.height * i;
			listRow[i].rectTrans.localPosition = position;
			listRow[i].rectTrans.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}
	}
	
	public void Next(int inDir)
	{
		targetNum += inDir;
		
		// The index wraps over every pooled row, not just the shown ones: with 30 rows, stepping
		// -1 from 0 gives 29.
		targetNum = (int)Mathf.Repeat(targetNum, listRow.Length);
		
		// Stopping by name only halts a coroutine that was started by name, so Scroll is started
		// with a string.
		StopCoroutine("Scroll");
		StartCoroutine("Scroll", targetNum);
	}
	
	public IEnumerator Scroll(float inTarget)
	{
		// Row 0 of 30 targets about 0.033 and row 29 targets 1. The value moves at 2 per second,
		// and MoveTowards lands exactly on the target, so the loop ends.
		targetScroll = (inTarget + 1) / listRow.Length;
		
		while (scrollBarCtrl.value != targetScroll)
		{
			scrollBarCtrl.value = Mathf.MoveTowards(scrollBarCtrl.value, targetScroll, Time.deltaTime * 2);
			yield return null;
		}
	}
	
	private void SetListHeight(float inHeight)
	{
		Vector2 size = listRect.sizeDelta;
		size.y = inHeight;
		listRect.sizeDelta = size;
	}
	
	private void ResetRowOffsets(ListRow inRow)
	{
		// Zeroing the horizontal offsets puts the row's left and right edges on its anchors.
		Vector2 offsetMin = inRow.rectTrans.offsetMin;
		offsetMin.x = 0;
		inRow.rectTrans.offsetMin = offsetMin;
		
		Vector2 offsetMax = inRow.rectTrans.offsetMax;
		offsetMax.x = 0;
		inRow.rectTrans.offsetMax = offsetMax;
	}
	
	public void Populate(int[] inIDs, string[] inNames, int[] indexes, Sprite[] sprites)
	{
		// Every array must be at least as long as inNames, up to maxRows. The count label shows
		// the ID and the description shows the index. A null sprite keeps the row's previous
		// image.
		if (inNames.Length > 0)
		{
			for (int i=0; i<maxRows; i++)
			{
				if (i < inNames.Length)
				{
					listRow[i].gameObject.SetActive(true);
					SetListHeight(rowPrefab.rectTrans.rect.height * (i+1));
					
					ResetRowOffsets(listRow[i]);
					
					listRow[i].nameLabel.text = inNames[i];
					if (listRow[i].countLabel)
						listRow[i].countLabel.text = inIDs[i].ToString();
					
					if (listRow[i].descLabel)
						listRow[i].descLabel.text = indexes[i].ToString();
					
					listRow[i].index = indexes[i];
					
					if (sprites[i])
						listRow[i].image.sprite = sprites[i];
				}
				else
				{
					listRow[i].gameObject.SetActive(false);
				}
			}
			
			emptyLabel.gameObject.SetActive(false);
		}
		else
		{
			// An empty list is cleared only while the empty label is hidden; if it already shows,
			// nothing changes.
			if (!emptyLabel.gameObject.activeSelf)
			{
				emptyLabel.gameObject.SetActive(true);
				
				SetListHeight(0);
				
				for (int k=0; k<maxRows; k++)
				{
					listRow[k].gameObject.SetActive(false);
				}
			}
		}
	}
	
	public void Populate(string[] inNames, int[] indexes, Sprite[] sprites)
	{
		if (inNames.Length > 0)
		{
			for (int i=0; i<maxRows; i++)
			{
				if (i < inNames.Length)
				{
					listRow[i].gameObject.SetActive(true);
					SetListHeight(rowPrefab.rectTrans.rect.height * (i+1));
					
					ResetRowOffsets(listRow[i]);
					
					listRow[i].nameLabel.text = inNames[i];
					if (listRow[i].countLabel)
						listRow[i].countLabel.text = (i+1).ToString() + ".";
					
					if (listRow[i].descLabel)
						listRow[i].descLabel.text = indexes[i].ToString();
					
					listRow[i].index = indexes[i];
					
					if (sprites[i])
						listRow[i].image.sprite = sprites[i];
				}
				else
				{
					listRow[i].gameObject.SetActive(false);
				}
			}
			
			emptyLabel.gameObject.SetActive(false);
		}
		else
		{
			if (!emptyLabel.gameObject.activeSelf)
			{
				emptyLabel.gameObject.SetActive(true);
				
				SetListHeight(0);
				
				for (int k=0; k<maxRows; k++)
				{
					listRow[k].gameObject.SetActive(false);
				}
			}
		}
	}
	
	public void Populate(string[] inNames, int[] inCount)
	{
		if (inNames.Length > 0)
		{
			for (int i=0; i<maxRows; i++)
			{
				if (i < inNames.Length)
				{
					listRow[i].gameObject.SetActive(true);
					// Ends at N rows high.
					SetListHeight(rowPrefab.rectTrans.rect.height * (i+1));
					
					ResetRowOffsets(listRow[i]);
					
					listRow[i].nameLabel.text = inNames[i];
					// descLabel must be assigned in this overload.
					listRow[i].descLabel.text = inCount[i].ToString();
				}
				else
				{
					listRow[i].gameObject.SetActive(false);
				}
			}
			
			emptyLabel.gameObject.SetActive(false);
		}
		else
		{
			if (!emptyLabel.gameObject.activeSelf)
			{
				emptyLabel.gameObject.SetActive(true);
				
				SetListHeight(0);
				
				for (int k=0; k<maxRows; k++)
				{
					listRow[k].gameObject.SetActive(false);
				}
			}
		}
	}
	
	public void Populate(string[] inNames, string[] inDesc)
	{
		if (inNames.Length > 0)
		{
			for (int i=0; i<maxRows; i++)
			{
				if (i < inNames.Length)
				{
					listRow[i].gameObject.SetActive(true);
					// The height uses i + 2, which leaves one spare row: 3 names give 5 rows of
					// height.
					SetListHeight(rowPrefab.rectTrans.rect.height * (i+2));
					
					ResetRowOffsets(listRow[i]);
					
					listRow[i].nameLabel.text = inNames[i];
					listRow[i].descLabel.text = inDesc[i];
					listRow[i].index = i;
				}
				else
				{
					listRow[i].gameObject.SetActive(false);
				}
			}
			
			emptyLabel.gameObject.SetActive(false);
		}
		else
		{
			if (!emptyLabel.gameObject.activeSelf)
			{
				emptyLabel.gameObject.SetActive(true);
				
				SetListHeight(0);
				
				for (int k=0; k<maxRows; k++)
				{
					listRow[k].gameObject.SetActive(false);
				}
			}
		}
	}
	
	public void Populate(string[] inNames, int[] inCount, bool[] inBool)
	{
		if (inNames.Length > 0)
		{
			for (int i=0; i<maxRows; i++)
			{
				if (i < inNames.Length)
				{
					SetListHeight(rowPrefab.rectTrans.rect.height * (i+1));
					
					ResetRowOffsets(listRow[i]);
					
					listRow[i].nameLabel.text = inNames[i];
					listRow[i].descLabel.text = inCount[i].ToString();
					
					listRow[i].gameObject.SetActive(true);
					// The matching flag enables or disables each row's button.
					listRow[i].button.interactable = inBool[i];
				}
				else
				{
					listRow[i].gameObject.SetActive(false);
				}
			}
			
			emptyLabel.gameObject.SetActive(false);
		}
		else
		{
			if (!emptyLabel.gameObject.activeSelf)
			{
				emptyLabel.gameObject.SetActive(true);
				
				SetListHeight(0);
				
				for (int k=0; k<maxRows; k++)
				{
					listRow[k].gameObject.SetActive(false);
				}
			}
		}
	}
}
