/*
 * Keeps a pool of collectable treasure items placed on empty platforms, and a storage point above
 * the goal platform. Start needs a GameManager in the scene: it finds it, builds the storage, then
 * spawns the first batch. CheckItemsInStorage counts the items not yet stored and tops the pool up
 * when few remain. CreateItems grows collectObjs and places each new item through NextPlatform and
 * GetPlatform.
 */
using System;
using UnityEngine;

[Serializable]
public class GameCollectManager : MonoBehaviour
{
	public GameManager gameManagerScript;
	public int addItems;
	public int totalItems;
	public int lowItemsCount;
	public int maxCarryItems;
	public GameObject[] collectObjs;
	public int heightLimit;
	public int goalCount;
	public Transform goalStorage;
	
	/// <summary>
	/// With these defaults, the first batch is 30 items, and a refill happens when fewer than 15
	/// remain outside storage, so each refill adds 30 - 15 = 15.
	/// </summary>
	public GameCollectManager ()
	{
		this.addItems = 30;
		this.lowItemsCount = 15;
		this.maxCarryItems = 10;
		this.heightLimit = -15;
		this.goalCount = 30;
	}
	
	public virtual void Start ()
	{
		this.gameManagerScript = (GameManager)UnityEngine.Object.FindObjectOfType(typeof(GameManager));
		this.CreateStorage();
		this.CreateItems(this.addItems);
	}
	
	public virtual void CreateStorage ()
	{
		this.goalStorage = new GameObject().transform;
		// The storage sits 12 units above the goal platform. This reads gameManagerScript, so it
		// must run after the lookup in Start.
		this.goalStorage.position = (this.gameManagerScript.goalPlatform.position + new Vector3(((float)0), ((float)12), ((float)0)));
		this.goalStorage.gameObject.name = "Goal Storage";
	}
	
	public virtual void CheckItemsInStorage ()
	{
		// Items under goalStorage count as stored. For example, with 30 items and 20 stored, 10
		// remain outside, which is below 15, so 15 more are spawned and totalItems becomes 45.
		int itemsOutsideGoal = this.totalItems - this.goalStorage.childCount;
		if (itemsOutsideGoal < this.lowItemsCount)
			this.CreateItems(this.addItems - this.lowItemsCount);
	}
	
	public virtual void CreateItems ( int inNum )
	{
		// collectObjs is replaced by a larger array with the old entries copied in order, so
		// existing indices stay put and each new item's Collect id equals its array index.
		int oldLength = this.totalItems;
		this.totalItems += inNum;
		GameObject[] grownItems = new GameObject[this.totalItems];
		if (oldLength > 0)
		{
			for (int i = 0; i < oldLength; i++)
				grownItems[i] = this.collectObjs[i];
		}
		this.collectObjs = grownItems;
		for (int i = oldLength; i < this.totalItems; i++)
		{
			this.collectObjs[i] = (GameObject)UnityEngine.Object.Instantiate((GameObject)Resources.Load("Prefabs/Props/Treasure", typeof(GameObject)), Vector3.zero, Quaternion.identity);
			this.NextPlatform(this.collectObjs[i].transform);
			Collect collect = (Collect)this.collectObjs[i].AddComponent(typeof(Collect));
			collect.id = i;
		}
	}
	
	/// <summary>
	/// Draws from GetFreePlatform until a platform has y at or below heightLimit. After
	/// platformsLength * 5 draws it stops and returns the last draw, whatever its height.
	/// </summary>
	public virtual int GetPlatform ()
	{
		int tries = 0;
		int selectedPlat = 0;
		while (true)
		{
			selectedPlat = this.gameManagerScript.GetFreePlatform();
			tries++;
			if (tries > this.gameManagerScript.platformsLength * 5)
			{
				break;
			}
			if (!(this.gameManagerScript.platforms[selectedPlat].position.y > ((float)this.heightLimit)))
			{
				break;
			}
		}
		return selectedPlat;
	}
	
	/// <summary>
	/// Returns the index of the first platform with no children whose distance from inPos is
	/// strictly between min and max, or -1 if there is none.
	/// </summary>
	public virtual int GetNearPlatform ( Vector3 inPos, float min, float max )
	{
		int resultValue = -1;
		float dist;
		for (int i = 0; i < this.gameManagerScript.platformsLength; i++)
		{
			if (this.gameManagerScript.platforms[i].childCount == 0)
			{
				dist = Vector3.Distance(inPos, this.gameManagerScript.platforms[i].position);
				if (!(dist <= min || dist >= max))
				{
					resultValue = i;
					break;
				}
			}
		}
		return resultValue;
	}
	
	public virtual void NextPlatform ( Transform inTransform )
	{
		inTransform.parent = this.gameManagerScript.platforms[this.GetPlatform()].transform;
		inTransform.localPosition = Vector3.zero;
	}
	
	public virtual void Main ()
	{
	}
}
