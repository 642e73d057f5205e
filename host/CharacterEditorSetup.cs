using System;
using UnityEngine;
using static SceneBuilder;

// The character editor of the Custom menu and of each character select: a camera rig carrying GUICharacterEditor with every part its fields name: the PlayerMesh (loads all characters),
// select image and button, labels, atlases, the accessory [0], tint [1] and profile [2] carousels (each under its own
// parent, tagged as CarouselInput tells them apart, reporting to the rig), four stat bars and the clan buttons. The
// caller makes it inactive where its menu opens it; the menu's code sets guiMainControl. The character prefab
// placeholders get the parts PlayerMesh looks up in them (an Animation and the ctrlsIndex children).
public static class CharacterEditorSetup
{
	public static GUICharacterEditor Build(string name, GameObject parent)
	{
		CharacterPrefabs();
		GameObject rig = Obj(name, parent);
		Camera camera = rig.AddComponent<Camera>();
		GUICharacterEditor editor = rig.AddComponent<GUICharacterEditor>();
		editor.playerMeshScript = Add<PlayerMesh>("Player Mesh", rig);
		editor.playerMeshScript.loadMeshOnStart = meshStartIndex.All;
		editor.imgSelect = Obj("Img Select", rig);
		editor.imgSelectRenderer = editor.imgSelect.AddComponent<MeshRenderer>();
		editor.selectButton = Add<GUIButton>("Btn Select", rig);
		editor.selectButtonRenderer = editor.selectButton.gameObject.AddComponent<MeshRenderer>();
		Add<TextMesh>("Text Select", editor.selectButton.gameObject);
		editor.imgController = Add<MeshFilter>("Img Controller", rig).gameObject.AddComponent<GUIAtlas>();
		editor.imgNextButton = Add<MeshFilter>("Img Next Button", rig).gameObject.AddComponent<GUIAtlas>();
		editor.labelPressTo = Add<TextMesh>("Text Press To Continue", rig);
		editor.labelReady = Add<TextMesh>("Text Ready", rig);
		editor.labelName = Add<TextMesh>("Label Name", rig);
		string[] tags = { "GUIStyleCarousel", "GUIColorCarousel", "GUIProfileCarousel" };
		int[] counts = { 6, 20, 0 }; // accessories, one per GameData colour swatch, profiles added from PlayerPrefs
		editor.carouselScripts = new GUICarousel[tags.Length];
		for (int i = 0; i < tags.Length; i++)
		{
			GUICarousel carousel = Add<GUICarousel>("Carousel", Obj(tags[i].Substring(3), rig));
			carousel.tag = tags[i];
			carousel.create = counts[i];
			carousel.guiButtons = new GUIButton[0];
			carousel.guiMainControl = rig;
			carousel.cameraComponent = camera;
			carousel.center = Obj("Center", carousel.gameObject).transform;
			GameObject prefab = Obj("Prefab", carousel.gameObject);
			prefab.SetActive(false);
			GUIButton slot = Add<GUIButton>("0", prefab);
			Add<TextMesh>("Label", slot.gameObject);
			Obj("Lock", slot.gameObject).SetActive(false);
			carousel.prefab = prefab.transform;
			editor.carouselScripts[i] = carousel;
		}
		editor.statBars = new GUIBar[4];
		for (int i = 0; i < editor.statBars.Length; i++)
		{
			editor.statBars[i] = Add<GUIBar>("Bar " + (statsIndex)(i + 1), rig);
			editor.statBars[i].barIndicator = Obj("Indicator", editor.statBars[i].gameObject);
		}
		editor.btnClanLeft = Obj("Btn Player Left", rig);
		editor.btnClanRight = Obj("Btn Player Right", rig);
		return editor;
	}

	// The character models PlayerMesh loads by Resources path are art: blank placeholders, given the Animation and
	// the ctrlsIndex attach points (head and back take the accessories) that the mesh code looks up.
	static void CharacterPrefabs()
	{
		for (int i = 0; i < PlayerMesh.charLength; i++)
			for (int level = 0; level < PlayerMesh.evoLength; level++)
			{
				GameObject prefab = (GameObject)Resources.Load("Prefabs/Characters/Char" + i.ToString("00") + "_Level" + level, typeof(GameObject));
				if (prefab.transform.childCount > 0) continue;
				prefab.AddComponent<Animation>();
				foreach (string part in Enum.GetNames(typeof(ctrlsIndex))) Obj(part, prefab);
			}
	}
}
