using UnityEngine;
using static SceneBuilder;

// Placeholder menus, to be built.
public static partial class Scenes
{
	static GameObject BuildPlayMenu() { return Menu<Animation>("Menu Play", canvas).gameObject; }
	static GameObject BuildModeMenu() { return Menu<Animation>("Menu Mode", canvas).gameObject; }
	static GameObject BuildDifficultyMenu() { return Menu<Animation>("Menu Difficulty", canvas).gameObject; }
	static GameObject BuildStagesMenu() { return Menu<Animation>("Menu Stages", canvas).gameObject; }
	static GameObject BuildLocalMenu() { return Menu<Animation>("Menu Local", canvas).gameObject; }
	static GameObject BuildPracticeMenu() { return Menu<Animation>("Menu Practice", canvas).gameObject; }
	static GameObject BuildPracticeCharacterMenu() { return Menu<Animation>("Menu PracticeCharacter", canvas).gameObject; }
	static GameObject BuildTutorialMenu() { return Menu<Animation>("Menu Tutorial", canvas).gameObject; }
	static GameObject BuildCreditsMenu() { return Menu<Animation>("Menu Credits", canvas).gameObject; }
}
