/*
 * Runs the game's round flow as a scene-wide singleton set in Awake. Public calls move gameState
 * through the menu, cinematic, tutorial, playing and game-over phases, and at each step tell the
 * tile, spawn, camera, UI and player components what to do. The firstGame flag sends the first
 * restart through the cinematic and later restarts straight to the tutorial phase. While playing,
 * Update compares the player's depth with the death trigger and ends the round through GameOver,
 * which saves the best score to PlayerPrefs and then shows either a tip or the start menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class GameManager : MonoBehaviour {

    // data
    public static GameManager Instance;
    public CameraFollow cameraFollow;
    public GameState gameState;
    public int score;
    public int highScore;
    public Player player;
    public Ground[] grounds;
    public Transform deathTrigger;
    public TileManager tileManager;
    public TutorialManager tutorialManager;
    public Transform directionalLight;
    public GameObject extraDressing;

    /// <summary>
    /// Stays true until StartCinematic runs; it decides whether a restart plays the cinematic and
    /// whether SetupGame resets the camera.
    /// </summary>
    bool firstGame = true;

    public enum GameState // used to control the game.
    {
        demo, // the main menu with character running
        cinematic, // the cinematic
        preGame, // tutorial
        gameOver,
        playing,
        beingAttacked
    }

    void Awake()
    {
        Instance = this;
        Application.targetFrameRate = 60;
    }

    public void StartDemo()
    {
        gameState = GameState.demo;

        // show menu
        UIManager.Instance.ShowStartNav(0f, true);


    }

    /// <summary>
    /// On the first game the camera moves to its cinematic spot and one second is added to the
    /// wait, so RestartGame's 0.25 becomes 1.25 seconds. After the wait, any share screenshot is
    /// hidden and any pause is cleared before branching.
    /// </summary>
    IEnumerator StartPreGameAfterDelay(float delay)
    {
        LightManager.Instance.SetupForGameplay();
        if (firstGame)
        {
            cameraFollow.MoveToCinematicPosition();
            delay++;
            AudioManager.Instance.PlayClip(AudioManager.Instance.gameStart);
        }


        yield return new WaitForSeconds(delay);

        // hide share screenshot image

        if (NativeShare.Instance.gameObject.activeSelf)
        {
            NativeShare.Instance.HideScreenshot(0f);
        }

        // unpause if paused
        if (UIManager.Instance.paused)
        {
            UIManager.Instance.ForceUnpause();
        }

        if (!firstGame)
            StartPreGame();
        else
            StartCinematic();

    }

    /// <summary>
    /// The guard makes saving, the ad check, the screenshot and unlock bookkeeping happen once per
    /// round. The state change and the tip or menu display still run on every call.
    /// </summary>
    public void GameOver(float delayBeforeEndingModal, bool shouldShowNav)
    {

        if (gameState != GameState.gameOver)
        {
            tutorialManager.UpdateTutorial(null);
            UIManager.Instance.CheckIfShouldShowAd(delayBeforeEndingModal);

            // disable floor rumble
            tileManager.StopFloorRumble(true);

            // save score
            highScore = PlayerPrefs.GetInt("highScore");
            // A missing key reads as 0, so any positive first score is saved and reported; a score
            // equal to the stored best is not rewritten.
            if (score > highScore)
            {
                PlayerPrefs.SetInt("highScore", score);
                LeaderboardsAndAchievements.Instance.ReportScore(score);
                highScore = score;
            }

            UIManager.Instance.UpdateHighscore();

            UnlockManager.Instance.GameFinished();

            StartCoroutine(NativeShare.Instance.TakeScreenShot(delayBeforeEndingModal));
        }

        gameState = GameState.gameOver;

        if (shouldShowNav)
        {
            //show tips for livesaving
            int tipsSeen = PlayerPrefs.GetInt("amountOfTipsSeen");

            // Tips show while the best is under 25, or under 50 until five tips have been seen.
            // For example, a best of 40 with tipsSeen at 5 goes to the menu instead. Each shown
            // tip raises the counter.
            if (highScore < 25 || (highScore < 50 && tipsSeen < 5))
            {
                // The tip depends on what the player was targeting: a human enemy, some other
                // target, or nothing.
                if (player.currentTarget != null)
                {
                    // This is an exact type match, so a subclass of EnemyHuman gets the door tip.
                    if (player.currentTarget.GetType() == typeof(EnemyHuman))
                    {
                        ErrorMessage.Instance.ShowErrorMessage("Remember", "keep ahead of the crumbing floor by attacking quickly", delayBeforeEndingModal, ErrorMessage.ErrorType.GameOverTip);

                    }
                    else
                    {
                        ErrorMessage.Instance.ShowErrorMessage("Remember", "hit both color buttons to smash through doors", delayBeforeEndingModal, ErrorMessage.ErrorType.GameOverTip);
                    }
                }
                else
                {
                    ErrorMessage.Instance.ShowErrorMessage("Remember", "hit the color of the next enemy to attack him successfully", delayBeforeEndingModal, ErrorMessage.ErrorType.GameOverTip);
                }
                tipsSeen++;
                PlayerPrefs.SetInt("amountOfTipsSeen", tipsSeen);
            }
            else
            {
                // else show navigation
                UIManager.Instance.ShowStartNav(delayBeforeEndingModal, false);
            }

            // Gameplay objects are hidden whether a tip or the menu was shown.
            UIManager.Instance.HideGameplayObjects(0f);
        }



    }

    // this function sets up the game before the game starts (starts a new game)
    public void SetupGame(bool forceTutorial)
    {
        // will we show the tutorial?
        if (PlayerPrefs.GetInt("highScore") < 15 || forceTutorial)
        {
            // The tutorial is used while the saved best is below 15, or when the caller forces it.
            tutorialManager.shouldShowTutorial = true;
        }
        else
        {
            tutorialManager.shouldShowTutorial = false;
        }

        // destroy all enemies in the scene
        SpawnManager.Instance.Reset();

        // rotate the player around and move him into position
        player.ResetPlayer();

        // move the camera into posiion
        if (!firstGame)
        {
            // Skipped on the first game, before any cinematic has run.
            cameraFollow.ResetCamera();
        }


        // tile setup first game
        tileManager.ResetForNewGame(firstGame);

        // enemy spawn
        SpawnManager.Instance.SpawnInitialEnemies();

        for (int i = 0; i < grounds.Length; i++)
        {
            grounds[i].ResetGround();
        }

        score = 0;

        UIManager.Instance.scoreText.text = score.ToString();

        // Enemies stay frozen after spawning until StartPlaying releases them.
        SpawnManager.Instance.FreezeEnemies();


    }


    public void RestartGame()
    {

        // Waits 0.25 seconds, or 1.25 on the first game.
        StartCoroutine(StartPreGameAfterDelay(0.25f));
    }

    public void ReportAnalytics(string _eventName, Dictionary<string, object> _eventData)
    {
        Analytics.CustomEvent(_eventName, _eventData);
    }

    public void StartPreGame()
    {

        // Runs alongside the state change; the player freezes only 0.1 seconds later.
        StartCoroutine(ForceIdle());

        gameState = GameState.preGame;
        tutorialManager.StartTutorial();
        UIManager.Instance.ShowGamePlayUI();

        UIManager.Instance.HideCinematicUI();

        AudioManager.Instance.PlayClip(AudioManager.Instance.gameplayStart);

        extraDressing.SetActive(false);

        Analytics.CustomEvent("startGame", new Dictionary<string, object>
        {
            {"costume", UnlockManager.Instance.currentCostumeID}
        });
    }

    IEnumerator ForceIdle()
    {

        player.animator.SetTrigger("ForceIdle");

        // WaitForSeconds uses scaled time, so at the 0.25 slow-motion scale this takes 0.4 real
        // seconds.
        yield return new WaitForSeconds(0.1f);
        player.FreezePlayer();
    }

    void StartCinematic()
    {
        gameState = GameState.cinematic;

        tileManager.PlayCinematic();

        // Cleared here so later restarts skip the cinematic and go to StartPreGame.
        firstGame = false;


        UIManager.Instance.ShowCinematicUI();

    }

    public void IncreaseScore(int increment)
    {
        score += increment;
        UIManager.Instance.scoreText.text = score.ToString();

    }

    void Update()
    {
        // The death check runs only during play, so the player cannot fall out during the menu,
        // cinematic or tutorial.
        if (gameState == GameState.playing)
        {
            CheckDeathTrigger();
        }

        if (Input.GetKeyDown(KeyCode.S))
        {
            // Toggles between normal and quarter speed; any other scale also returns to 1.
            if (Time.timeScale == 1)
                Time.timeScale = 0.25f;
            else
                Time.timeScale = 1;

        }

        if (Input.GetKeyDown(KeyCode.D))
        {
            // The D key works in every game state.
            SkipCinematic();
        }
    }

    void CheckDeathTrigger()
    {
        if (gameState != GameState.gameOver)
        {
            // When the player's z is at or behind the trigger's z, the fall plays and GameOver
            // runs with a 1.5 second delay. GameOver moves the state away from playing, so this
            // fires once per round.
            if (player.trans.position.z <= deathTrigger.position.z)
            {
                cameraFollow.ShowFallingFloor();
                player.StartFallingAnimation();
                GameOver(1.5f, true);

            }
        }
    }

    /// <summary>
    /// Releases the enemies and the player that SetupGame and ForceIdle froze, and lets the camera
    /// follow the player.
    /// </summary>
    public void StartPlaying()
    {
        cameraFollow.StartFollowing();
        gameState = GameState.playing;
        tileManager.MoveTileMarkerForGameplay();

        SpawnManager.Instance.UnfreezeEnemies();

        player.UnfreezePlayer();


    }

    public float GetDistanceFromCamera(float z)
    {
        // Measures only along z and ignores x and y. For example, z 10 against a camera at z 4
        // gives 6.
        float distance = Mathf.Abs(z - cameraFollow.cameraTransform.position.z);
        return distance;

    }
    public float GetDistanceFromCamera(Vector3 position)
    {
        // Full 3D straight-line distance.
        float distance = Vector3.Distance(position, cameraFollow.cameraTransform.position);
        return distance;

    }

    public void SkipCinematic()
    {
        // Resets the grounds and jumps the tiles and camera straight to gameplay positions.
        // gameState is left unchanged.
        for (int i = 0; i < grounds.Length; i++)
        {
            grounds[i].ResetGround();
        }

        tileManager.SkipCinematic();
        cameraFollow.JumpToGameplayPosition();
        cameraFollow.SetupForGameplay();

    }

}
