/// <summary>
/// Spawns character prefabs from Resources under this object, attaches accessory models to each
/// one's head and back controls, and records every renderer with its starting materials, so the
/// shown model, tint and accessory can be switched later. Start launches Load, which picks the set:
/// every character at one level, a single character, or both evolution levels of the parent
/// Player's clan. The switching methods index the arrays that LoadCharacters builds, so it has to
/// run first, and isLoaded limits it to a single run. currentTint and currentAccessory are kept so
/// UpdateType can reapply them to the newly shown model.
/// </summary>
[System.Serializable]
public class PlayerMesh : UnityEngine.MonoBehaviour
{
	[System.NonSerialized]
	public static int charLength = 9;

	[System.NonSerialized]
	public static int evoLength = 2;

	private UnityEngine.GameObject[] charObjs;

	private UnityEngine.Animation[] charAnims;

	private UnityEngine.GameObject[,] charAccessories;

	private UnityEngine.Renderer[,] childRenderers;

	public UnityEngine.Animation charAnimation;

	public UnityEngine.GameObject[] ctrlObjs;

	public int charNum;

	public int typeLength;

	public bool isDisabled;

	private int maxMesh;

	private int maxMaterials;

	public bool isLoaded;

	public meshStartIndex loadMeshOnStart;

	private UnityEngine.Material[,,] defaultMaterials;

	private UnityEngine.Material disabledMaterial;

	private UnityEngine.Color currentTint;

	private int currentAccessory;

	public PlayerMesh()
	{
		this.maxMesh = 20;
		this.maxMaterials = 2;
	}

	public virtual void Start()
	{
		this.StartCoroutine_Auto(this.Load());
	}

	public virtual System.Collections.IEnumerator Load()
	{
		switch (this.loadMeshOnStart)
		{
			case meshStartIndex.All:
			{
				this.LoadCharacters(0, PlayerMesh.charLength);
				this.UpdateType(0);
				this.DisableTint();
				this.UpdateAccessory(-1);
				break;
			}
			case meshStartIndex.Single:
			{
				// UpdateType(0) rewrites charNum to the array slot, so the character number is
				// saved first for the achievement lookup.
				int saveCharNum = this.charNum;
				this.LoadCharacters(this.charNum, 1);
				this.UpdateType(0);
				// Waits one frame at a time until the achievement data is loaded, because the tint
				// choice depends on it.
				while (!CharAchievements.isLoaded)
				{
					yield return null;
				}
				if (!CharAchievements.completedTasks[saveCharNum])
				{
					this.DisableTint();
				}
				else
				{
					this.UpdateTint(UnityEngine.Color.black);
				}
				this.UpdateAccessory(-1);
				break;
			}
			default:
			{
				Player playerScript = (Player) this.GetComponentInParent(typeof(Player));
				if (playerScript)
				{
					this.LoadCharacters(playerScript.charClan, PlayerMesh.evoLength);
					this.UpdateTint(playerScript.charTint);
					this.UpdateAccessory(playerScript.charAccessory);
					for (int i = 0; i < this.charObjs.Length; i++)
					{
						if (playerScript.playerCameraScript)
						{
							// Each model goes on a layer named after its camera's screen number,
							// for example PlayerMesh1 for screen 1.
							ToolsX.SetLayerRecursively(this.charObjs[i], UnityEngine.LayerMask.NameToLayer("PlayerMesh" + playerScript.playerCameraScript.screenNum));
						}
					}
					playerScript.LoadLayers();
				}
				break;
			}
		}
	}

	public virtual UnityEngine.GameObject CreateCharacter(int inChar, int inLevel)
	{
		// For example, inChar 3 and inLevel 1 load Prefabs/Characters/Char03_Level1.
		return (UnityEngine.GameObject) UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefabs/Characters/Char" + inChar.ToString("00") + "_Level" + inLevel, typeof(UnityEngine.GameObject)), this.transform.position, this.transform.rotation);
	}

	public virtual void LoadCharacters(int inNum, int inLength)
	{
		if (!this.isLoaded)
		{
			this.typeLength = inLength;
			this.charObjs = new UnityEngine.GameObject[inLength];
			this.charAnims = new UnityEngine.Animation[inLength];
			this.charAccessories = new UnityEngine.GameObject[inLength, this.maxMesh];
			this.childRenderers = new UnityEngine.Renderer[inLength, this.maxMesh];
			this.defaultMaterials = new UnityEngine.Material[inLength, this.maxMesh, this.maxMaterials];
			this.disabledMaterial = (UnityEngine.Material) UnityEngine.Resources.Load("Prefabs/Characters/Materials/CharAll_Black", typeof(UnityEngine.Material));
			for (int i = 0; i < inLength; i++)
			{
				// Up to evoLength slots hold the levels of the single character inNum; more slots
				// hold different characters at level inNum, so (0, 9) loads Char00_Level0 through
				// Char08_Level0.
				if (inLength <= PlayerMesh.evoLength)
				{
					this.charObjs[i] = this.CreateCharacter(inNum, i);
					this.CreateAccessory(i, i);
				}
				else
				{
					this.charObjs[i] = this.CreateCharacter(i, inNum);
					this.CreateAccessory(i, 0);
				}
				this.charObjs[i].transform.parent = this.transform;
				this.charAnims[i] = (UnityEngine.Animation) this.charObjs[i].GetComponent(typeof(UnityEngine.Animation));
				// The accessories were parented into the model just before this call, so their
				// renderers are collected here too and take part in tinting; the true argument
				// includes inactive ones. Each model may have at most maxMesh renderers, each with
				// at most maxMaterials materials.
				UnityEngine.Renderer[] componentsInChildren = this.charObjs[i].GetComponentsInChildren<UnityEngine.Renderer>(true);
				for (int j = 0; j < componentsInChildren.Length; j++)
				{
					this.childRenderers[i, j] = componentsInChildren[j];
					for (int k = 0; k < componentsInChildren[j].materials.Length; k++)
					{
						// Renderer.materials returns instances owned by that renderer, and these
						// instances are what UpdateTint later restores and recolors.
						this.defaultMaterials[i, j, k] = componentsInChildren[j].materials[k];
					}
				}
			}
			this.isLoaded = true;
		}
	}

	public virtual void CreateAccessory(int inChar, int inLevel)
	{
		int packNum = 0;
		UnityEngine.GameObject accessoryPack = (UnityEngine.GameObject) UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefabs/Skills/Models/CharAccessory_Level" + inLevel + "_Pack" + packNum.ToString("00"), typeof(UnityEngine.GameObject)), this.transform.position, this.transform.rotation);
		accessoryPack.transform.parent = this.transform;
		// Control objects 1 and 2 receive the Head and Back items, and the existing Skill objects
		// under them join the pack's children as candidates.
		UnityEngine.GameObject[] ctrls = ToolsX.FindEnumsInRecursiveChildren(this.charObjs[inChar], typeof(ctrlsIndex));
		UnityEngine.GameObject[] packObjs = ToolsX.ChildrenToArray(accessoryPack);
		UnityEngine.GameObject[] backSkills = ToolsX.FindNamesInRecursiveChildren(ctrls[2], "Skill", true);
		UnityEngine.GameObject[] headSkills = ToolsX.FindNamesInRecursiveChildren(ctrls[1], "Skill", true);
		UnityEngine.GameObject[] skillObjs = ToolsX.JoinObjArray(headSkills, backSkills);
		UnityEngine.GameObject[] accessoryObjs = ToolsX.JoinObjArray(packObjs, skillObjs);
		for (int i = 0; i < this.maxMesh; i++)
		{
			for (int j = 0; j < accessoryObjs.Length; j++)
			{
				// Items are matched by the two-digit number in their name, so Head03 goes into
				// slot 3 unless that slot is already taken.
				if (accessoryObjs[j].name.Contains(i.ToString("00")))
				{
					int slot = i;
					if (accessoryObjs[j].name.Contains("Back"))
					{
						while (this.charAccessories[inChar, slot])
						{
							// A second accessory with the same number takes the next free slot.
							slot++;
						}
						this.charAccessories[inChar, slot] = accessoryObjs[j];
						accessoryObjs[j].transform.parent = ctrls[2].transform;
					}
					else if (accessoryObjs[j].name.Contains("Head"))
					{
						while (this.charAccessories[inChar, slot])
						{
							slot++;
						}
						this.charAccessories[inChar, slot] = accessoryObjs[j];
						accessoryObjs[j].transform.parent = ctrls[1].transform;
					}
					accessoryObjs[j].transform.localPosition = UnityEngine.Vector3.zero;
					accessoryObjs[j].transform.localRotation = UnityEngine.Quaternion.identity;
				}
			}
		}
		// Destroying the pack also removes any of its children that were not moved onto the
		// character.
		UnityEngine.Object.Destroy(accessoryPack);
	}

	public virtual void ShowMesh(bool inBool)
	{
		for (int i = 0; i < this.maxMesh; i++)
		{
			if (this.childRenderers[this.charNum, i])
			{
				this.childRenderers[this.charNum, i].enabled = inBool;
			}
		}
	}

	/// <summary>
	/// Unlike ShowMesh, which only toggles rendering, this activates or deactivates the renderers'
	/// GameObjects on the current model, accessories included.
	/// </summary>
	public virtual void ActivateMesh(bool inBool)
	{
		for (int i = 0; i < this.maxMesh; i++)
		{
			if (this.childRenderers[this.charNum, i])
			{
				this.childRenderers[this.charNum, i].gameObject.SetActive(inBool);
			}
		}
	}

	public virtual void UpdateType(int inNum)
	{
		// An index at or past the loaded count is ignored, leaving the current model, tint and
		// accessory untouched.
		if (inNum < this.charObjs.Length)
		{
			ToolsX.SingleObjectToggle(this.charObjs[inNum], this.charObjs, true);
			this.charAnimation = this.charAnims[inNum];
			this.ctrlObjs = ToolsX.FindEnumsInRecursiveChildren(this.charObjs[inNum], typeof(ctrlsIndex));
			this.charNum = inNum;
			// Tint and accessory are reapplied because they are stored per model; after
			// DisableTint, this restores the default materials tinted black instead of the
			// disabled material.
			this.UpdateTint(this.currentTint);
			this.UpdateAccessory(this.currentAccessory);
		}
	}

	public virtual void DisableTint()
	{
		this.isDisabled = true;
		this.currentTint = UnityEngine.Color.black;
		for (int i = 0; i < this.maxMesh; i++)
		{
			if (this.childRenderers[this.charNum, i])
			{
				UnityEngine.Material[] materials = this.childRenderers[this.charNum, i].materials;
				for (int j = 0; j < this.childRenderers[this.charNum, i].materials.Length; j++)
				{
					// Every slot gets the one shared black material, and the stored defaults are
					// kept so UpdateTint can bring them back.
					materials[j] = this.disabledMaterial;
				}
				this.childRenderers[this.charNum, i].materials = materials;
			}
		}
	}

	public virtual void UpdateTint(UnityEngine.Color inTint)
	{
		this.isDisabled = false;
		this.currentTint = inTint;
		for (int i = 0; i < this.maxMesh; i++)
		{
			if (this.childRenderers[this.charNum, i])
			{
				UnityEngine.Material[] materials = this.childRenderers[this.charNum, i].materials;
				for (int j = 0; j < this.childRenderers[this.charNum, i].materials.Length; j++)
				{
					// Puts the model's own material back when another one, such as the disabled
					// material, occupies the slot, and only then sets _Color.
					if (materials[j] != this.defaultMaterials[this.charNum, i, j])
					{
						materials[j] = this.defaultMaterials[this.charNum, i, j];
					}
					materials[j].SetColor("_Color", inTint);
				}
				this.childRenderers[this.charNum, i].materials = materials;
			}
		}
	}

	public virtual void UpdateAccessory(int inAccessory)
	{
		this.currentAccessory = inAccessory;
		for (int i = 0; i < this.charObjs.Length; i++)
		{
			for (int j = 0; j < this.maxMesh; j++)
			{
				if (this.charAccessories[i, j])
				{
					// Shown only on the current model and only when the name contains the
					// two-digit number, so 5 matches names containing 05; zero or below hides them
					// all.
					this.charAccessories[i, j].SetActive(inAccessory > 0 && this.charNum == i && this.charAccessories[i, j].name.Contains(inAccessory.ToString("00")));
				}
			}
		}
	}
}
