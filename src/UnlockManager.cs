/*
 * Counts kills and games, unlocks costumes when those counts reach each unlock's target, and runs
 * the costume browser where the player previews and picks one. RecordKill fills per-run counters
 * during play. GameFinished adds them to totals kept in PlayerPrefs, marks qualifying unlocks
 * unseen, clears the run counters and calls CheckUnlocks to update the new-costume markers. Scroll
 * pages through the unlocks, and UpdateUIWithCurrentPage refreshes the text, marks an unseen
 * unlock seen and calls ApplyUnlock to dress the player. Select saves the page index, while Back
 * restores the saved one.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class UnlockManager : MonoBehaviour {

    /// <summary>
    /// Costumes in page order. currentPageNumber and the saved CurrentCostume value are indexes
    /// into this array, and ApplyUnlock treats index 0 as the costume shown without a
    /// strike-through title.
    /// </summary>
    public Unlock[] unlocks;
    public UIObject[] uiObjects;
    public UIObject[] arrows;
    public Text gameTitleText;
    public Text unlockDescriptionText;
    public Text selectButtonText;
    public GameObject[] newUnlockIconToDirectPlayer;
    public GameObject newUnlockIconOnDescription;
    public Image descriptionBackground;
    public Sprite desBackgroundLocked;
    public Sprite desBackgroundUnlocked;
    public Vector3 playerPositionEndScreen;
    public GameObject lockIcon;
    public Text newTitle;
    public RectTransform strikeThrough;
    public Material[] normalMaterials;
    public Material[] newCostumeMaterials;
    public SkinnedMeshRenderer ninjaMesh;
    public string currentCostumeID;
    public Transform hatPosition;
    public Transform weaponLeftPosition;
    public Transform weaponRightPosition;

    /// <summary>
    /// Per-run counters: RecordKill raises them, and GameFinished adds them to the stored totals
    /// and then sets them back to zero.
    /// </summary>
    [HideInInspector]
    public int nKills;
    [HideInInspector]
    public int nKillsBlue;
    [HideInInspector]
    public int nKillsRed;
    [HideInInspector]
    public int nKillsDoor;
    /// <summary>
    /// Games finished since this component started. It is never stored or reset here, so it counts
    /// only the current session. It also decides whether the browser stages the player at the
    /// end-of-game costume spot.
    /// </summary>
    [HideInInspector]
    public int nGamesPlayed;

    /// <summary>
    /// The page shown in the browser, which is also the costume currently put on the player. It can
    /// differ from the saved CurrentCostume until Select or Back brings them back in line.
    /// </summary>
    int currentPageNumber;
    bool showing;
    /// <summary>
    /// True while ninjaMesh carries normalMaterials, so ApplyNormalMaterials can skip reassigning
    /// them. It starts true, so an ApplyNormalMaterials call made before any costume material is
    /// applied does nothing.
    /// </summary>
    bool normalMaterialsApplied = true;
    /// <summary>
    /// Set once ShowUnlocksUI has moved the player up into the costume spot, so reopening the
    /// browser does not restart that move. It is cleared when the browser hides or a game finishes.
    /// </summary>
    bool playerInPosition = false;
    /// <summary>
    /// Records whether the strike-through over the title has been grown, so ApplyUnlock animates it
    /// only when moving from page 0 to another page.
    /// </summary>
    bool strikeThroughShowing = false;
    /// <summary>
    /// The swords the player starts with, which a costume without a weapon puts back.
    /// </summary>
    GameObject normalLeftSword;
    GameObject normalRightSword;

    public static UnlockManager Instance;

    void Awake () {
        // Instance points at the most recently awakened UnlockManager.
        Instance = this;
    }

    void Start () {
        // PlayerPrefs.GetInt returns 0 for a missing key, so when nothing has been saved the first
        // costume is applied.
        currentPageNumber = PlayerPrefs.GetInt("CurrentCostume");
        // The starting swords are captured before ApplyUnlock can swap them, because ApplySword
        // falls back to these references.
        normalLeftSword = GameManager.Instance.player.leftSword;
        normalRightSword = GameManager.Instance.player.rightSword;
        ApplyUnlock(currentPageNumber);
    }

    public void GameFinished () {
        bool newCostume = false;
        playerInPosition = false;

        // Each run count is added to its stored total before the check. For example, a stored
        // total of 95 plus 7 kills this run gives 102, which meets a KillsTotal target of 100.
        int totalKills = PlayerPrefs.GetInt("totalKills") + nKills;
        int totalKillsBlue = PlayerPrefs.GetInt("totalKillsBlue") + nKillsBlue;
        int totalKillsRed = PlayerPrefs.GetInt("totalKillsRed") + nKillsRed;
        int totalKillsDoor = PlayerPrefs.GetInt("totalKillsDoor") + nKillsDoor;
        int totalGamesPlayed = PlayerPrefs.GetInt("totalGamesPlayed") + 1;
        nGamesPlayed++;
        for (int i = 0; i < unlocks.Length; i ++) {
            // Only unlocks still NotUnlocked are tested, so an unlock is never announced twice.
            if (unlocks[i].CheckUnlockStatus() == UnlockStatus.NotUnlocked) {
                int unlockCriteria = unlocks[i].unlockCriteriaCount;
                int currentCount = 0;
                switch (unlocks[i].unlockCriteriaType) {
                    case UnlockCriteriaType.KillsTotal:
                        currentCount = totalKills;
                        break;
                    case UnlockCriteriaType.KillsInOneRun:
                        currentCount = nKills;
                        break;
                    case UnlockCriteriaType.BlueTotal:
                        currentCount = totalKillsBlue;
                        break;
                    case UnlockCriteriaType.BlueInOneRun:
                        currentCount = nKillsBlue;
                        break;
                    case UnlockCriteriaType.RedTotal:
                        currentCount = totalKillsRed;
                        break;
                    case UnlockCriteriaType.RedInOneRun:
                        currentCount = nKillsRed;
                        break;
                    case UnlockCriteriaType.DoorsTotal:
                        currentCount = totalKillsDoor;
                        break;
                    case UnlockCriteriaType.DoorsInOneRun:
                        currentCount = nKillsDoor;
                        break;
                    case UnlockCriteriaType.GamesPlayedInOneSession:
                        currentCount = nGamesPlayed;
                        break;
                    case UnlockCriteriaType.TotalGamesPlayed:
                        currentCount = totalGamesPlayed;
                        break;
                    // NotUnlockable compares 0 against the target, so such an unlock stays locked
                    // as long as its target is above zero. A criteria type with no case here also
                    // leaves the count at 0.
                    case UnlockCriteriaType.NotUnlockable:
                        currentCount = 0;
                        break;
                }

                if (currentCount >= unlockCriteria) {
                    newCostume = true;
                    // Unlocked_Unseen is the status that CheckUnlocks and the browser look for
                    // when showing the new-costume markers.
                    unlocks[i].SetUnlockStatus(UnlockStatus.Unlocked_Unseen);
                    PopupMessage.Instance.QueueMessage(unlocks[i].unlockName + " Ninja Unlocked!");
                    Analytics.CustomEvent("costumeUnlocked", new Dictionary<string, object>
                    {
                        { "costume", unlocks[i].unlockID },
                        { "totalKills", totalKills },
                        { "totalKillsBlue", totalKillsBlue },
                        { "totalKillsRed", totalKillsRed },
                        { "totalKillsDoor", totalKillsDoor },
                        { "totalGamesPlayed", totalGamesPlayed }
                    });
                }
            }
        }

        // The totals are saved whether or not anything unlocked.
        PlayerPrefs.SetInt("totalKills", totalKills);
        PlayerPrefs.SetInt("totalKillsBlue", totalKillsBlue);
        PlayerPrefs.SetInt("totalKillsRed", totalKillsRed);
        PlayerPrefs.SetInt("totalKillsDoor", totalKillsDoor);
        PlayerPrefs.SetInt("totalGamesPlayed", totalGamesPlayed);

        // The run counters are cleared only after the loop and the save, because the InOneRun
        // criteria read them above. nGamesPlayed is left unchanged.
        nKills = 0;
        nKillsBlue = 0;
        nKillsRed = 0;
        nKillsDoor = 0;

        // This runs after the statuses change, so the markers reflect any costume unlocked just
        // now.
        CheckUnlocks();

        // The end-of-game clip plays only when nothing was unlocked this run.
        if (!newCostume) {
            AudioManager.Instance.PlayClipAfterDelay(AudioManager.Instance.gameplayEnd, .5f);
        }

        Analytics.CustomEvent("gameOver", new Dictionary<string, object>
                    {
                        { "score", GameManager.Instance.score },
                        { "totalKills", totalKills },
                        { "totalKillsBlue", totalKillsBlue },
                        { "totalKillsRed", totalKillsRed },
                        { "totalKillsDoor", totalKillsDoor },
                        { "totalGamesPlayed", totalGamesPlayed }
                    });
    }

    public void CheckUnlocks () {
        bool newOne = false;
        // Every unlock is scanned, and a single unseen one is enough to show the markers.
        for (int i = 0; i < unlocks.Length; i++) {
            if (unlocks[i].CheckUnlockStatus() == UnlockStatus.Unlocked_Unseen) {
                newOne = true;
            } 
        }

        if (newOne) {
            ToggleIconsToDirectPlayerToUnlock(true);
            UIManager.Instance.PulseCostumeButton();
        } else {
            ToggleIconsToDirectPlayerToUnlock(false);
            UIManager.Instance.unlocksButton.StopPulse();
        }
    }

    /// <summary>
    /// Opens the costume browser, hiding the bottom nav, end score, ad UI, best score and
    /// screenshot, pulsing the arrows and refreshing the current page.
    /// </summary>
    public void ShowUnlocksUI () {
        showing = true;
        UIManager.Instance.HideBottomNav();
        UIManager.Instance.endScoreObject.Hide(0f, true);
        for (int i = 0; i < uiObjects.Length; i ++) {
            uiObjects[i].Show(0f, false);
        }
        for (int i = 0; i < arrows.Length; i ++) {
            arrows[i].Pulse();
        }

        UpdateUIWithCurrentPage();

        // The player is staged only after a game has been played. It is placed 25 units below the
        // costume spot and tweened up into it over 0.4 seconds, with spawns reset, the costume
        // pose applied and lighting set up.
        if (nGamesPlayed > 0 && !playerInPosition) {
            playerInPosition = true;
            GameManager.Instance.player.ResetPlayer();
            GameManager.Instance.player.trans.rotation = GameManager.Instance.cameraFollow.endCharacterCostumePosition.rotation;
            GameManager.Instance.player.trans.position = GameManager.Instance.cameraFollow.endCharacterCostumePosition.position - new Vector3(0, 25, 0);
            GameManager.Instance.player.trans.DOMove(GameManager.Instance.cameraFollow.endCharacterCostumePosition.position, .4f);
            SpawnManager.Instance.Reset();
            GameManager.Instance.player.ApplyCostumePose();
            LightManager.Instance.SetupForEndGameCostume();
        }

        UIManager.Instance.HideAdUI();
        UIManager.Instance.bestScoreObject.Hide(0f, true);
        NativeShare.Instance.HideScreenshot(0f);
    }

    /// <summary>
    /// Closes the browser. If the player was staged, it drops 35 units over 0.4 seconds, further
    /// than the 25 it rose, and the ad UI is reconsidered.
    /// </summary>
    void HideUnlocksUI () {
        showing = false;
        for (int i = 0; i < uiObjects.Length; i ++) {
            uiObjects[i].Hide(0f, true);
        }

        if (nGamesPlayed > 0) {
            GameManager.Instance.player.trans.DOMove(GameManager.Instance.player.trans.position - new Vector3(0, 35, 0), .4f);
            playerInPosition = false;
            UIManager.Instance.CheckIfShouldShowAdUI();
        }
        UIManager.Instance.bestScoreObject.Show(0f, false);
    }

    void UpdateUIWithCurrentPage () {
        

        // The unlocked field decides between the select and locked text, while the new-unlock
        // marker below relies on CheckUnlockStatus.
        if (unlocks[currentPageNumber].unlocked) {
            selectButtonText.text = "select";
            lockIcon.SetActive(false);
            unlockDescriptionText.text = unlocks[currentPageNumber].unlockDescription;
            descriptionBackground.sprite = desBackgroundUnlocked;
        } else {
            selectButtonText.text = "locked";
            lockIcon.SetActive(true);

            unlockDescriptionText.text = unlocks[currentPageNumber].unlockDescription;
            descriptionBackground.sprite = desBackgroundLocked;

            // Progress comes from GetUnlockAmountProgress and is shown against the unlock's target
            // count.
            if (unlocks[currentPageNumber].showProgress) {
                unlockDescriptionText.text += "\n" + "Progress: " + GetUnlockAmountProgress(unlocks[currentPageNumber]) + " / " + unlocks[currentPageNumber].unlockCriteriaCount;
            }
        }

        // Viewing an unseen unlock marks it seen, so the marker on the description shows only on
        // the first view. CheckUnlocks then clears the markers that direct the player if no other
        // unseen unlock remains.
        if (unlocks[currentPageNumber].CheckUnlockStatus() == UnlockStatus.Unlocked_Unseen) {
            newUnlockIconOnDescription.SetActive(true);
            unlocks[currentPageNumber].SetUnlockStatus(UnlockStatus.Unlocked_Seen);
            CheckUnlocks();
            // UnlocksSeen counts first views across sessions. An achievement is reported when the
            // count reaches exactly 1, 3, 5, 10 or 15, so each one fires once as the count passes
            // it.
            int unlocksSeen = PlayerPrefs.GetInt("UnlocksSeen");
            unlocksSeen++;
            if (unlocksSeen == 1) {
                LeaderboardsAndAchievements.Instance.ReportAchievement(LeaderboardsAndAchievements.Achievements.Costume1);
            } else if (unlocksSeen == 3) {
                LeaderboardsAndAchievements.Instance.ReportAchievement(LeaderboardsAndAchievements.Achievements.Costume3);
            } else if (unlocksSeen == 5) {
                LeaderboardsAndAchievements.Instance.ReportAchievement(LeaderboardsAndAchievements.Achievements.Costume5);
            } else if (unlocksSeen == 10) {
                LeaderboardsAndAchievements.Instance.ReportAchievement(LeaderboardsAndAchievements.Achievements.Costume10);
            } else if (unlocksSeen == 15) {
                LeaderboardsAndAchievements.Instance.ReportAchievement(LeaderboardsAndAchievements.Achievements.Costume15);
            }
            PlayerPrefs.SetInt("UnlocksSeen", unlocksSeen);
        } else {
            newUnlockIconOnDescription.SetActive(false);
        }

        
        // The page's costume is previewed on the player even when it is locked; only Select keeps
        // it.
        ApplyUnlock(currentPageNumber);
    }

    /// <summary>
    /// The current page's hat is removed before the index moves, so only the shown costume's hat
    /// stays attached. Paging wraps around: with 5 unlocks, moving left from page 0 goes to page 4,
    /// and moving right from page 4 goes to page 0.
    /// </summary>
    public void Scroll (bool left) {
        RemoveUnlock(currentPageNumber);
        if (left) {
            currentPageNumber--;
            if (currentPageNumber < 0) {
                currentPageNumber = unlocks.Length - 1;
            }
        } else {
            currentPageNumber++;
            if (currentPageNumber >= unlocks.Length) {
                currentPageNumber = 0;
            }
        }
        UpdateUIWithCurrentPage();
    }

    public void Select () {
        // A locked page cannot be selected, and the browser stays open.
        if (unlocks[currentPageNumber].unlocked) {
            ApplyUnlock(currentPageNumber);
            UIManager.Instance.ShowBottomNav();
            if (nGamesPlayed > 0) {
                UIManager.Instance.endScoreObject.Show(0f, false);
            }
            HideUnlocksUI();
            // Start and Back later read this saved index to restore the costume.
            PlayerPrefs.SetInt("CurrentCostume", currentPageNumber);
        }
    }

    /// <summary>
    /// Discards the preview: removes the previewed hat, returns to the saved costume index and
    /// reapplies it before closing the browser.
    /// </summary>
    public void Back () {
        RemoveUnlock(currentPageNumber);
        currentPageNumber = PlayerPrefs.GetInt("CurrentCostume");
        ApplyUnlock(currentPageNumber);
        UIManager.Instance.ShowBottomNav();
        HideUnlocksUI();
        if (nGamesPlayed > 0) {
            UIManager.Instance.endScoreObject.Show(0f, false);
        }
    }

    void ApplyUnlock (int unlockNumber) {
        // The hat is reparented under hatPosition with zero local position and rotation, so it
        // sits exactly at that anchor.
        if (unlocks[unlockNumber].hat != null) {
            unlocks[unlockNumber].hat.transform.parent = hatPosition;
            unlocks[unlockNumber].hat.transform.localPosition = Vector3.zero;
            unlocks[unlockNumber].hat.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
        gameTitleText.text = unlocks[unlockNumber].unlockName;
        float punch = .25f;

        // Any page other than 0 shows the strike-through with the costume's name as a new title.
        // The first move away from page 0 grows the strike-through over 0.25 seconds and only then
        // reveals the title through ShowNewTitle; later page changes just punch the visible title.
        if (unlockNumber > 0) {
            if (!strikeThroughShowing) {
                strikeThroughShowing = true;
                strikeThrough.gameObject.SetActive(true);
                strikeThrough.DOKill();
                strikeThrough.DOScaleX(1, .25f).OnComplete(new TweenCallback(ShowNewTitle));
            } else {
                // The running tween is killed and the scale reset, so the new punch starts from
                // normal size.
                newTitle.transform.DOKill();
                newTitle.transform.localScale = Vector3.one;
                newTitle.transform.DOPunchScale(new Vector3(punch, punch, punch), .15f);
            }
            
            newTitle.text = unlocks[unlockNumber].unlockName;
        } else {
            // Page 0 hides the new title at once and shrinks the strike-through back to zero
            // width.
            strikeThroughShowing = false;
            newTitle.gameObject.SetActive(false);
            strikeThrough.DOKill();
            strikeThrough.DOScaleX(0, .25f);
        }

        // A costume material replaces every material slot on the mesh; without one, the normal
        // materials are restored.
        if (unlocks[unlockNumber].costumeMaterial != null) {
            ApplyCostumeMaterials(unlocks[unlockNumber].costumeMaterial);
        } else {
            ApplyNormalMaterials();
        }
        ApplySword(unlocks[unlockNumber]);
        currentCostumeID = unlocks[unlockNumber].unlockID;
    }

    /// <summary>
    /// Called when the strike-through finishes growing; it shows the new title with a punch of 0.25
    /// over 0.15 seconds.
    /// </summary>
    void ShowNewTitle () {
        float punch = .25f;
        newTitle.gameObject.SetActive(true);
        newTitle.transform.DOKill();
        newTitle.transform.DOPunchScale(new Vector3(punch, punch, punch), .15f);
    }

    /// <summary>
    /// Hats are parked under this component at -1000 on each axis instead of being destroyed, so
    /// ApplyUnlock can reuse them.
    /// </summary>
    void RemoveUnlock (int unlockNumber) {
        if (unlocks[unlockNumber].hat != null) {
            unlocks[unlockNumber].hat.transform.parent = transform;
            unlocks[unlockNumber].hat.transform.position = new Vector3(-1000f, -1000f, -1000f);
        }
    }

    public void RecordKill (AttackColor color) {
        // Every kill adds to nKills. Blue and Red kills also add to their own counters, and a Both
        // kill counts as a door kill.
        nKills++;
        if (color == AttackColor.Blue) {
            nKillsBlue++;
        } else if (color == AttackColor.Red) {
            nKillsRed++;
        } else if (color == AttackColor.Both) {
            nKillsDoor++;
        }
    }

    void Update () {
        // Pressing U calls UnlockAll.
        if (Input.GetKeyDown(KeyCode.U)) {
            UnlockAll();
        }
    }

    /// <summary>
    /// Marks every unlock seen rather than unseen, so no new-costume markers appear and
    /// UpdateUIWithCurrentPage does not count these unlocks toward the seen achievements.
    /// </summary>
    public void UnlockAll () {
        for (int i = 0; i < unlocks.Length; i ++) {
            unlocks[i].SetUnlockStatus(UnlockStatus.Unlocked_Seen);
        }
        CheckUnlocks();
    }

    void ToggleIconsToDirectPlayerToUnlock (bool show) {
        for (int i = 0; i < newUnlockIconToDirectPlayer.Length; i++) {
            newUnlockIconToDirectPlayer[i].SetActive(show);
        }
    }

    /// <summary>
    /// Returns the count that an unlock's criteria type is measured by. Totals come from
    /// PlayerPrefs, so after GameFinished they include the last run, while the InOneRun counters
    /// read zero. NotUnlockable and any other unlisted type give 0.
    /// </summary>
    int GetUnlockAmountProgress (Unlock unlockToCheck) {
        int amount = 0;
        
        int totalKills = PlayerPrefs.GetInt("totalKills");
        int totalKillsBlue = PlayerPrefs.GetInt("totalKillsBlue");
        int totalKillsRed = PlayerPrefs.GetInt("totalKillsRed");
        int totalKillsDoor = PlayerPrefs.GetInt("totalKillsDoor");
        int totalGamesPlayed = PlayerPrefs.GetInt("totalGamesPlayed");
        switch (unlockToCheck.unlockCriteriaType) {
            case UnlockCriteriaType.KillsTotal:
                amount = totalKills;
                break;
            case UnlockCriteriaType.KillsInOneRun:
                amount = nKills;
                break;
            case UnlockCriteriaType.BlueTotal:
                amount = totalKillsBlue;
                break;
            case UnlockCriteriaType.BlueInOneRun:
                amount = nKillsBlue;
                break;
            case UnlockCriteriaType.RedTotal:
                amount = totalKillsRed;
                break;
            case UnlockCriteriaType.RedInOneRun:
                amount = nKillsRed;
                break;
            case UnlockCriteriaType.DoorsTotal:
                amount = totalKillsDoor;
                break;
            case UnlockCriteriaType.DoorsInOneRun:
                amount = nKillsDoor;
                break;
            case UnlockCriteriaType.GamesPlayedInOneSession:
                amount = nGamesPlayed;
                break;
            case UnlockCriteriaType.TotalGamesPlayed:
                amount = totalGamesPlayed;
                break;
        }

        return amount;
    }

    void ApplyNormalMaterials () {
        if (!normalMaterialsApplied) {
            ninjaMesh.materials = normalMaterials;
            normalMaterialsApplied = true;
        }
    }

    void ApplyCostumeMaterials (Material material) {
        // Every slot in newCostumeMaterials is overwritten with the one material, and the same
        // array is reused for each costume.
        for (int i = 0; i < newCostumeMaterials.Length; i ++) {
            newCostumeMaterials[i] = material;
        }
        ninjaMesh.materials = newCostumeMaterials;
        normalMaterialsApplied = false;
    }

    /// <summary>
    /// A costume without a weapon gets the player's starting sword back. A replaced sword is
    /// unparented and parked far off-screen.
    /// </summary>
    void ApplySword (Unlock unlock) {
        // Unity's bool conversion treats a missing weapon as false, so the starting sword is used
        // instead.
        GameObject weaponLeft = unlock.weaponLeft ? unlock.weaponLeft : normalLeftSword;
        GameObject weaponRight = unlock.weaponRight ? unlock.weaponRight : normalRightSword;
        if (weaponLeft) {
            // The sword currently held is detached and parked before the new one is attached at
            // the hand anchor. The player's reference is then updated so the next call parks the
            // right object.
            GameManager.Instance.player.leftSword.transform.parent = null;
            GameManager.Instance.player.leftSword.transform.position = new Vector3(-1000f, -1000f, -1000f);
            weaponLeft.transform.parent = GameManager.Instance.player.leftSwordTransform;
            weaponLeft.transform.position = GameManager.Instance.player.leftSwordTransform.position;
            weaponLeft.transform.rotation = GameManager.Instance.player.leftSwordTransform.rotation;
            GameManager.Instance.player.leftSword = weaponLeft;

            
        }
        if (weaponRight) {
            GameManager.Instance.player.rightSword.transform.parent = null;
            GameManager.Instance.player.rightSword.transform.position = new Vector3(-1000f, -1000f, -1000f);
            weaponRight.transform.parent = GameManager.Instance.player.rightSwordTransform;
            weaponRight.transform.position = GameManager.Instance.player.rightSwordTransform.position;
            weaponRight.transform.rotation = GameManager.Instance.player.rightSwordTransform.rotation;
            GameManager.Instance.player.rightSword = weaponRight;
        }
    }
}
