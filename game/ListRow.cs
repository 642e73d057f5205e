/*
 * Holds one row's UI references and index, placed by List.Create and filled by Populate.
 */
using UnityEngine;
using UnityEngine.UI;

public class ListRow : MonoBehaviour
{
	public Text nameLabel;
	public Text descLabel;
	public Text countLabel;
	public Text buttonLabel;
	public Button button;
	
	public RectTransform rectTrans;
	
	public int index = 0;

	public Image image;
}
