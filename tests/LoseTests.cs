/*
 * Plays losses in the player process and checks what follows: the miss and its reborn offer, a red
 * block, reborn by video or coins, restart, pause, the sound switch, saving on quit and in the
 * background, and ignored losses. All runs of one Play share its data folder, so a later Run
 * starts from what an earlier one saved, and Play.Save can seed that folder first. The last test
 * checks GameData's score backup directly.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

public class LoseTests
{
	[Fact]
	public void AMissShowsTheMissThenOffersAReborn()
	{
		using (Play play = new Play())
		{
			string[] looks = Play.Looks(play.Run(Play.Miss, "wait 0.7", "look", "wait 1", "look", "wait 2.6", "look"));
			Assert.Contains("sound: MISS", looks[0]);
			Assert.Contains("MissText: Miss!", looks[1]);
			// Left is drawn pure red with a partial alpha, so the pattern accepts any alpha of the
			// form 0.x.
			Assert.Matches(@"Left: RGBA\(1\.000, 0\.000, 0\.000, 0\.[0-9]+\)", looks[1]);
			Assert.Contains("Camera: ", looks[1]);
			// 12% is level 1's first two blocks out of sixteen: 12.5 is shown without its
			// fraction.
			Assert.Contains("AdsText: You have finished 12%!\nWatch video to continue?", looks[2]);
			Assert.Contains("[WatchAdsButton]", looks[2]);
			// Coins are offered only later: they are absent 1.7 seconds after the missing tap and
			// present by 4.3 seconds.
			Assert.DoesNotContain("[ContinueByMoney]", looks[2]);
			Assert.Contains("[ContinueByMoney]", looks[3]);
			Assert.Contains("[RestartButton]", looks[3]);
		}
	}

	[Fact]
	public void ARedBlockBreaksTheBallAndLoses()
	{
		using (Play play = new Play())
		{
			play.Save("{\"GameLevel\":6,\"UnlockedBullet\":[0,1]}");
			string[] looks = Play.Looks(play.Run(Play.FirstShot, Play.NextShot, Play.NextShot, Play.NextShot,
				"wait 2.1", "tap", Play.NextShot, Play.NextShot, "wait 2.3", "look", "tap", "wait 0.3", "look"));
			// The MISS sound comes from the tap after this look, which still falls inside
			// looks[1].
			Assert.Contains("Block(Clone) [Cube] x4, Block(Clone) [RedDead] x4, Ball(Clone) x1", looks[1]);
			Assert.Contains("sound: MISS", looks[1]);
			Assert.Contains("MissText: Miss!", looks[2]);
			Assert.Contains("Block(Clone) [RedDead] x4, Piece x4", looks[2]);
		}
	}

	[Fact]
	public void RebornByVideoGoesOnWithTheRingAndTheScore()
	{
		using (Play play = new Play())
		{
			string output = play.Run(Play.Miss, "wait 1.7", "click WatchAdsButton", "wait 1", "look");
			string look = Play.Looks(output)[1];
			Assert.Contains("ad: rewarded video 1", output);
			// The reborn keeps the score of 3 from the first shot (1 + 2) and the six blocks left
			// in the ring.
			Assert.Contains("CurrentScoreText: 3", look);
			Assert.Contains("[PauseButton]", look);
			Assert.Contains("3D: Block(Clone) [Cube] x6, Ball(Clone) x1", look);
			Assert.DoesNotContain("AdsText", look);
		}
	}

	[Fact]
	public void RebornByCoinsPaysTenOrDoesNothing()
	{
		foreach (int money in new[] { 15, 5 })
		{
			using (Play play = new Play())
			{
				play.Save("{\"Money\":" + money + "}");
				// Both seeds end at 5 coins: 15 pays 10, while 5 is too few and stays, so only the
				// ball or the ads offer tells the two paths apart.
				string look = Play.Looks(play.Run(Play.Miss, "wait 4.2", "click ContinueByMoney", "wait 0.5", "look", "quit"))[1];
				Assert.Contains("\"Money\":" + (money >= 10 ? money - 10 : money) + ",", play.Saved()["gamedata"]);
				Assert.Equal(money >= 10, look.Contains("Ball(Clone) x1"));
				Assert.Equal(money < 10, look.Contains("AdsText"));
			}
		}
	}

	[Fact]
	public void RestartOrNoChoiceReloadsTheLevelAtScoreZero()
	{
		using (Play play = new Play())
		{
			string look = Play.Looks(play.Run(Play.Miss, "wait 4.2", "click RestartButton", "wait 2", "look"))[1];
			Assert.Contains("CurrentScoreText: 0", look);
			Assert.Contains("[PauseButton]", look);
			Assert.Contains("3D: Block(Clone) [Cube] x8, Ball(Clone) x1", look);
		}
		using (Play play = new Play())
		{
			string look = Play.Looks(play.Run(Play.Miss, "wait 8", "look"))[1];
			Assert.Contains("CurrentScoreText: 0", look);
			Assert.Contains("[PlayButton]", look);
			Assert.Contains("3D: Block(Clone) [Cube] x8\n", look);
		}
	}

	[Fact]
	public void PauseTakesTheBallAwayAndPlayBringsItBack()
	{
		using (Play play = new Play())
		{
			string[] looks = Play.Looks(play.Run("wait 3", "click PauseButton", "look", "click PlayButton", "wait 0.5", "look"));
			Assert.Contains("[PlayButton]\n[SoundButton]\n[BulletSelectButton]\n[AdsButton]", looks[1]);
			Assert.Contains("3D: Block(Clone) [Cube] x8\n", looks[1]);
			Assert.Contains("[PauseButton]", looks[2]);
			Assert.Contains("3D: Block(Clone) [Cube] x8, Ball(Clone) x1", looks[2]);
		}
	}

	[Fact]
	public void SoundButtonSwitchesMusicAndEffectsAndIsKept()
	{
		using (Play play = new Play())
		{
			string off = play.Run("wait 3", "click PauseButton", "wait 0.1", "click SoundButton", "look", "click PlayButton", "wait 0.1", "quit");
			Assert.DoesNotContain("SoundOnOff", Play.Looks(off)[1]);
			Assert.DoesNotContain("sound:", Play.Looks(off)[1]);
			// This run reuses the data folder, so it starts with the sound off as the quit above
			// saved it. The MENU and BUTTONCLICK sounds come from the click after the second look.
			string on = play.Run("wait 3", "click PauseButton", "wait 0.1", "look", "click SoundButton", "look");
			Assert.DoesNotContain("sound:", Play.Looks(on)[0]);
			Assert.Contains("sound: MENU\nsound: BUTTONCLICK", Play.Looks(on)[1]);
			Assert.Contains("SoundOnOff: Sound on", Play.Looks(on)[2]);
		}
	}

	[Fact]
	public void QuitSavesTheGameAndTheNextStartGoesOn()
	{
		using (Play play = new Play())
		{
			play.Save("{\"Money\":12,\"UnlockedBullet\":[0,2],\"SelectedBullet\":2}", "{\"TotalAdsViewed\":4}", "{\"Music\":false,\"SFX\":false}");
			play.Run(Play.FirstShot, "wait 0.3", "quit");
			string saved = play.Saved()["gamedata"];
			foreach (string part in new[] { "\"GameLevel\":1,", "\"Money\":12,", "\"SelectedBullet\":2,", "\"UnlockedBullet\":[0,2]", "\"CurrentScore\":3,", "\"BestScore\":3,", "\"PlayDay\":1}" })
			{
				Assert.Contains(part, saved);
			}
			// CurrentDay is today's day of the year, so the expected text is built at run time.
			Assert.Contains("\"CurrentDay\":" + DateTime.Now.DayOfYear + ",", saved);
			Assert.Contains("\"TotalAdsViewed\":4", play.Saved()["adsdata"]);
			Assert.Contains("\"Music\":false", play.Saved()["sound"]);
			string look = Play.Looks(play.Run("wait 3", "look"))[1];
			Assert.Contains("CurrentScoreText: 3\nBestScoreText: Best: 3", look);
			// The saved bullet 2 shows as Heavy(Clone) where level 1 otherwise shows Ball(Clone).
			Assert.Contains("Heavy(Clone) x1", look);
		}
	}

	[Fact]
	public void GoingToTheBackgroundSavesAndANewDayCountsOneMore()
	{
		using (Play play = new Play())
		{
			// The saved day is the day after today (day 365 gives 1), so the background save sees
			// a new day and raises PlayDay from 1 to 2.
			play.Save("{\"CurrentDay\":" + (DateTime.Now.DayOfYear % 365 + 1) + ",\"PlayDay\":1}");
			play.Run(Play.FirstShot, "wait 0.3", "background", Play.NextShot, "wait 0.3");
			Assert.Contains("\"CurrentScore\":3,", play.Saved()["gamedata"]);
			Assert.Contains("\"PlayDay\":2}", play.Saved()["gamedata"]);
		}
	}

	[Fact]
	public void LosingIsIgnoredWhilePaused()
	{
		using (Play play = new Play())
		{
			// The pause comes right after the missing tap with no wait, so the loss falls while
			// the game is paused.
			string output = play.Run(Play.Miss, "click PauseButton", "wait 2", "look");
			Assert.DoesNotContain("sound: MISS", output);
			Assert.DoesNotContain("AdsText", output);
			Assert.Contains("[PlayButton]", Play.Looks(output)[1]);
		}
	}

	[Fact]
	public void ASecondMissWhileTheMissTextIsUpIsIgnored()
	{
		using (Play play = new Play())
		{
			string output = play.Run(Play.Miss, "wait 0.1", "tap", "wait 2", "look");
			Assert.Single(Regex.Matches(output, "sound: MISS"));
			Assert.Contains("AdsText: You have finished", Play.Looks(output)[1]);
		}
	}

	[Fact]
	public void AfterOneRebornTheNextLossGoesToTheMainMenu()
	{
		using (Play play = new Play())
		{
			// After the reborn, waiting 1.233 seconds and tapping misses again: no second offer is
			// made, and the level goes back to the menu at score 0.
			string output = play.Run(Play.Miss, "wait 1.7", "click WatchAdsButton", "wait 1.233", "tap", "wait 2", "look");
			string look = Play.Looks(output)[1];
			Assert.Equal(2, Regex.Matches(output, "sound: MISS").Count);
			Assert.DoesNotContain("AdsText", look);
			Assert.Contains("[PlayButton]", look);
			Assert.Contains("CurrentScoreText: 0", look);
		}
	}

	[Fact]
	public void ResetScoreKeepsABackupThatRestoreScoreBringsBack()
	{
		GameData data = new GameData();
		data.SetData(string.Empty);
		data.AddScore(7);
		data.ResetScore();
		Assert.Equal(0, data.CurrentScore);
		Assert.Equal(7, data.BestScore);
		// One reset backs up 7 and restore brings it back. Two resets in a row back up the 0 left
		// by the first, so restore then gives 0.
		data.RestoreScore();
		Assert.Equal(7, data.CurrentScore);
		data.ResetScore();
		data.ResetScore();
		data.RestoreScore();
		Assert.Equal(0, data.CurrentScore);
	}
}
