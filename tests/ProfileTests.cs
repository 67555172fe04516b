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
		GameManager.UnlockWeapon(2, 3);   // saves the profile
		Game.Restart(prefs);

		Game.Boot();
		GameManager.ProfileID = "alice";
		PlayerData.LoadProfile("alice");
		Assert.Equal(1234, GameManager.Gold);
		Assert.Equal(56, GameManager.Screws);
		Assert.True(GameManager.IsTankUnlocked(2, 3));
		Assert.False(GameManager.IsTankUnlocked(2, 2));
		Assert.True(GameManager.IsTankUnlocked(1, 0));
	}
}
