/*
 * Shows or hides a star. Show activates the object, clamps the index into the five atlas entries,
 * loads that atlas and plays the show animation. Hide plays the hide animation, waits for its
 * length, then deactivates the object.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Star
  :
  MonoBehaviour
{
  public Animation animComponent;
  public GUIAtlas atlas;
  private int[] atlasIndexs;

  public Star()
  {
    atlasIndexs = new int[]{
      120,
      125,
      130,
      135,
      300
    };
  }

  public virtual void Show(int inNum)
  {
    gameObject.SetActive(true);
    // For example, 7 is clamped to 4 and -1 to 0.
    inNum = Mathf.Clamp(inNum, 0, atlasIndexs.Length - 1);
    atlas.LoadAtlas(atlasIndexs[inNum]);
    animComponent.Play("ShowStarPlacing");
  }

  public virtual IEnumerator Hide()
  {
    animComponent.Play("HideStarPlacing");
    yield return new WaitForSeconds(animComponent["HideStarPlacing"].length);
    gameObject.SetActive(false);
  }

  public virtual void Main()
  {
  }
}
