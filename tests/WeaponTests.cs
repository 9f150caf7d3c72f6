/*
 * Runs the weapon-selection flow through the Play harness, which takes script commands ("wait",
 * "click", "look", "quit"), can be seeded with saved JSON beforehand, and exposes the saved data
 * afterwards. Play.Looks splits the output at each "look", so index 1 holds the first look and
 * everything after it up to the next look. Together the tests check the bullet popup, unlock
 * popups, the ads button and GameData.SelectBullet.
 */
using System;
using Xunit;

public class WeaponTests
{
	/// <summary>
	/// Shared opening steps: wait out startup, pause, then open the bullet popup; later commands in
	/// each Run follow these.
	/// </summary>
	private static readonly string[] OpenWeapons = { "wait 3", "click PauseButton", "click BulletSelectButton" };

	[Fact]
	public void WeaponPopupMarksTheBulletsAndSelectsAnUnlockedOne()
	{
		using (Play play = new Play())
		{
			play.Save("{\"UnlockedBullet\":[0,1]}");
			// With bullets 0 and 1 unlocked, clicking the second button moves the yellow highlight
			// to it and swaps the preview from Ball to Spinner; the choice survives going back to
			// play.
			string[] looks = Play.Looks(play.Run(OpenWeapons, "look", "click BulletButton(Clone) 2", "look", "click BackButton", "click PlayButton", "wait 0.5", "look"));
			Assert.Contains("[BulletButton(Clone)]\nSelected: yellow\n[BulletButton(Clone)]\n[BulletButton(Clone)]\nIcon: black", looks[1]);
			Assert.Contains("3D: Block(Clone) [Cube] x8, Ball(Clone) x1", looks[1]);
			Assert.Contains("[BulletButton(Clone)]\n[BulletButton(Clone)]\nSelected: yellow\n[BulletButton(Clone)]\nIcon: black", looks[2]);
			Assert.Contains("3D: Block(Clone) [Cube] x8, Spinner(Clone) x1", looks[2]);
			Assert.DoesNotContain("[BackButton]", looks[3]);
			Assert.Contains("[PauseButton]", looks[3]);
			Assert.Contains("3D: Block(Clone) [Cube] x8, Spinner(Clone) x1", looks[3]);
		}
	}

	[Fact]
	public void ALockedBulletOpensTheUnlockPopupWithItsRequirement()
	{
		using (Play play = new Play())
		{
			// With nothing seeded, the second and third buttons are locked, so each click opens an
			// unlock popup instead of selecting.
			string[] looks = Play.Looks(play.Run(OpenWeapons, "click BulletButton(Clone) 2", "look", "click CloseButton",
				"click BulletButton(Clone) 3", "look", "click CloseButton", "look"));
			Assert.Contains("DescriptionText: Complete level 2 to unlock!\n[CloseButton]", looks[1]);
			Assert.Contains("Spinner(Clone) x1", looks[1]);
			Assert.Contains("DescriptionText: Play 3 days to unlock!\nCurrent 1/3", looks[2]);
			Assert.Contains("Heavy(Clone) x1", looks[2]);
			Assert.DoesNotContain("DescriptionText", looks[3]);
			Assert.Contains("[BackButton]", looks[3]);
			Assert.Contains("[BulletButton(Clone)]\nSelected: yellow", looks[3]);
		}
	}

	[Fact]
	public void ReachingTheLevelUnlocksOneBulletAndClosingLooksForTheNext()
	{
		using (Play play = new Play())
		{
			// Both the level and day requirements are already met, so two unlock popups appear in
			// turn; closing the first checks for the next.
			play.Save("{\"GameLevel\":3,\"PlayDay\":3,\"CurrentDay\":" + DateTime.Now.DayOfYear + "}");
			string[] looks = Play.Looks(play.Run("wait 3", "look", "click CloseButton", "look", "click CloseButton", "look", "quit"));
			Assert.Contains("DescriptionText: You have unlock new bullet!", looks[1]);
			Assert.Contains("Spinner(Clone) x2", looks[1]);
			Assert.Contains("DescriptionText: You have unlock new bullet!", looks[2]);
			Assert.Contains("Heavy(Clone) x2", looks[2]);
			Assert.DoesNotContain("DescriptionText", looks[3]);
			Assert.Contains("Heavy(Clone) x1", looks[3]);
			Assert.Contains("\"SelectedBullet\":2,\"UnlockedBullet\":[0,1,2]", play.Saved()["gamedata"]);
		}
	}

	[Fact]
	public void PlayingOnEnoughDaysUnlocksABullet()
	{
		using (Play play = new Play())
		{
			// DayOfYear % 365 + 1 never equals today (day 365 gives 1, day 366 gives 2), so a new
			// day is counted and PlayDay reaches 3.
			play.Save("{\"PlayDay\":2,\"CurrentDay\":" + (DateTime.Now.DayOfYear % 365 + 1) + "}");
			string look = Play.Looks(play.Run("wait 3", "look", "quit"))[1];
			Assert.Contains("DescriptionText: You have unlock new bullet!", look);
			Assert.Contains("Heavy(Clone) x2", look);
			Assert.Contains("\"SelectedBullet\":2,\"UnlockedBullet\":[0,2]", play.Saved()["gamedata"]);
		}
	}

	[Fact]
	public void AdsButtonAsksForAnInterstitialUnlessAdsAreRemoved()
	{
		using (Play play = new Play())
		{
			string output = play.Run("wait 3", "click PauseButton", "wait 0.1", "click AdsButton");
			// Without RemoveAds, one click plays a sound, asks for an interstitial, then reports
			// the purchase error.
			Assert.Contains("sound: BUTTONCLICK\nad: interstitial\nError: Purchase RemoveAds", output);
		}
		using (Play play = new Play())
		{
			play.Save("{}", "{\"RemoveAds\":true}");
			// The second Save argument sets RemoveAds; the segment from this look onward also
			// covers the AdsButton click.
			string[] looks = Play.Looks(play.Run("wait 3", "click PauseButton", "wait 0.1", "look", "click AdsButton"));
			Assert.Contains("AdsOnOff: No ads", looks[1]);
			Assert.DoesNotContain("ad:", looks[1]);
			Assert.DoesNotContain("sound: BUTTONCLICK", looks[1]);
		}
	}

	[Fact]
	public void AClickOnTheSelectedBulletDoesNothing()
	{
		using (Play play = new Play())
		{
			string output = play.Run(OpenWeapons, "wait 0.1", "look", "click BulletButton(Clone) 1", "look");
			Assert.DoesNotContain("sound: BUTTONCLICK", Play.Looks(output)[1]);
			Assert.DoesNotContain("DescriptionText", Play.Looks(output)[2]);
		}
	}

	[Fact]
	public void SelectBulletIgnoresALockedBullet()
	{
		// Direct unit check: SelectBullet on a locked index leaves the selection at 0.
		GameData data = new GameData();
		data.SetData("{\"UnlockedBullet\":[0,1]}");
		data.SelectBullet(2);
		Assert.Equal(0, data.GetSelectedBullet());
		data.SelectBullet(1);
		Assert.Equal(1, data.GetSelectedBullet());
	}
}
