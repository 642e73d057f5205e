using UnityEngine;
using static SceneBuilder;

// Placeholder menus, to be built.
public static partial class Scenes
{
	static GameObject BuildOnlineCharacterMenu() { return Menu<Animation>("Menu OnlineCharacter", canvas).gameObject; }
	static GameObject BuildOnlineMenu() { return Menu<Animation>("Menu Online", canvas).gameObject; }
	static GameObject BuildOnlineStageMenu() { return Menu<Animation>("Menu OnlineStage", canvas).gameObject; }
	static GameObject BuildCompMenu() { return Menu<Animation>("Menu Comp", canvas).gameObject; }
	static GameObject BuildCompCharacterMenu() { return Menu<Animation>("Menu CompCharacter", canvas).gameObject; }
	static GameObject BuildCompPlayMenu() { return Menu<Animation>("Menu CompPlay", canvas).gameObject; }
}
