/*
 * Checks PlayerDataX's stored defaults: AI presets written as comma-separated strings and scaled
 * by the static difficultyScale, and CleanData's repair of a saved row.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

public class PlayerDataTests : EngineTest
{
	static float[] Parse(string csv) { return ToolsX.FloatArrayParse(csv); }

	[Fact]
	public void AiPresetsFollowTheLevelAndTheMenuDifficultyScale()
	{
		PlayerDataX.difficultyScale = 1f;
		float[] medium = Parse(PlayerDataX.DefaultAI(0));
		Assert.Equal(16, medium.Length);
		Assert.Equal(0.4f, medium[(int)aiIndex.UpSelect]);
		Assert.Equal(4.2f, medium[(int)aiIndex.ReloadTime]);
		Assert.Equal(0.45f, Parse(PlayerDataX.DefaultAI(1))[(int)aiIndex.UpSelect]);
		Assert.Equal(0.95f, Parse(PlayerDataX.BossAI(0))[(int)aiIndex.UpSelect]);
		// Boss level 9 gives a preset of all zeros.
		Assert.All(Parse(PlayerDataX.BossAI(9)), v => Assert.Equal(0f, v));

		// God (1.5) raises every value but the reload time, which it shortens.
		PlayerDataX.difficultyScale = 1.5f;
		float[] god = Parse(PlayerDataX.DefaultAI(0));
		// 0.4 × 1.5 gives 0.6, while the reload time of 4.2 is halved to 2.1. The values are
		// compared to four places because float products are inexact.
		Assert.Equal(0.6f, god[(int)aiIndex.UpSelect], 4);
		Assert.Equal(2.1f, god[(int)aiIndex.ReloadTime], 4);
		// The scale is static, so it is put back for later tests.
		PlayerDataX.difficultyScale = 1f;
	}

	[Fact]
	public void CleanDataRepairsARowWhoseAiOrRecordStringsDoNotFit()
	{
		string[] row = PlayerDataX.Default();
		row[(int)charIndex.Name] = "Ann";
		row[(int)charIndex.AI] = "0.1,0.2";
		row[(int)charIndex.Rec] = "";
		string[] clean = PlayerDataX.CleanData(row);
		Assert.Equal("Ann", clean[(int)charIndex.Name]);
		// Two AI values where sixteen belong, and an empty record string, both fall back to the
		// defaults while the name is kept. A one-field row is replaced whole.
		Assert.Equal(PlayerDataX.DefaultAI(0), clean[(int)charIndex.AI]);
		Assert.Equal(PlayerDataX.DefaultRec(), clean[(int)charIndex.Rec]);
		Assert.Equal(PlayerDataX.Default(), PlayerDataX.CleanData(new[] { "short" }));
	}
}
