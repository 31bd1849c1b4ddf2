/*
 * Runs the game's menus and overlays. It slides groups of UIObject panels in and out for the title
 * screen, gameplay, settings, unlocks, pause and credits, and keeps mute, frame rate, ad cadence
 * and the best-score label in step. Mute, high score, the plays-until-ad counter and the
 * remove-ads flag are kept in PlayerPrefs and read back in Awake. Screen flow goes through
 * GameManager and UnlockManager: PlayButtonHit starts a run and hides the start UI, and
 * ShowStartNav brings it back with the final score. CheckIfShouldShowAd and CheckIfShouldShowAdUI
 * share the stored plays-until-ad counter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour {
    /// <summary>
    /// Assigned in Awake, so other scripts can reach the manager through it only after this object
    /// has woken.
    /// </summary>
    public static UIManager Instance;

    public UIObject[] startScreenObjects;
    public UIObject[] gameplayObjects;
    public UIObject[] bottomNav;
    public UIObject[] unlockObjects;
    public UIObject pauseMenu;
    public UIObject settingsMenu;
    public UIObject skipCinematicButton;
    public UIObject playButton;
    public UIObject unlocksButton;
    public UIObject creditsPanel;
    public Text playsUntilAdText;
    public Text scoreText;
    public UIObject playsUntilAdTextObject;
    public UIObject bestScoreObject;
    public GameObject fpsButton;
    public Text highScoreText;
    public bool paused;
    public bool settingsOpen;
    public bool socialAuthenticated;

    public Sprite audioOn;
    public Sprite audioOff;
    public Button audioButton;

    private bool muted;
    private bool fps30;
    private int retryCount;

    public string twitterUrl;

    /// <summary>
    /// Plays left before the next ad. The PlayerPrefs copy under "playsUntilAd" is the
    /// authoritative value and is reread before each use.
    /// </summary>
    private int playsUntilAd;
    public int totalPlaysUntilAd;

    public Text fpsText;
    public CanvasGroup splash;

    public Button removeAdsButton;
    public Button restorePurchasesButton;
    public Text removeAdsButtonText;
    public GameObject purchaseInProgress;

    public CanvasGroup instructionsCanvasGroup;

    public UIObject endScoreObject;
    public Text endScoreText;

    public HighscoreIndicator highscoreIndicator;

    private bool removeAds;

    private string androidGameId = "YOUR_ANDROID_GAME_ID";
    private string iosGameId = "YOUR_IOS_GAME_ID";

    public GameObject titleScreenUI;
    public GameObject titleObject;

    void Awake() {
        Instance = this;
        // Stays hidden until CheckIfShouldShowAdUI decides there is a countdown to show.
        playsUntilAdTextObject.gameObject.SetActive(false);

        if (PlayerPrefs.GetInt("muted") == 1) {
            muted = true;
            SetMute();
        }

        // On first launch the counter is seeded from totalPlaysUntilAd. A stored value below 2 is
        // raised to 2, so a saved 1 becomes 2 and the next CheckIfShouldShowAd only brings it down
        // to 1, not to 0.
        if (!PlayerPrefs.HasKey("playsUntilAd")) {
            PlayerPrefs.SetInt("playsUntilAd", totalPlaysUntilAd);
            playsUntilAd = totalPlaysUntilAd;
        } else {
            playsUntilAd = PlayerPrefs.GetInt("playsUntilAd");
            if (playsUntilAd < 2) {
                playsUntilAd = 2;
                PlayerPrefs.SetInt("playsUntilAd", 2);
            }
        }

        // This sets only the in-memory flag and the button state; the stored "removeAds" key is
        // only read here.
        if (PlayerPrefs.GetInt("removeAds") == 1) {
            RemoveAds();
        }

        restorePurchasesButton.gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start () {
        string gameId = null;

        gameId = androidGameId;

        // Ads are initialised in non-test mode only when the platform supports them and they are
        // not already initialised, so a reloaded scene does not initialise them twice.
        if (Advertisement.isSupported) {
            if (!Advertisement.isInitialized) {
                Advertisement.Initialize(gameId, false);
            }
        }
    }

    public void StartApp() {
        GameManager.Instance.StartDemo();
    }

    public void ShowStartNav(float delay, bool firstShow) {
        UpdateHighscore();
        this.playsUntilAdTextObject.gameObject.SetActive(false);

        // firstShow skips the end-of-run score and the ad countdown, which need a finished game.
        if (!firstShow) {
            CheckIfShouldShowAdUI();

            // The singular is used only for exactly one, e.g. 0 gives "0\nkills", 1 gives
            // "1\nkill".
            if (GameManager.Instance.score == 0 || GameManager.Instance.score > 1) {
                this.endScoreText.text = GameManager.Instance.score + "\nkills";
            } else {
                this.endScoreText.text = GameManager.Instance.score + "\nkill";
            }

            // The score appears half a second after the other start objects.
            this.endScoreObject.Show(delay + 0.5f);
        }

        for (int i = 0; i < this.startScreenObjects.Length; i++) {
            this.startScreenObjects[i].Show(delay);
        }

        this.playButton.Show(delay, true);

        UnlockManager.Instance.CheckUnlocks();
    }

    public void HideGameplayObjects(float delay) {
        for (int i = 0; i < this.gameplayObjects.Length; i++) {
            this.gameplayObjects[i].Hide(delay);
        }
    }

    public void PlayButtonHit(bool forceTutorial = false) {
        GameManager.Instance.SetupGame(forceTutorial);
        GameManager.Instance.RestartGame();

        // Settings are closed through ToggleSettings so settingsOpen stays in step. HideStartUI
        // must run after that, because closing settings shows the bottom nav and the play button
        // again.
        if (settingsOpen) {
            this.ToggleSettings();
        }
        this.HideStartUI();

        retryCount++;
        NativeShare.Instance.HideScreenshot(0f);

        if (ErrorMessage.Instance.showing) {
            ErrorMessage.Instance.HideErrorMessage();
        }
    }

    public void HideStartUI() {
        for (int i = 0; i < this.startScreenObjects.Length; i++) {
            this.startScreenObjects[i].Hide(0f);
        }
        this.playButton.Hide(0f, true);
        this.endScoreObject.Hide(0f);
    }

    public void ShowTapToBeginJustUI() {
        for (int i = 0; i < this.startScreenObjects.Length; i++) {
            this.startScreenObjects[i].Show();
        }
        this.playButton.Show(0f, true);
        UnlockManager.Instance.CheckUnlocks();
    }

    public void TogglePause() {
        paused = !paused;

        if (paused) {
            AudioManager.Instance.PlayClip(AudioManager.Instance.uiButtonOpen);
            // With timeScale at 0 gameplay freezes, but UIObject tweens run on unscaled time, so
            // the pause menu still animates.
            Time.timeScale = 0;
            this.pauseMenu.Show();

            // Volume is zeroed directly and muted is left alone, so the saved preference is
            // untouched; SetMute on resume restores the volume from it.
            AudioListener.volume = 0;

            this.HideGameplayObjects(0f);
        } else {
            AudioManager.Instance.PlayClip(AudioManager.Instance.uiButtonClose);
            Time.timeScale = 1;
            this.pauseMenu.Hide(0f, true);

            this.SetMute();

            this.ShowGamePlayUI();
        }
    }

    /// <summary>
    /// Same as the resume branch of TogglePause, except that the gameplay UI is not shown again.
    /// </summary>
    public void ForceUnpause() {
        paused = false;

        AudioManager.Instance.PlayClip(AudioManager.Instance.uiButtonClose);
        Time.timeScale = 1;
        this.pauseMenu.Hide(0f, true);

        this.SetMute();
    }

    public void ToggleSettings() {
        settingsOpen = !settingsOpen;

        if (settingsOpen) {
            this.settingsMenu.Show();

            this.HideBottomNav();

            this.endScoreObject.Hide(0f);
            this.HideAdUI();
            this.bestScoreObject.Hide(0f);
        } else {
            if (ErrorMessage.Instance.showing) {
                ErrorMessage.Instance.HideErrorMessage();
            }

            this.settingsMenu.Hide(0f, true);
            this.bestScoreObject.Show();

            this.ShowBottomNav();

            // The end score and ad countdown come back only after at least one game has been
            // played.
            if (UnlockManager.Instance.nGamesPlayed > 0) {
                this.endScoreObject.Show();
                UIManager.Instance.CheckIfShouldShowAdUI();
            }
        }
    }

    public void GoToTwitter() {
        Application.OpenURL(this.twitterUrl);
    }

    public void ToggleMute() {
        muted = !muted;
        this.SetMute();
    }

    /// <summary>
    /// Writes the choice under "muted", which Awake reads back on the next launch.
    /// </summary>
    void SetMute() {
        if (muted) {
            this.audioButton.image.sprite = audioOff;
            AudioListener.volume = 0;
            PlayerPrefs.SetInt("muted", 1);
        } else {
            this.audioButton.image.sprite = audioOn;
            AudioListener.volume = 1;
            PlayerPrefs.SetInt("muted", 0);
        }
    }

    /// <summary>
    /// fps30 starts false and is not stored, so the frame rate is left as it is until the first
    /// toggle, which selects 30.
    /// </summary>
    public void ToggleFPS() {
        fps30 = !fps30;
        this.SetFPS();
    }

    /// <summary>
    /// 30 frames a second when fps30 is set, else 60.
    /// </summary>
    void SetFPS() {
        Application.targetFrameRate = fps30 ? 30 : 60;
    }

    IEnumerator ShowAdAfterDelay(float delay) {
        // WaitForSeconds counts scaled time, so the wait does not advance while the game is
        // paused.
        yield return new WaitForSeconds(delay);

        this.ShowAd();
    }

    void ShowAd() {
        // Does nothing when ads are removed or none is ready. CheckIfShouldShowAd has already
        // reset the countdown by then.
        if (!removeAds && Advertisement.IsReady()) {
            Advertisement.Show();
        }
    }

    /// <summary>
    /// Awake also calls this when the stored flag is set. It disables the purchase button and hides
    /// the countdown.
    /// </summary>
    public void RemoveAds() {
        removeAdsButton.interactable = false;
        removeAdsButtonText.text = "ads removed";

        this.removeAds = true;
        this.playsUntilAdTextObject.gameObject.SetActive(false);
    }

    public void UpdateRemoveAdsPrice(string priceString) {
        // Ignored once ads are removed, so a price that arrives late cannot overwrite "ads
        // removed".
        if (!removeAds) {
            removeAdsButtonText.text = "remove ads\n" + priceString;
        }
    }

    public void TogglePurchaseInProgress(bool show) {
        this.purchaseInProgress.SetActive(show);
    }

    public void ShowInstructions() {
        // The object is activated before the fade, since the fade cannot be seen on an inactive
        // object.
        this.instructionsCanvasGroup.gameObject.SetActive(true);
        this.instructionsCanvasGroup.DOFade(1f, 0.5f);
    }

    public void HideInstructions() {
        // Deactivation waits until the 0.5 s fade to transparent has finished.
        this.instructionsCanvasGroup.DOFade(0f, 0.5f).OnComplete(this.DeactivateInstructions);
    }

    public void DeactivateInstructions() {
        this.instructionsCanvasGroup.gameObject.SetActive(false);
    }

    public void DeleteData() {
        // Only the high score is reset. Other stored keys, such as mute, the ad counter and unlock
        // status, are kept.
        PlayerPrefs.SetInt("highScore", 0);
        this.UpdateHighscore();
    }

    public void ShowGamePlayUI() {
        for (int i = 0; i < this.gameplayObjects.Length; i++) {
            this.gameplayObjects[i].Show();
        }
    }

    public void ShowCinematicUI() {
        this.skipCinematicButton.Show();
    }

    public void HideCinematicUI() {
        this.skipCinematicButton.Hide();
    }

    public void ShowUnlocksUI() {
        HideBottomNav();
        for (int i = 0; i < this.unlockObjects.Length; i++) {
            this.unlockObjects[i].Show();
        }
    }

    public void HideUnlocksUI() {
        ShowBottomNav();
        for (int i = 0; i < this.unlockObjects.Length; i++) {
            this.unlockObjects[i].Hide();
        }
    }

    public void ShowBottomNav() {
        for (int i = 0; i < this.bottomNav.Length; i++) {
            this.bottomNav[i].Show();
        }

        this.playButton.Show(0f, true);
        UnlockManager.Instance.CheckUnlocks();
    }

    public void HideBottomNav() {
        for (int i = 0; i < this.bottomNav.Length; i++) {
            this.bottomNav[i].Hide();
        }
        this.playButton.Hide(0f, true);
    }

    public void CheckIfShouldShowAd(float delayOnShow) {
        // Counts down only when ads are not removed and the best score is above 9. Example with
        // totalPlaysUntilAd 5: a stored 2 becomes 1 and is saved; a stored 1 becomes 0, schedules
        // the ad after delayOnShow, and 5 is saved.
        if (!removeAds && GameManager.Instance.highScore > 9) {
            playsUntilAd = PlayerPrefs.GetInt("playsUntilAd");
            playsUntilAd--;
            if (playsUntilAd == 0) {
                StartCoroutine(this.ShowAdAfterDelay(delayOnShow));

                playsUntilAd = totalPlaysUntilAd;
            }

            PlayerPrefs.SetInt("playsUntilAd", playsUntilAd);
        }
    }

    public void CheckIfShouldShowAdUI() {
        // Only reads the counter and never decrements it. For example, 3 gives "ad in 3 plays", 1
        // gives "ad in 1 play", and 0 shows nothing.
        if (!removeAds && GameManager.Instance.highScore > 9) {
            playsUntilAd = PlayerPrefs.GetInt("playsUntilAd");

            if (playsUntilAd > 0) {
                this.playsUntilAdTextObject.gameObject.SetActive(true);
                this.playsUntilAdTextObject.Show();
                if (playsUntilAd > 1) {
                    playsUntilAdText.text = "ad in " + playsUntilAd.ToString() + " plays";
                } else {
                    playsUntilAdText.text = "ad in " + playsUntilAd.ToString() + " play";
                }
            }
        }
    }

    public void HideAdUI() {
        this.playsUntilAdTextObject.Hide(0f, true);
    }

    public void UpdateHighscore() {
        // Also reloads GameManager.highScore from storage, which gates both ad checks. Above 999
        // the prefix is dropped, e.g. 42 gives "best:42" and 1000 gives "1000".
        GameManager.Instance.highScore = PlayerPrefs.GetInt("highScore");
        string output = "best:" + GameManager.Instance.highScore.ToString();
        if (GameManager.Instance.highScore > 999) {
            output = GameManager.Instance.highScore.ToString();
        }
        highScoreText.text = output;
    }

    public void UnlockAllCostumes() {
        UnlockManager.Instance.UnlockAll();
    }

    public void PulseCostumeButton() {
        // Moves the pulse from the play button to the unlocks button.
        this.playButton.StopPulse();
        this.unlocksButton.Pulse();
    }

    public void TurnOffUI() {
        titleScreenUI.SetActive(false);
    }

    public void TurnOffTitle() {
        titleObject.SetActive(false);
    }

    public void ResetGame() {
        // Reloading the scene rebuilds its objects, and Awake reads the stored settings again.
        SceneManager.LoadScene("GameScene");
    }

    public void ShowCredits() {
        settingsMenu.Hide();
        creditsPanel.Show();
    }

    public void HideCredits() {
        settingsMenu.Show();
        creditsPanel.Hide();
    }

    /// <summary>
    /// Unpauses first when paused. A running game is ended with score 0 and started again at once.
    /// </summary>
    public void RestartGameFromPause() {
        if (paused) {
            TogglePause();
        }
        // Only a run in progress is ended and restarted. At game over this method just unpauses
        // and records the event.
        if (GameManager.Instance.gameState != GameManager.GameState.gameOver) {
            GameManager.Instance.GameOver(0, false);
            PlayButtonHit();
        }
        Analytics.CustomEvent("restartedFromPause");
    }

    /// <summary>
    /// Return restarts from the keyboard, paused or not.
    /// </summary>
    void Update() {
        if (Input.GetKeyDown(KeyCode.Return)) {
            this.RestartGameFromPause();
        }
    }

    public void PauseButtonHit() {
        // Pausing is ignored once the game is over.
        if (GameManager.Instance.gameState != GameManager.GameState.gameOver) {
            TogglePause();
        }
    }
}
