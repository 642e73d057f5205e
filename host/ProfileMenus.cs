using UnityEngine;
using static SceneBuilder;

// Placeholder menus, to be built.
public static partial class Scenes
{
	static GameObject BuildCustomMenu() { return Menu<Animation>("Menu Custom", canvas).gameObject; }
	static GameObject BuildSettingsMenu() { return Menu<Animation>("Menu Settings", canvas).gameObject; }
}
