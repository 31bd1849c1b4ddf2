using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>One short test for each job of the game, played on the example's scene.</summary>
public class JobTests
{
    [Fact]
    public void LaunchReachesTheMenuWithStoredBestMuteRemovedAdsAndCostume()
    {
        Game.Launch(null, ("highScore", 4), ("muted", 1), ("removeAds", 1), ("CurrentCostume", 1), ("blue:Status", 2));

        Assert.Equal(GameManager.GameState.demo, Game.Manager.gameState);
        Assert.Equal("best:4", UIManager.Instance.highScoreText.text);
        Assert.True(Game.Named("Play").activeInHierarchy);
        Assert.True(Game.Logged("Social.localUser.Authenticate: refused"));
        Assert.True(Game.Logged("music: music"));
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal("ads removed", UIManager.Instance.removeAdsButtonText.text);
        Assert.Equal("blue", UnlockManager.Instance.currentCostumeID);
    }
}
