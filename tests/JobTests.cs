/*
 * Plays the example's scene through the Game helpers, with one xUnit fact for each job a player
 * meets: the menu, a run, the tutorial gate, the intro skip, pause, settings, costumes, ads and
 * purchases, leaderboards, sharing, the high-score marker, the floor and the debug keys. Each fact
 * starts with Game.Launch, which uses a new temporary folder unless a returned folder is passed
 * back to act as a restart on saved data. PlayerPrefs are seeded as key and value pairs before the
 * scene loads. Assertions read the managers' singletons, the UI text and the Engine.Log lines
 * written since that launch cleared the log. Globals a test flips for itself are put back in
 * finally, because the engine is shared by every test.
 */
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
        // Each pair is written with PlayerPrefs.SetInt before the scene loads, so the menu starts
        // from them: a best of 4 shows as best:4, muted 1 drops the listener volume to 0,
        // removeAds 1 changes the button text, and the stored costume values leave blue worn.
        Game.Launch(null, ("highScore", 4), ("muted", 1), ("removeAds", 1), ("CurrentCostume", 1), ("blue:Status", 2));

        Assert.Equal(GameManager.GameState.demo, Game.Manager.gameState);
        Assert.Equal("best:4", UIManager.Instance.highScoreText.text);
        Assert.True(Game.Named("Play").activeInHierarchy);
        // A refused sign-in is only logged and does not keep the menu from reaching the demo
        // state.
        Assert.True(Game.Logged("Social.localUser.Authenticate: refused"));
        Assert.True(Game.Logged("music: music"));
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal("ads removed", UIManager.Instance.removeAdsButtonText.text);
        Assert.Equal("blue", UnlockManager.Instance.currentCostumeID);
    }

    [Fact]
    public void RunPlaysTheIntroTutorialStrikesAndEndsWhenTheFloorCatchesThePlayer()
    {
        // A fresh folder means a first game, so StartRun sits through the intro and the tutorial
        // is on, with the scream logged and the blue instructions shown.
        Game.Launch();
        Game.StartRun();
        Assert.True(Game.Logged("sound: introScream"));
        Assert.Equal("tap correct color to attack next enemy", Game.Manager.tutorialManager.blueInstructionsText.text);
        Assert.True(Game.Named("BlueButtonText").activeInHierarchy);

        // Three strikes must carry the player more than 40 units forward along z and score 3, and
        // the next enemy is then numbered 3 because spawn numbers count from 0.
        float before = Game.Manager.player.trans.position.z;
        for (int i = 0; i < 3; i++) Game.Strike();
        Assert.Equal("3", UIManager.Instance.scoreText.text);
        Assert.True(Game.Manager.player.trans.position.z > before + 40);
        Assert.True(Game.Logged("voiceGood"));
        Assert.True(Game.Logged("effect: BloodSplatter"));
        Assert.Equal(3, SpawnManager.Instance.GetNextEnemy().spawnNumber);

        // Standing still lets the floor end the run: the best rises from 0 to 3 and is reported,
        // and this run's end shows a tip titled Remember that must be dismissed before the end
        // score and Play return.
        Game.Lose();
        Assert.Equal(3, PlayerPrefs.GetInt("highScore"));
        Assert.True(Game.Logged("Social.ReportScore: 3"));
        Assert.Equal("Remember", ErrorMessage.Instance.title.text);
        Game.Click("ErrorOk");
        Game.Wait(2);
        Assert.Equal("3\nkills", UIManager.Instance.endScoreText.text);
        Assert.True(Game.Named("Play").activeInHierarchy);
    }

    [Fact]
    public void WrongColourOutsideTheTutorialIsBlockedAndKnocksThePlayerBack()
    {
        // A best of 20 turns the tutorial off, so a wrong colour is no longer ignored as it is
        // during the tutorial.
        Game.Launch(null, ("highScore", 20));
        Game.StartRun();
        Enemy next = SpawnManager.Instance.GetNextEnemy();
        // Presses the other colour's key: right for a blue enemy, left otherwise.
        Game.Press(next.attackColor == AttackColor.Blue ? KeyCode.RightArrow : KeyCode.LeftArrow);
        Assert.True((bool)next.animator.parameters["Blocking"]);
        // Samples the player's z every 0.02 s for 1.2 s and keeps the furthest point reached
        // before the knock-back.
        float closest = 0;
        for (int i = 0; i < 60; i++)
        {
            Game.Wait(0.02f);
            closest = System.Math.Max(closest, Game.Manager.player.trans.position.z);
        }

        // The player must end about 3 units behind that furthest point, compared to one decimal
        // place, with no score given and the same enemy still next.
        Assert.Equal(closest - 3, Game.Manager.player.trans.position.z, 1);
        Assert.Equal("0", UIManager.Instance.scoreText.text);
        Assert.Same(next, SpawnManager.Instance.GetNextEnemy());
        Assert.True(Game.Logged("sound: parry"));
    }

    [Fact]
    public void TutorialGateTakesBothColoursWithinTheWindowAndEndsTheTutorial()
    {
        Game.Launch();
        Game.StartRun();
        // Nine strikes clear the tutorial's ordinary enemies, so the next one is the gate,
        // numbered 9, which needs both colours.
        for (int i = 0; i < 9; i++) Game.Strike();
        for (int i = 0; i < 100 && SpawnManager.Instance.GetNextEnemy() == null; i++) Game.Wait(0.1f);
        Enemy gate = SpawnManager.Instance.GetNextEnemy();
        Assert.Equal(AttackColor.Both, gate.attackColor);
        Assert.Equal(9, gate.spawnNumber);
        // Waits up to 10 s for the hazard instructions to show as the gate comes up.
        for (int i = 0; i < 100 && !Game.Named("HazardInstructions").activeSelf; i++) Game.Wait(0.1f);
        Assert.True(Game.Named("HazardInstructions").activeSelf);

        // Two taps 0.05 s apart, on the left and then the right at the same height, count as both
        // colours inside the gate's window; the kill makes the score 10, ends the tutorial and
        // counts one door.
        Input.Tap(200, 100);
        Game.Wait(0.05f);
        Input.Tap(900, 100);
        Game.Wait(1);

        Assert.Equal(Enemy.EnemyState.Dead, gate.state);
        Assert.Equal("10", UIManager.Instance.scoreText.text);
        Assert.False(Game.Manager.tutorialManager.shouldShowTutorial);
        Assert.False(Game.Named("HazardInstructions").activeSelf);
        Assert.Equal(1, UnlockManager.Instance.nKillsDoor);
    }

    [Fact]
    public void SkipButtonAndDKeyCutTheIntroShort()
    {
        Game.Launch();
        Game.Click("Play");
        // 1.5 s after Play on a first game the intro cinematic is still running, so Skip has
        // something to cut.
        Game.Wait(1.5f);
        Assert.Equal(GameManager.GameState.cinematic, Game.Manager.gameState);
        Game.Click("Skip");
        Game.Wait(0.2f);
        Assert.Equal(GameManager.GameState.preGame, Game.Manager.gameState);

        // A second Launch on a new folder brings back the first-game intro, so the D key can be
        // tried the same way.
        Game.Launch();
        Game.Click("Play");
        Game.Wait(1.5f);
        Game.Press(KeyCode.D);
        Game.Wait(0.2f);
        Assert.Equal(GameManager.GameState.preGame, Game.Manager.gameState);
    }

    [Fact]
    public void PauseStopsTimeResumeGoesOnAndRestartOrReturnStartsAgain()
    {
        Game.Launch();
        Game.StartRun();
        Game.Strike();
        // Pausing sets timeScale to 0 and shows a menu with Resume and Restart; Resume must give
        // back timeScale 1 at once, without any wait.
        Game.Click("Pause");
        Game.Wait(1);
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("PauseMenu: \"paused\" [Resume] [Restart]", Game.Screen());
        Game.Click("Resume");
        Assert.Equal(1, Time.timeScale);

        Game.Click("Pause");
        // Restart must also restore timeScale 1 and put the run back to preGame with a score of 0.
        Game.Click("Restart");
        Game.Wait(1);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(GameManager.GameState.preGame, Game.Manager.gameState);
        Assert.Equal("0", UIManager.Instance.scoreText.text);

        Game.Wait(0.5f);
        Game.Strike();
        Game.Click("Pause");
        // Return on the open pause menu is expected to leave the same state that Restart did.
        Game.Press(KeyCode.Return);
        Game.Wait(1);
        Assert.Equal(GameManager.GameState.preGame, Game.Manager.gameState);
        Assert.Equal("0", UIManager.Instance.scoreText.text);
    }

    [Fact]
    public void SettingsMuteFpsDeleteDataCreditsTwitterAndTutorial()
    {
        // Keeps the folder so that the second half can relaunch on the same saved data.
        string data = Game.Launch(null, ("highScore", 30));
        Game.Click("Settings");
        Game.Wait(0.5f);
        Game.Click("Mute");
        Assert.Equal(0, AudioListener.volume);
        // Fps switches the target frame rate between 30 and 60, starting from 60 here.
        Game.Click("Fps");
        Assert.Equal(30, Application.targetFrameRate);
        Game.Click("Fps");
        Assert.Equal(60, Application.targetFrameRate);
        Game.Click("Twitter");
        Assert.True(Game.Logged("Application.OpenURL: https://twitter.com/"));
        Game.Click("Credits");
        Game.Wait(0.5f);
        Assert.Contains("CreditsPanel", Game.Screen());
        Assert.DoesNotContain("SettingsMenu", Game.Screen());
        Game.Click("CreditsBack");
        Game.Wait(0.5f);
        Assert.Contains("SettingsMenu", Game.Screen());
        // DeleteData drops the stored best to 0, and the next Settings click closes the menu
        // instead of opening it.
        Game.Click("DeleteData");
        Assert.Equal("best:0", UIManager.Instance.highScoreText.text);
        Game.Click("Settings");
        Game.Wait(0.5f);
        Assert.DoesNotContain("SettingsMenu", Game.Screen());

        // Relaunching on the same folder keeps the mute chosen above, and the Tutorial button then
        // turns the tutorial back on.
        Game.Launch(data, ("highScore", 30));
        Assert.Equal(0, AudioListener.volume);
        Game.Click("Settings");
        Game.Wait(0.5f);
        Game.Click("Tutorial");
        Assert.True(Game.Manager.tutorialManager.shouldShowTutorial);
    }

    [Fact]
    public void CostumeGoalUnlocksWithPopupAndPulseThenPickerSelectsAndKeepsIt()
    {
        // With 4 blue kills stored, one strike on the tutorial's first, blue, enemy makes 5, which
        // unlocks the blue costume at the run's end with an analytics event, a pop-up and the
        // new-costume icon.
        string data = Game.Launch(null, ("totalKillsBlue", 4));
        Game.StartRun();
        Game.Strike();
        Game.Lose();
        Assert.True(Game.Logged("Analytics.CustomEvent: costumeUnlocked {costume: blue"));
        Assert.Equal("Blue Ninja Unlocked!", Game.Find<PopupMessage>().popUpText.text);
        Assert.True(Game.Named("NewCostumeIcon").activeSelf);

        Game.Click("ErrorOk");
        Game.Wait(1);
        Game.Click("Costumes");
        Game.Wait(0.5f);
        // One step right previews blue, which marks it seen, reports its achievement and hides the
        // icon; two more steps reach a locked costume whose progress counts the single kill so
        // far.
        Game.Click("CostumeRight");
        Assert.Equal("select", UnlockManager.Instance.selectButtonText.text);
        Assert.True(Game.Logged("Social.ReportProgress: ACHIEVEMENT_COSTUME_1_ID_PLACEHOLDER"));
        Assert.False(Game.Named("NewCostumeIcon").activeSelf);
        Game.Click("CostumeRight");
        Game.Click("CostumeRight");
        Assert.Equal("locked", UnlockManager.Instance.selectButtonText.text);
        Assert.Equal("strike 20 enemies\nProgress: 1 / 20", UnlockManager.Instance.unlockDescriptionText.text);
        // Back without Select restores the classic costume.
        Game.Click("Back");
        Assert.Equal("classic", UnlockManager.Instance.currentCostumeID);

        Game.Wait(0.5f);
        Game.Click("Costumes");
        Game.Wait(0.5f);
        // One step left and Select wear the secret costume with 0 stored; two steps right and
        // Select store 1, which the relaunch on the same folder wears as blue.
        Game.Click("CostumeLeft");
        Game.Click("Select");
        Assert.Equal("secret", UnlockManager.Instance.currentCostumeID);
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentCostume"));
        Game.Click("CostumeRight");
        Game.Click("CostumeRight");
        Game.Click("Select");
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentCostume"));

        Game.Launch(data);
        Assert.Equal("blue", UnlockManager.Instance.currentCostumeID);
        // The U key is expected to leave every unlock both unlocked and seen.
        Game.Press(KeyCode.U);
        Assert.All(UnlockManager.Instance.unlocks, u => Assert.Equal(UnlockStatus.Unlocked_Seen, u.CheckUnlockStatus()));

        // a previewed costume's own sword goes when Back restores the saved costume without one
        Game.Click("Costumes");
        Game.Wait(0.5f);
        for (int i = 0; i < 3; i++) Game.Click("CostumeRight");
        Assert.Equal("SwiftSword", Game.Manager.player.leftSword.name);
        Game.Click("Back");
        Assert.Equal("Sword", Game.Manager.player.leftSword.name);
        Assert.Equal(Game.Manager.player.leftSwordTransform, Game.Manager.player.leftSword.transform.parent);
    }

    [Fact]
    public void AdsCountDownOnceBestIsOverNineAndRemoveAdsFailsUnpaid()
    {
        // A best of 10 turns ads on; Count reads only the log since launch, so only the third
        // restart shows an ad.
        Game.Launch(null, ("highScore", 10));
        Game.StartRun();
        for (int play = 1; play <= 3; play++)
        {
            Game.Click("Pause");
            Game.Click("Restart");
            Game.Wait(1);
            Assert.Equal(play == 3 ? 1 : 0, Game.Count("Advertisement.Show"));
        }
        Game.Strike();
        Game.Lose();
        Game.Click("ErrorOk");
        Game.Wait(1);
        // After that ad and one more finished run, the menu must read ad in 2 plays.
        Assert.Equal("ad in 2 plays", UIManager.Instance.playsUntilAdText.text);

        // Purchases go unpaid unless ApproveForTests is set, so RemoveAds fails, shows an error,
        // stores nothing and leaves the button usable.
        Game.Click("RemoveAds");
        Game.Wait(0.5f);
        Assert.True(Game.Logged("Store: purchase of ninjaRemoveAds not paid"));
        Assert.Equal("purchase failed. please try again.", ErrorMessage.Instance.body.text);
        Assert.Equal(0, PlayerPrefs.GetInt("removeAds"));
        Assert.True(Game.Named("RemoveAds").GetComponent<UnityEngine.UI.Button>().interactable);
    }

    [Fact]
    public void ApprovedPurchaseRemovesAdsAndIsStored()
    {
        // Starting from 2 plays, one finished run leaves one, worded in the singular.
        Game.Launch(null, ("highScore", 10), ("playsUntilAd", 2));
        Game.StartRun();
        Game.Strike();
        Game.Lose();
        Game.Click("ErrorOk");
        Game.Wait(1);
        Assert.Equal("ad in 1 play", UIManager.Instance.playsUntilAdText.text);

        // The flag is cleared in finally because the engine is shared and the other tests expect
        // unpaid purchases.
        UnityPurchasing.ApproveForTests = true;
        try { Game.Click("RemoveAds"); }
        finally { UnityPurchasing.ApproveForTests = false; }
        Game.Wait(0.5f);
        Assert.Equal("ads removed", UIManager.Instance.removeAdsButtonText.text);
        Assert.False(Game.Named("RemoveAds").GetComponent<UnityEngine.UI.Button>().interactable);
        Assert.Equal(1, PlayerPrefs.GetInt("removeAds"));
        Assert.False(UIManager.Instance.playsUntilAdTextObject.gameObject.activeSelf);

        // With ads removed, a restart must not show an ad.
        Game.StartRun();
        Game.Click("Pause");
        Game.Click("Restart");
        Game.Wait(1);
        Assert.False(Game.Logged("Advertisement.Show"));
    }

    [Fact]
    public void StoredPurchaseRemovesAdsAndApplePlatformsRestore()
    {
        // A stored removeAds of 1 keeps ads off through two restarts, even though playsUntilAd
        // starts at 2.
        Game.Launch(null, ("highScore", 10), ("removeAds", 1), ("playsUntilAd", 2));
        Game.StartRun();
        for (int play = 0; play < 2; play++)
        {
            Game.Click("Pause");
            Game.Click("Restart");
            Game.Wait(1);
        }
        Assert.False(Game.Logged("Advertisement.Show"));
        Assert.False(Game.Named("RemoveAds").GetComponent<UnityEngine.UI.Button>().interactable);

        // Restore is tried as on an iPhone, and the platform goes back to Android in finally for
        // the tests that follow.
        Application.platform = RuntimePlatform.IPhonePlayer;
        try { Game.Find<Purchaser>().RestorePurchases(); }
        finally { Application.platform = RuntimePlatform.Android; }
        Assert.True(Game.Logged("RestorePurchases continuing: True"));
    }

    [Fact]
    public void LeaderboardsAskForLoginAndOkBringsBackTapToBegin()
    {
        Game.Launch();
        // Leaderboards need a sign-in, which is refused, so an error replaces the menu until Ok
        // brings Play back.
        Game.Click("Leaderboards");
        Game.Wait(0.5f);
        Assert.Equal("please login to google play to use the leaderboards", ErrorMessage.Instance.body.text);
        Assert.False(Game.Named("Play").activeInHierarchy);
        Game.Click("ErrorOk");
        Game.Wait(0.5f);
        Assert.True(Game.Named("Play").activeInHierarchy);
        Assert.False(ErrorMessage.Instance.showing);
    }

    [Fact]
    public void RunEndTakesAScreenshotThatShareSendsAndTheNextRunHides()
    {
        // The run's end writes a screenshot into the data folder and shows it at full scale.
        string data = Game.Launch();
        Game.StartRun();
        Game.Strike();
        Game.Lose();
        string file = NativeShare.Instance.screenshotName;
        Assert.True(File.Exists(Path.Combine(data, file)));
        Assert.True(NativeShare.Instance.uiParent.gameObject.activeSelf);
        Assert.Equal(1, NativeShare.Instance.uiParent.localScale.x, 2);

        // Share is expected to build an Android send intent that carries the share text and the
        // screenshot's file path, and then start it.
        Game.Click("Share");
        Assert.True(Game.Logged("android.content.Intent.setAction(\"android.content.Intent.ACTION_SEND\")"));
        Assert.True(Game.Logged("putExtra(\"android.content.Intent.EXTRA_TEXT\", \"" + GameScene.ShareText + "\")"));
        Assert.True(Game.Logged("parse(\"file://" + Path.Combine(data, file) + "\")"));
        Assert.True(Game.Logged("currentActivity.startActivity"));

        // the sprite is the whole screen, and the next run's end frees the last one and its texture
        Sprite shown = NativeShare.Instance.screenshotUIImage.sprite;
        Assert.Equal(Screen.height, shown.rect.height);

        Game.Click("ErrorOk");
        Game.Wait(1);
        // Starting the next run hides the screenshot panel and its image.
        Game.Click("Play");
        Game.Wait(1);
        Assert.False(NativeShare.Instance.uiParent.gameObject.activeSelf);
        Assert.False(NativeShare.Instance.screenshotUIImage.gameObject.activeSelf);

        // Unity objects convert to false once destroyed, so the old sprite and its texture must
        // both be gone after the next run's end, while a new sprite is in place.
        Game.Strike();
        Game.Lose();
        Assert.False(shown || shown.texture);
        Assert.True(NativeShare.Instance.screenshotUIImage.sprite);
    }

    [Fact]
    public void HighScoreMarkerRidesTheEnemyNumberedBestAndFiresWorksWhenKilled()
    {
        // With a best of 10, killing the enemy numbered 10 makes score 11, so that enemy carries
        // the marker and the indicator shows.
        Game.Launch(null, ("highScore", 10));
        Game.StartRun();
        for (int i = 0; i < 10; i++) Game.Strike();
        for (int i = 0; i < 100 && SpawnManager.Instance.GetNextEnemy() == null; i++) Game.Wait(0.1f);
        Enemy marked = SpawnManager.Instance.GetNextEnemy();
        Assert.Equal(10, marked.spawnNumber);
        Assert.True(marked.isHighScoreEnemy);
        Assert.True(UIManager.Instance.highscoreIndicator.gameObject.activeSelf);

        // Killing it plays the new-best sound and fireworks and hides the indicator.
        Game.Strike();
        Game.Wait(1.5f);
        Assert.True(Game.Logged("sound: newHighScore"));
        Assert.True(Game.Logged("effect: Firework"));
        Assert.False(UIManager.Instance.highscoreIndicator.gameObject.activeSelf);
    }

    [Fact]
    public void FloorRowsDropAndReturnWhileGroundsJumpAheadWithRareObjects()
    {
        Game.Launch();
        // Taken before StartRun so that the same tile manager is watched through the whole run.
        TileManager tiles = Game.Manager.tileManager;
        Game.StartRun();
        // After a strike and 3 s, the first row has fallen, with its tiles no longer kinematic,
        // and is back in the pool, while every active row lies at or beyond the tile marker.
        TileRow firstRow = tiles.activeTileRows[0];
        Game.Strike();
        Game.Wait(3);
        Assert.Contains(firstRow, tiles.tileRowPool);
        Assert.False(firstRow.tiles[0].GetComponent<Rigidbody>().isKinematic);
        Assert.All(tiles.activeTileRows, r => Assert.True(r.transform.position.z >= tiles.tileMarker.position.z));

        Ground first = Game.Manager.grounds[0];
        RareObject rare = first.rareObjects[0];
        // Strikes up to 80 times until the first ground's rare object starts fading; by then the
        // ground has moved ahead to z 600 and the object shows within 45 units of the camera.
        for (int i = 0; i < 80 && rare.material.color.a == 1; i++) Game.Strike();
        Assert.Equal(600, first.transform.position.z);
        Assert.True(rare.gameObject.activeSelf);
        Assert.True(rare.material.color.a < 1);
        Assert.True(Game.Manager.GetDistanceFromCamera(rare.transform.position.z) < 45);
    }

    [Fact]
    public void DebugKeysSlowTimeShowParryAndWriteAScreenshot()
    {
        string data = Game.Launch();
        // S switches time between quarter and normal speed, M plays the parry effect, and T writes
        // exactly one screenshot matching Valet*.png into the data folder.
        Game.Press(KeyCode.S);
        Assert.Equal(0.25f, Time.timeScale);
        Game.Press(KeyCode.S);
        Assert.Equal(1, Time.timeScale);
        Game.Press(KeyCode.M);
        Assert.True(Game.Logged("effect: ParryHit"));
        Game.Press(KeyCode.T);
        Assert.Single(Directory.GetFiles(data, "Valet*.png"));
    }

    [Fact]
    public void ResetGameReloadsTheSceneBackToTheMenu()
    {
        Game.Launch();
        // Keeps the old manager to prove that the reload made a new one, since a destroyed Unity
        // object converts to false.
        GameManager before = Game.Manager;
        Game.Click("Settings");
        Game.Click("ResetGame");
        Game.Wait(1);
        Assert.NotSame(before, Game.Manager);
        Assert.False(before);
        Assert.Equal(GameManager.GameState.demo, Game.Manager.gameState);
        Assert.True(Game.Named("Play").activeInHierarchy);
        Assert.False(UIManager.Instance.settingsOpen);
    }
}
