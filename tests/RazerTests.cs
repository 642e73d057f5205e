/*
 * Checks the keyboard colours that RazerX writes through Colore for a player's controls.
 */
using Corale.Colore.Core;
using Corale.Colore.Razer.Keyboard;
using UnityEngine;
using Xunit;
using Color = Corale.Colore.Core.Color;

public class RazerTests : EngineTest
{
	[Fact]
	public void APlayersKeysTakeItsColourAndItsActionKeysATenth()
	{
		new GameObject("RazerX").AddComponent<RazerX>();
		RazerX.AssignControls(1, 0);
		IKeyboard keyboard = Keyboard.Instance;
		Assert.Equal(Color.Blue, keyboard[Key.W]);
		Assert.Equal(Color.Blue, keyboard[Key.D]);
		// Action keys get a tenth of the player's colour, blue 1 becomes 0.1, and keys outside the
		// player's set stay black.
		Assert.Equal(new Color(0, 0, 0.1), keyboard[Key.G]);
		Assert.Equal(Color.Black, keyboard[Key.Up]);
	}

	[Fact]
	public void ASceneWithItsOwnRazerXKeepsThePlayersKeys()
	{
		new GameObject("RazerX").AddComponent<RazerX>();
		RazerX.AssignControls(1, 0);
		// A second RazerX, as a scene with its own would add, must keep the colours the first one
		// assigned.
		new GameObject("RazerX").AddComponent<RazerX>();
		RazerX.TutorialControlColor(1, 0);
		Assert.Equal(Color.Blue, Keyboard.Instance[Key.W]);
	}
}
