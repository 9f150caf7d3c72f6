/*
 * Plays levels in the player process through Play scripts and checks the printed looks: the start,
 * per-block scoring and combo, ring and level completion, boss levels, generated levels and
 * rotation curves. Play.Looks cuts the output at each look, so looks[n] also holds whatever was
 * printed after the n-th look until the next one.
 */
using UnityEngine;
using Xunit;

public class LevelTests
{
	/// <summary>
	/// Four shots of two blocks each clear a ring of eight blocks, and the first tap only lines up
	/// if the caller has waited for the right moment.
	/// </summary>
	private static readonly string[] ClearRing = Play.Script("tap", Play.NextShot, Play.NextShot, Play.NextShot);

	[Fact]
	public void StartPlaysTheLogoThenLevelOneWithABallReady()
	{
		using (Play play = new Play())
		{
			string[] looks = Play.Looks(play.Run("wait 1", "look", "wait 2", "look"));
			Assert.Contains("animation: Logo", looks[0]);
			Assert.Contains("sound: INTRO", looks[0]);
			Assert.Contains("sound: MENU", looks[0]);
			Assert.Contains("3D: \n", looks[1]);
			foreach (string shown in new[] { "LevelText: Level 1", "CurrentScoreText: 0", "BestScoreText: Best: 0", "LevelProgressBar: 0%", "[PauseButton]", "3D: Block(Clone) [Cube] x8, Ball(Clone) x1" })
			{
				Assert.Contains(shown, looks[2]);
			}
		}
	}

	[Fact]
	public void EachBlockOfAShotScoresTheLevelTimesItsHitCount()
	{
		using (Play play = new Play())
		{
			play.Save("{\"GameLevel\":2}");
			string look = Play.Looks(play.Run(Play.FirstShot, "wait 0.3", "look"))[1];
			// At level 2 each block scores the level times its hit count in the shot: 2 × 1 = 2,
			// then 2 × 2 = 4, making 6.
			Assert.Contains("ScoreText: +2\nScoreText: +4", look);
			Assert.Contains("CurrentScoreText: 6", look);
			Assert.Contains("LevelProgressBar: 8%", look);
			Assert.Contains("Block(Clone) [Cube] x6", look);
			Assert.Contains("Piece [Cube] x8", look);
		}
	}

	[Fact]
	public void TwoHitsRaiseTheComboAndOneHitResetsIt()
	{
		using (Play play = new Play())
		{
			string[] looks = Play.Looks(play.Run(Play.FirstShot, "wait 0.3", "look", "wait 0.433", "tap", "wait 0.3", "look",
				"wait 0.033", "tap", "wait 0.3", "look", "wait 0.833", "tap", "wait 0.3", "look"));
			// The first shot breaks two blocks (x1) and the second two more (x2). The third,
			// tapped soon after, hits one, so 5 of level 1's 16 blocks (5/16 = 31.25) read 31% and
			// the next shot is back at x1.
			Assert.Contains("ComboText: Combo x1", looks[1]);
			Assert.Contains("ComboText: Combo x2", looks[2]);
			Assert.Contains("LevelProgressBar: 31%", looks[3]);
			Assert.Contains("ComboText: Combo x1", looks[4]);
		}
	}

	[Fact]
	public void ClearingTheRingsCompletesTheLevelAndLoadsTheNext()
	{
		using (Play play = new Play())
		{
			string[] looks = Play.Looks(play.Run("wait 3.6", ClearRing, "wait 0.3", "look", "wait 1.8", ClearRing, "wait 1.8", "look", "wait 3", "look"));
			Assert.Contains("sound: CLEAR\n", looks[0]);
			Assert.Contains("3D: Ball(Clone) x2, Piece [Cube] x32, RingExplodeEffect(Clone) x1", looks[1]);
			Assert.Contains("sound: CLEAR_ALL", looks[1]);
			Assert.Contains("CompleteText: Complete!", looks[2]);
			Assert.Contains("LevelText: Level 1", looks[2]);
			Assert.Contains("LevelText: Level 2", looks[3]);
			Assert.Contains("3D: Block(Clone) [Cube] x8, Ball(Clone) x1", looks[3]);
			// The first line of each look is the sky, so the new level must show a different
			// skybox.
			Assert.NotEqual(looks[1].Split('\n')[0], looks[3].Split('\n')[0]);
		}
	}

	[Fact]
	public void EveryFifthLevelPlaysTheBossEffectThenFourRings()
	{
		using (Play play = new Play())
		{
			play.Save("{\"GameLevel\":5}");
			string[] looks = Play.Looks(play.Run("wait 2.5", "look", "wait 2.3", "tap", "wait 0.3", "look"));
			Assert.Contains("animation: BossFight", looks[0]);
			Assert.DoesNotContain("Block(Clone)", looks[1]);
			// Level 5 scores 5 × 1, then 5 × 2, and two blocks out of its four rings of eight
			// (2/32 = 6.25) read 6%.
			Assert.Contains("ScoreText: +5\nScoreText: +10", looks[2]);
			Assert.Contains("LevelProgressBar: 6%", looks[2]);
		}
	}

	[Fact]
	public void GeneratedLevelsTakeTheirRingsByDifficultyAndAlwaysTheSame()
	{
		string[] rings = new string[2];
		for (int run = 0; run < rings.Length; run++)
		{
			using (Play play = new Play())
			{
				play.Save("{\"GameLevel\":6,\"UnlockedBullet\":[0,1]}");
				string[] looks = Play.Looks(play.Run("wait 3", "look", "wait 0.6", ClearRing, "wait 2", "look"));
				Assert.Contains("3D: Block(Clone) [Cube] x8, Ball(Clone) x1", looks[1]);
				rings[run] = looks[2].Substring(looks[2].IndexOf("3D:"));
			}
		}
		Assert.Contains("Block(Clone) [Cube] x6, Block(Clone) [RedDead] x2", rings[0]);
		Assert.Equal(rings[0], rings[1]);
	}

	[Fact]
	public void RotationCurvesGoInTurnWithLineNearAndAnyWithRandom()
	{
		string curves = "\"_RotateCurves\":[{\"keys\":[{\"time\":0,\"value\":1},{\"time\":1,\"value\":1}]},"
			+ "{\"keys\":[{\"time\":0,\"value\":2},{\"time\":1,\"value\":2}]},{\"keys\":[{\"time\":0,\"value\":3},{\"time\":1,\"value\":3}]}],\"_ChangeDirection\":false";
		// Each curve is flat at 1, 2 or 3, so the value returned at any time names the curve that
		// was chosen.
		RotateCurveInfo inTurn = JsonUtility.FromJson<RotateCurveInfo>("{" + curves + ",\"_RotateBehavior\":\"LineNear\"}");
		RotateCurveInfo random = JsonUtility.FromJson<RotateCurveInfo>("{" + curves + ",\"_RotateBehavior\":\"Random\"}");
		inTurn.ResetRuntimeInfo();
		string order = string.Empty, chosen = string.Empty;
		for (int i = 0; i < 4; i++)
		{
			inTurn.ChoseRotateCurve();
			order += inTurn.UpdateValue(0.1f);
		}
		for (int i = 0; i < 60; i++)
		{
			random.ChoseRotateCurve();
			chosen += random.UpdateValue(0.1f);
		}
		// After ResetRuntimeInfo, LineNear goes through the curves in turn, starting at the second
		// one and wrapping round.
		Assert.Equal("-2-3-1-2", order);
		// With Random, 60 picks should include every curve: with uniform picks, one curve is
		// missed with a chance of about 3 × (2/3)^60.
		Assert.Contains("-1", chosen);
		Assert.Contains("-2", chosen);
		Assert.Contains("-3", chosen);
	}
}
