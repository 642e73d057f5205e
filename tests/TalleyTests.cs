/*
 * Checks TalleyX's five-slot win counts stored under PlayerWins.
 */
using UnityEngine;
using Xunit;

public class TalleyTests : EngineTest
{
	[Fact]
	public void WinsAreCountedPerPlayerAndKeptInPlayerPrefs()
	{
		TalleyX.ResetWinsTalley();
		TalleyX.AddToWinsTalley(2);
		TalleyX.AddToWinsTalley(2);
		TalleyX.AddToWinsTalley(0);
		// 7 is outside the five slots, so nothing is added and the current tally is returned.
		Assert.Equal(new[] { 1, 0, 2, 0, 0 }, TalleyX.AddToWinsTalley(7));
		// Resetting player 2 clears only that slot.
		Assert.Equal(new[] { 1, 0, 0, 0, 0 }, TalleyX.ResetPlayersTalley(2));
		Assert.Equal(new[] { 1, 0, 0, 0, 0 }, PlayerPrefsX.GetIntArray("PlayerWins"));
	}
}
