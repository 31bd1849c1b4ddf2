/*
 * Checks the rules beneath the jobs by driving the managers directly: spawn order and lanes,
 * unlock criteria and their stored totals, viewing costumes, pop-up queueing, UI wording, voice
 * lines, error types, the loading timeout, an empty tile pool and tap areas. Each fact launches
 * first so the singletons exist. The static helpers build the data: SpawnFresh refills the track,
 * and Section builds a spawn section with a cycled colour order. Costume builds an unlock, and
 * FinishRun sets the per-run kill counters and calls GameFinished as a run's end would.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests
{
    /// <summary>
    /// Finds the active enemy with this spawn number; First throws when there is none, which fails
    /// the test.
    /// </summary>
    static Enemy Spawned(int number)
    {
        return Engine.Objects.Select(g => g.GetComponent<Enemy>()).First(e => e != null && e.gameObject.activeInHierarchy && e.spawnNumber == number);
    }

    /// <summary>
    /// The tutorial flag is set before Reset so the new spawns follow it; enemy i goes to 40 + 20
    /// i, so ten enemies run from 40 to 220.
    /// </summary>
    static void SpawnFresh(int count, bool tutorial)
    {
        GameManager.Instance.tutorialManager.shouldShowTutorial = tutorial;
        SpawnManager.Instance.Reset();
        for (int i = 0; i < count; i++) SpawnManager.Instance.SpawnEnemy(40 + 20 * i);
    }

    /// <summary>
    /// The colour order always has 10 entries that cycle the given colours, so Blue, Red gives
    /// Blue, Red, Blue, Red and so on.
    /// </summary>
    static SpawnSection Section(float from, float to, SpawnTypeName type, params AttackColor[] order)
    {
        var colors = new GameObject("Order", typeof(SpawnColorOrder)).GetComponent<SpawnColorOrder>();
        colors.colorOrder = Enumerable.Range(0, 10).Select(i => order[i % order.Length]).ToArray();
        return new SpawnSection { scoreRange = new Vector2(from, to), spawnTypes = new[] { type }, spawnOrders = new[] { colors } };
    }

    [Fact]
    public void TutorialSpawnsBlueLeftThenRedRightAndPutsTheGateTenth()
    {
        Game.Launch();
        SpawnFresh(10, true);

        // In the tutorial the first enemy is blue on the left and the second is red on the right.
        Assert.Equal(AttackColor.Blue, Spawned(0).attackColor);
        Assert.True(Spawned(0).spawnedLeft);
        Assert.Equal(AttackColor.Red, Spawned(1).attackColor);
        Assert.False(Spawned(1).spawnedLeft);
        // Number 9, the tenth spawn, is the environmental hazard at 40 + 20 × 9 = 220, and numbers
        // 2 to 8 are human enemies.
        Assert.Same(SpawnManager.Instance.environmentalHazard, Spawned(9));
        Assert.Equal(220, Spawned(9).trans.position.z);
        Assert.All(Enumerable.Range(2, 7), i => Assert.IsType<EnemyHuman>(Spawned(i)));
    }

    [Fact]
    public void LanesFollowTheLastSectionThatHoldsTheCountAndNextOfColourIsTheFrontmost()
    {
        Game.Launch();
        SpawnManager spawn = SpawnManager.Instance;
        // One Match section for scores 0 to 100 ordered Blue, Red puts blue on the left and red on
        // the right; GetNextEnemyOfColor gives the frontmost of each colour and null for Both.
        spawn.spawnSections = new[] { Section(0, 100, SpawnTypeName.Match, AttackColor.Blue, AttackColor.Red) };
        SpawnFresh(4, false);
        Assert.True(Spawned(0).spawnedLeft);
        Assert.False(Spawned(1).spawnedLeft);
        Assert.Same(Spawned(0), spawn.GetNextEnemyOfColor(AttackColor.Blue));
        Assert.Same(Spawned(1), spawn.GetNextEnemyOfColor(AttackColor.Red));
        Assert.Null(spawn.GetNextEnemyOfColor(AttackColor.Both));

        // At score 0 the first two sections hold the count and the third does not; the later of
        // the two, Opposite, wins, so blue spawns right.
        spawn.spawnSections = new[]
        {
            Section(0, 100, SpawnTypeName.Match, AttackColor.Blue),
            Section(0, 100, SpawnTypeName.Opposite, AttackColor.Blue, AttackColor.Red),
            Section(50, 100, SpawnTypeName.Match, AttackColor.Blue),
        };
        SpawnFresh(2, false);
        Assert.False(Spawned(0).spawnedLeft);
        Assert.True(Spawned(1).spawnedLeft);
    }

    /// <summary>
    /// The id joins kind and count so that each costume built here is distinct.
    /// </summary>
    static Unlock Costume(UnlockCriteriaType type, int count)
    {
        return new Unlock { unlockName = type.ToString(), unlockID = type.ToString() + count, unlockCriteriaType = type, unlockCriteriaCount = count };
    }

    static void FinishRun(int kills, int blue, int red, int doors)
    {
        UnlockManager m = UnlockManager.Instance;
        m.nKills = kills;
        m.nKillsBlue = blue;
        m.nKillsRed = red;
        m.nKillsDoor = doors;
        m.GameFinished();
    }

    /// <summary>
    /// Reads the first unlock of that kind; First throws if there is none.
    /// </summary>
    static UnlockStatus Status(UnlockCriteriaType type)
    {
        return UnlockManager.Instance.unlocks.First(u => u.unlockCriteriaType == type).CheckUnlockStatus();
    }

    [Fact]
    public void EachCriteriaKindUnlocksOnItsOwnCountAndNotUnlockableStaysLocked()
    {
        // Stored totals start at 2 and games played at 1, while every kind needs 3.
        Game.Launch(null, ("totalKills", 2), ("totalKillsBlue", 2), ("totalKillsRed", 2), ("totalKillsDoor", 2), ("totalGamesPlayed", 1));
        var kinds = System.Enum.GetValues(typeof(UnlockCriteriaType)).Cast<UnlockCriteriaType>().ToArray();
        UnlockManager.Instance.unlocks = kinds.Select(k => Costume(k, 3)).ToArray();
        UnlockCriteriaType[] totals = { UnlockCriteriaType.KillsTotal, UnlockCriteriaType.BlueTotal, UnlockCriteriaType.RedTotal, UnlockCriteriaType.DoorsTotal };
        UnlockCriteriaType[] oneRun = { UnlockCriteriaType.KillsInOneRun, UnlockCriteriaType.BlueInOneRun, UnlockCriteriaType.RedInOneRun, UnlockCriteriaType.DoorsInOneRun };

        // Run 1 with 1 of each: totals reach 2 + 1 = 3 and unlock, one-run counts of 1 and 2 games
        // played do not, and the red total is stored as 3.
        FinishRun(1, 1, 1, 1);
        Assert.All(totals, k => Assert.Equal(UnlockStatus.Unlocked_Unseen, Status(k)));
        Assert.All(oneRun, k => Assert.Equal(UnlockStatus.NotUnlocked, Status(k)));
        Assert.Equal(UnlockStatus.NotUnlocked, Status(UnlockCriteriaType.TotalGamesPlayed));
        Assert.Equal(3, PlayerPrefs.GetInt("totalKillsRed"));

        // Run 2 with 3 of each: the one-run kinds unlock and games played reaches 3, but only two
        // games fall in this session, and GameFinished clears the run's kills.
        FinishRun(3, 3, 3, 3);
        Assert.All(oneRun, k => Assert.Equal(UnlockStatus.Unlocked_Unseen, Status(k)));
        Assert.Equal(UnlockStatus.Unlocked_Unseen, Status(UnlockCriteriaType.TotalGamesPlayed));
        Assert.Equal(UnlockStatus.NotUnlocked, Status(UnlockCriteriaType.GamesPlayedInOneSession));
        Assert.Equal(0, UnlockManager.Instance.nKills);

        // Run 3 with nothing: the third game of the session unlocks that kind, NotUnlockable does
        // not unlock, and totals stand at 2 + 1 + 3 = 6 kills and 1 + 3 = 4 games.
        FinishRun(0, 0, 0, 0);
        Assert.Equal(UnlockStatus.Unlocked_Unseen, Status(UnlockCriteriaType.GamesPlayedInOneSession));
        Assert.Equal(UnlockStatus.NotUnlocked, Status(UnlockCriteriaType.NotUnlockable));
        Assert.False(UnlockManager.Instance.unlocks.First(u => u.unlockCriteriaType == UnlockCriteriaType.NotUnlockable).unlocked);
        Assert.Equal(6, PlayerPrefs.GetInt("totalKills"));
        Assert.Equal(4, PlayerPrefs.GetInt("totalGamesPlayed"));
    }

    [Fact]
    public void ViewingUnseenCostumesMarksThemSeenAndReportsEachAchievementOnce()
    {
        Game.Launch(null, ("totalGamesPlayed", 50));
        // Six costumes need 1 to 6 games, all met by the stored 50, so one finished run unlocks
        // all of them unseen.
        UnlockManager.Instance.unlocks = Enumerable.Range(0, 6).Select(i => Costume(UnlockCriteriaType.TotalGamesPlayed, 1 + i)).ToArray();
        FinishRun(0, 0, 0, 0);
        Assert.True(Game.Named("NewCostumeIcon").activeSelf);

        Game.Click("Costumes");
        // Twelve steps right pass every costume twice, yet each is marked seen and its achievement
        // reported once, so the seen count is 6.
        for (int i = 0; i < 12; i++) Game.Click("CostumeRight");

        Assert.All(UnlockManager.Instance.unlocks, u => Assert.Equal(UnlockStatus.Unlocked_Seen, u.CheckUnlockStatus()));
        Assert.Equal(6, PlayerPrefs.GetInt("UnlocksSeen"));
        Assert.Equal(1, Game.Count("ReportProgress: ACHIEVEMENT_COSTUME_1_ID"));
        Assert.Equal(1, Game.Count("ReportProgress: ACHIEVEMENT_COSTUME_3_ID"));
        Assert.Equal(1, Game.Count("ReportProgress: ACHIEVEMENT_COSTUME_5_ID"));
        Assert.False(Game.Named("NewCostumeIcon").activeSelf);
    }

    [Fact]
    public void APopUpQueuedWhileTheLastSlidesOutStillShows()
    {
        Game.Launch(null, ("totalKillsBlue", 5), ("totalGamesPlayed", 8));
        Game.StartRun();
        Game.Click("Pause");
        Game.Click("Restart");
        // the pop-up slides in after 0.5 s, stays 2 s, then slides out for 0.25 s
        Game.Wait(2.6f);
        Game.Click("Pause");
        Game.Click("Restart");
        Game.Wait(0.6f);

        PopupMessage popup = Game.Find<PopupMessage>();
        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal("Loyal Ninja Unlocked!", popup.popUpText.text);
    }

    [Fact]
    public void UIManagerRaisesALowAdCounterAndWordsCountsAndBest()
    {
        // A stored playsUntilAd of 1 is raised to 2 at launch, and a best of 1234 is expected as
        // bare digits, while 999 below keeps the best: prefix.
        Game.Launch(null, ("playsUntilAd", 1), ("highScore", 1234));
        Assert.Equal(2, PlayerPrefs.GetInt("playsUntilAd"));
        Assert.Equal("1234", UIManager.Instance.highScoreText.text);
        // Set back to 1 so that ShowStartNav words a single play.
        PlayerPrefs.SetInt("playsUntilAd", 1);

        // A score of 1 takes the singular kill, and 0 takes kills.
        Game.Manager.score = 1;
        UIManager.Instance.ShowStartNav(0, false);
        Assert.Equal("1\nkill", UIManager.Instance.endScoreText.text);
        Assert.Equal("ad in 1 play", UIManager.Instance.playsUntilAdText.text);
        Game.Manager.score = 0;
        PlayerPrefs.SetInt("highScore", 999);
        UIManager.Instance.ShowStartNav(0, false);
        Assert.Equal("0\nkills", UIManager.Instance.endScoreText.text);
        Assert.Equal("best:999", UIManager.Instance.highScoreText.text);
    }

    [Fact]
    public void GoodVoiceLineNeverRepeatsTheLastOne()
    {
        Game.Launch();
        Engine.Log.Clear();
        // Sixty calls must log sixty lines with no two neighbours equal, drawn from exactly three
        // distinct lines.
        for (int i = 0; i < 60; i++) AudioManager.Instance.PlayVoiceOverGoodClip();
        List<string> lines = Engine.Log.Where(l => l.StartsWith("sound: voiceGood")).ToList();
        Assert.Equal(60, lines.Count);
        Assert.All(Enumerable.Range(1, 59), i => Assert.NotEqual(lines[i - 1], lines[i]));
        Assert.Equal(3, lines.Distinct().Count());
    }

    [Fact]
    public void ErrorMessageBringsBackWhatItsTypeCallsFor()
    {
        Game.Launch();
        ErrorMessage error = ErrorMessage.Instance;
        // A purchase error leaves Play showing; a leaderboard error hides it until Ok, without the
        // end score; a game-over tip brings back both and deactivates the message.
        error.ShowErrorMessage("purchase", "failed", 0, ErrorMessage.ErrorType.PurchaseError);
        Game.Wait(0.5f);
        Assert.True(Game.Named("Play").activeInHierarchy);

        error.ShowErrorMessage("leaderboards", "login", 0, ErrorMessage.ErrorType.LeaderboardError);
        Game.Wait(0.5f);
        Assert.False(Game.Named("Play").activeInHierarchy);
        Game.Click("ErrorOk");
        Game.Wait(1.5f);
        Assert.True(Game.Named("Play").activeInHierarchy);
        Assert.False(UIManager.Instance.endScoreObject.gameObject.activeSelf);

        error.ShowErrorMessage("Remember", "tip", 0, ErrorMessage.ErrorType.GameOverTip);
        Game.Wait(0.5f);
        Game.Click("ErrorOk");
        Game.Wait(1.5f);
        Assert.True(Game.Named("Play").activeInHierarchy);
        Assert.True(UIManager.Instance.endScoreObject.gameObject.activeSelf);
        Assert.False(error.gameObject.activeSelf);
    }

    [Fact]
    public void LoadingScreenStartsTheAppOnceAlsoOnItsTimeout()
    {
        Game.Launch();
        int starts = Game.Count("music: music");
        // A loading screen left waiting must start the app on its own between 3.8 and 4.2 s,
        // logging the music line once more, and then deactivate.
        var waiting = new GameObject("SlowLoading", typeof(LoadingScreen)).GetComponent<LoadingScreen>();
        waiting.StartTimeOutTimer();
        Game.Wait(3.8f);
        Assert.Equal(starts, Game.Count("music: music"));
        Game.Wait(0.4f);
        Assert.Equal(starts + 1, Game.Count("music: music"));
        Assert.False(waiting.gameObject.activeSelf);

        // Two EndLoading calls and the timeout together still start the app only once.
        var answered = new GameObject("AnsweredTwice", typeof(LoadingScreen)).GetComponent<LoadingScreen>();
        answered.StartTimeOutTimer();
        answered.EndLoading(0);
        answered.EndLoading(0);
        Game.Wait(5);
        Assert.Equal(starts + 2, Game.Count("music: music"));
    }

    [Fact]
    public void EmptyTileRowPoolLeavesAGapAndLogsIt()
    {
        Game.Launch();
        TileManager tiles = Game.Manager.tileManager;
        // With the pool empty, the reset places no rows and logs the shortage once for each of the
        // three rows it wanted.
        tiles.tileRowPool.Clear();
        tiles.ResetForNewGame(true);
        Assert.Empty(tiles.activeTileRows);
        Assert.Equal(3, Game.Count("Not enough tile rows in pool"));
    }

    [Fact]
    public void TapsCountOnlyOnTheButtonsAndTheTutorialIgnoresTheWrongColour()
    {
        Game.Launch();
        Game.StartRun();
        // In the tutorial, a tap low on the screen hits no button and the right-hand tap is the
        // wrong colour, so neither starts play; the left-hand tap is blue and scores.
        Input.Tap(200, 1000);
        Game.Wait(0.1f);
        Input.Tap(900, 100);
        Game.Wait(0.1f);
        Assert.Equal(GameManager.GameState.preGame, Game.Manager.gameState);
        Assert.Equal("0", UIManager.Instance.scoreText.text);

        Input.Tap(200, 100);
        Game.Wait(1);
        Assert.Equal(GameManager.GameState.playing, Game.Manager.gameState);
        Assert.Equal("1", UIManager.Instance.scoreText.text);
    }

    [Fact]
    public void RunEndsOnTheStartNavWithoutATipOnceBestAndTipsSeenAreHigh()
    {
        // A best of 30 and 5 tips seen skip both the tutorial and the end-of-run tip, and a run of
        // 1 leaves the best at 30.
        Game.Launch(null, ("highScore", 30), ("amountOfTipsSeen", 5));
        Game.StartRun();
        Assert.False(Game.Manager.tutorialManager.shouldShowTutorial);
        Game.Strike();
        Game.Lose();
        Assert.False(ErrorMessage.Instance.showing);
        Assert.True(Game.Named("Play").activeInHierarchy);
        Assert.Equal("1\nkill", UIManager.Instance.endScoreText.text);
        Assert.Equal(30, PlayerPrefs.GetInt("highScore"));
    }
}
