/*
 * Checks that a profile's gold, screws, map wins, tutorial flag, highscores and an unlocked tank
 * survive a restart: they are set after loading, stored by the unlock call, then read back after a
 * second boot.
 */
using UnityEngine;
using Xunit;

public class ProfileTests
{
	[Fact]
	public void SavedProfileLoadsBackAfterRestart()
	{
		string prefs = Game.Fresh();
		Game.Boot();
		GameManager.ProfileID = "alice";
		PlayerData.LoadProfile("alice");
		GameManager.Gold = 1234;
		GameManager.Screws = 56;
		GameManager.WinNumberOfMaps[2] = 4;
		GameManager.WasViewTutorial = true;
		GameManager.HighscoreEachStages.Add(new[] { 3, 3200 });
		GameManager.UnlockWeapon(2, 3);   // saves the profile
		// Restart gets the prefs from Fresh, so the second boot reads what the first stored.
		Game.Restart(prefs);

		Game.Boot();
		GameManager.ProfileID = "alice";
		PlayerData.LoadProfile("alice");
		Assert.Equal(1234, GameManager.Gold);
		Assert.Equal(56, GameManager.Screws);
		Assert.True(GameManager.IsTankUnlocked(2, 3));
		// Unlocking upgrade 3 leaves upgrade 2 locked, while tank 1 upgrade 0 is unlocked with no
		// call.
		Assert.False(GameManager.IsTankUnlocked(2, 2));
		Assert.True(GameManager.IsTankUnlocked(1, 0));
		Assert.Equal(4, GameManager.WinNumberOfMaps[2]);
		Assert.True(GameManager.WasViewTutorial);
		Assert.Equal(new[] { 3, 3200 }, Assert.Single(GameManager.HighscoreEachStages));
	}
}
