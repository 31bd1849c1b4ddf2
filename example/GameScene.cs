// The host's part: builds in code the scene that the game's scripts expect, as the Unity scene
// would, with blank placeholders for art and sound, and registers it as "GameScene".
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class GameScene
{
    /// <summary>
    /// The same string both registers the builder and loads the scene, so the two calls in Load
    /// depend on it matching itself.
    /// </summary>
    public const string Name = "GameScene";
    /// <summary>
    /// Handed to the Share button's click in Build, where it goes out together with the screenshot.
    /// </summary>
    public const string ShareText = "I'm striking ninjas by their colour. Can you beat my score?";

    /// <summary>Loads the scene with its PlayerPrefs kept under the given folder.</summary>
    public static void Load(string dataPath)
    {
        // Set first, before the scene is registered or loaded, so anything the scene stores goes
        // under the given folder from its very first read.
        Application.persistentDataPath = dataPath;
        // Loading always starts at normal speed, whatever time scale an earlier session left
        // behind.
        Time.timeScale = 1f;
        // The builder is registered under Name before the load asks for that same name.
        Engine.RegisterScene(Name, Build);
        SceneManager.LoadScene(Name);
    }

    /// <summary>
    /// Creates the object with all the listed components, then parents it before setting
    /// localPosition, so the position is an offset from the parent; with a null parent it is a
    /// position at the scene root. For example, Obj("Head", player.transform, (0, 2, 0)) sits 2
    /// units above wherever the player is.
    /// </summary>
    static GameObject Obj(string name, Transform parent, Vector3 position, params Type[] types)
    {
        var g = new GameObject(name, types);
        g.transform.SetParent(parent);
        g.transform.localPosition = position;
        return g;
    }

    /// <summary>
    /// Prepends RectTransform to the requested components, so every UI object is built with one;
    /// Panel and Program.OnScreen cast the transform to RectTransform and rely on this. Ui("X", p,
    /// typeof(Text)) builds with RectTransform, Text, at the parent's origin.
    /// </summary>
    static GameObject Ui(string name, Transform parent, params Type[] types)
    {
        var all = new Type[types.Length + 1];
        all[0] = typeof(RectTransform);
        types.CopyTo(all, 1);
        return Obj(name, parent, Vector3.zero, all);
    }

    /// <summary>A sliding panel, hidden until a script shows it.</summary>
    static UIObject Panel(string name, Transform parent, Vector2 visible, Vector2 hidden, params Type[] types)
    {
        var g = Ui(name, parent, types);
        // UIObject is added after creation, so it lands on the same object as the requested
        // components.
        var ui = g.AddComponent<UIObject>();
        ui.positionVisible = visible;
        ui.positionHidden = hidden;
        ((RectTransform)g.transform).anchoredPosition = hidden;
        g.SetActive(false);
        return ui;
    }

    /// <summary>
    /// The text defaults to empty, and Program.Screen lists only labels with non-empty text, so
    /// blank labels stay out of the screen report until a script fills them.
    /// </summary>
    static Text Label(string name, Transform parent, string text = "")
    {
        var t = Ui(name, parent, typeof(Text)).GetComponent<Text>();
        t.text = text;
        return t;
    }

    static Button Click(string name, Transform parent, UnityAction onClick)
    {
        // The Image is added before the Button, and the next line makes it the button's own image.
        var b = Ui(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        b.image = b.GetComponent<Image>();
        b.onClick.AddListener(onClick);
        return b;
    }

    /// <summary>
    /// Calls make with 0, 1 … n-1 in that order, so objects built through Many are created in index
    /// order; n = 0 gives an empty array and no calls.
    /// </summary>
    static T[] Many<T>(int n, Func<int, T> make)
    {
        var a = new T[n];
        for (int i = 0; i < n; i++) a[i] = make(i);
        return a;
    }

    /// <summary>
    /// Clip names are numbered from 1: Clips("slash", 2) gives "slash1" and "slash2".
    /// </summary>
    static AudioClip[] Clips(string name, int n) { return Many(n, i => new AudioClip(name + (i + 1))); }

    static Material Mat(string name) { return new Material(name); }

    /// <summary>
    /// Creates every object the scene needs and fills the managers' fields in one pass; later
    /// sections reuse earlier locals, such as the tutorial's control buttons handed to the player,
    /// and the bottom nav that also holds the new-costume icon.
    /// </summary>
    static void Build()
    {
        // These four materials are shared: red, blue and body go to all twelve pooled enemies, and
        // ninja goes to both the player's mesh and the unlock manager's normal materials.
        Material blue = Mat("blue"), red = Mat("red"), body = Mat("body"), ninja = Mat("ninja");

        // managers
        var gm = Obj("GameManager", null, Vector3.zero, typeof(GameManager)).GetComponent<GameManager>();
        var ui = Obj("UIManager", null, Vector3.zero, typeof(UIManager)).GetComponent<UIManager>();
        var spawn = Obj("SpawnManager", null, Vector3.zero, typeof(SpawnManager)).GetComponent<SpawnManager>();
        var tiles = Obj("TileManager", null, Vector3.zero, typeof(TileManager)).GetComponent<TileManager>();
        var unlocks = Obj("UnlockManager", null, Vector3.zero, typeof(UnlockManager)).GetComponent<UnlockManager>();
        var audio = Obj("AudioManager", null, Vector3.zero, typeof(AudioManager)).GetComponent<AudioManager>();
        var effects = Obj("EffectManager", null, Vector3.zero, typeof(EffectManager)).GetComponent<EffectManager>();
        var lights = Obj("LightManager", null, Vector3.zero, typeof(LightManager)).GetComponent<LightManager>();
        var tutorial = Obj("TutorialManager", null, Vector3.zero, typeof(TutorialManager)).GetComponent<TutorialManager>();
        var leaderboards = Obj("LeaderboardsAndAchievements", null, Vector3.zero, typeof(LeaderboardsAndAchievements)).GetComponent<LeaderboardsAndAchievements>();
        var purchaser = Obj("Purchaser", null, Vector3.zero, typeof(Purchaser)).GetComponent<Purchaser>();
        // Only these references on the game manager are set by direct assignment here, along with
        // camera, death trigger, grounds and player further down.
        gm.tutorialManager = tutorial;
        gm.tileManager = tiles;
        // An empty object 30 units behind the origin on z, with no children.
        gm.extraDressing = Obj("ExtraDressing", null, new Vector3(0, 0, -30));

        // audio
        Func<string, AudioSource> source = n => Obj(n, audio.transform, Vector3.zero, typeof(AudioSource)).GetComponent<AudioSource>();
        // Each source is a child of the audio manager object, at its origin.
        audio.sfxAudioSource = source("Sfx");
        audio.voiceOverAudioSource = source("VoiceOver");
        audio.musicAudioSource = source("Music");
        // The music clip is set on the source itself, while every other clip is held in a field of
        // the manager.
        audio.musicAudioSource.clip = new AudioClip("music");
        audio.slashSuccessClips = Clips("slash", 2);
        audio.parryClips = Clips("parry", 2);
        audio.smashDoorClips = Clips("smashDoor", 1);
        audio.fireworkClips = Clips("firework", 1);
        audio.enemyImpactClips = Clips("enemyImpact", 2);
        audio.voiceOverGoodClips = Clips("voiceGood", 3);
        audio.voiceOverBadClips = Clips("voiceBad", 2);
        audio.uiButtonOpen = new AudioClip("uiButtonOpen");
        audio.uiButtonClose = new AudioClip("uiButtonClose");
        audio.newCostumeUnlocked = new AudioClip("newCostumeUnlocked");
        audio.newHighScore = new AudioClip("newHighScore");
        audio.floorImpact = new AudioClip("floorImpact");
        audio.gameplayStart = new AudioClip("gameplayStart");
        audio.gameplayEnd = new AudioClip("gameplayEnd");
        audio.gameStart = new AudioClip("gameStart");
        audio.uiPopIn = new AudioClip("uiPopIn");
        audio.introScream = new AudioClip("introScream");

        // lights
        Func<string, Light> light = n => Obj(n, lights.transform, Vector3.zero, typeof(Light)).GetComponent<Light>();
        lights.mainLight = light("MainLight");
        lights.costumeLight = light("CostumeLight");
        lights.costumeLightEnd = light("CostumeLightEnd");
        // -1 has every bit set, so as a layer mask it covers all layers.
        lights.everything = -1;
        // 1 << 8 is 256, bit 8 alone; inverting it keeps every other bit, giving a mask of all
        // layers except layer 8.
        lights.everythingButPlayer = ~(1 << 8);
        // Euler angles in degrees: 50 about x and -30 about y.
        lights.mainLightRotationGameplay = new Vector3(50, -30, 0);

        // camera rig: the rig follows the camera target, the camera itself looks down from it
        var rig = Obj("CameraRig", null, new Vector3(0, 12, -20), typeof(CameraFollow)).GetComponent<CameraFollow>();
        // The camera is a child at the rig's origin, so it goes where the rig goes.
        var cam = Obj("Camera", rig.transform, Vector3.zero, typeof(Camera));
        // A 25 degree pitch about x tilts the camera downward from the rig's height of 12.
        cam.transform.localRotation = Quaternion.Euler(25, 0, 0);
        rig.camera = cam.GetComponent<Camera>();
        rig.cameraTransform = cam.transform;
        // Target and transformToFollow are one and the same object at the origin.
        rig.cameraTarget = rig.transformToFollow = Obj("CameraTarget", null, Vector3.zero).transform;
        // GameplayView sits exactly where the rig starts, (0, 12, -20), so the rig begins at its
        // gameplay position.
        rig.gamePlayPosition = Obj("GameplayView", null, new Vector3(0, 12, -20)).transform;
        rig.cinematicPosition = Obj("CinematicView", null, new Vector3(30, 6, -10)).transform;
        // The cinematic view sits off to the side at x = 30 and is turned -70 degrees about y.
        rig.cinematicPosition.rotation = Quaternion.Euler(0, -70, 0);
        rig.costumePosition = Obj("CostumeView", null, new Vector3(0, 4, -12)).transform;
        rig.endCharacterCostumePosition = Obj("CostumePose", null, new Vector3(0, 0, 0)).transform;
        // The costume pose is turned 180 degrees about y, so it faces back along -z, toward the
        // costume view at z = -12.
        rig.endCharacterCostumePosition.rotation = Quaternion.Euler(0, 180, 0);
        rig.cameraInitialSpeed = 5;
        rig.cameraMaxSpeed = 11;
        gm.cameraFollow = rig;

        // floor: the marker sweeps in from behind in the intro and then rides behind the camera
        // target, with the death trigger on it
        tiles.mainGround = Obj("MainGround", null, new Vector3(0, 0, -120)).transform;
        // Ground and marker both start at z = -120; the marker's two target z values below are -10
        // for the end of the cinematic and 12 for gameplay.
        tiles.tileMarker = Obj("TileMarker", null, new Vector3(0, 0, -120)).transform;
        tiles.tileMarkerCinematicEndZ = -10;
        tiles.tileMarkerGameplayZ = 12;
        tiles.gameplayPosition = new Vector3(0, 0, -10);
        tiles.floorRumbleSource = Obj("FloorRumble", tiles.transform, Vector3.zero, typeof(AudioSource)).GetComponent<AudioSource>();
        tiles.floorRumbleSource.clip = new AudioClip("floorRumble");
        // The rumble source starts silent.
        tiles.floorRumbleSource.volume = 0;
        // A child of the marker at zero offset, so the death trigger sits exactly on the marker
        // and moves with it.
        gm.deathTrigger = Obj("DeathTrigger", tiles.tileMarker, Vector3.zero).transform;
        // Sixteen pooled rows of four tiles each, 64 tiles in all.
        for (int r = 0; r < 16; r++)
        {
            // Rows start at x = -1000, far from the play area around x = 0, each marked as
            // Dropping.
            var row = Obj("TileRow" + r, tiles.transform, new Vector3(-1000, 0, 0), typeof(TileRow)).GetComponent<TileRow>();
            row.state = TileRow.RowState.Dropping;
            // Tile x is -4.5 + 3i: -4.5, -1.5, 1.5 and 4.5, spaced 3 apart and centred on the row.
            row.tiles = Many(4, i => Obj("Tile" + i, row.transform, new Vector3(-4.5f + 3 * i, 0, 0), typeof(Rigidbody), typeof(SingleTile)).GetComponent<SingleTile>());
            tiles.tileRowPool.Add(row);
        }

        // grounds, each with a rare object that shows on every second jump
        gm.grounds = Many(2, i =>
        {
            // Grounds sit at z = 0 and z = 150; each rare object is at local z = 75, halfway along
            // that 150 gap, at x = 20 on ground 0 and x = -20 on ground 1.
            var ground = Obj("Ground" + i, null, new Vector3(0, -0.5f, 150 * i), typeof(Ground)).GetComponent<Ground>();
            ground.frequencyOfRareObjects = 2;
            var rare = Obj("RareObject" + i, ground.transform, new Vector3(i == 0 ? 20 : -20, 0, 75), typeof(RareObject)).GetComponent<RareObject>();
            // Each rare object gets its own material, "rare0" and "rare1".
            rare.material = Mat("rare" + i);
            ground.rareObjects = new[] { rare };
            return ground;
        });

        // UI
        var canvas = Ui("Canvas", null).transform;
        // The three ends the panels share: shown at the origin, and below or above it by 1200
        // units on y; each panel slides between shown and one of the other two.
        Vector2 shown = new Vector2(0, 0), below = new Vector2(0, -1200), above = new Vector2(0, 1200);

        UIObject title = Panel("Title", canvas, shown, above);
        Label("TitleText", title.transform, "ninja colours");
        Click("Settings", title.transform, () => ui.ToggleSettings());
        ui.titleObject = title.gameObject;
        // Both fields point at the same title object.
        ui.titleScreenUI = title.gameObject;
        ui.bestScoreObject = Panel("BestScore", canvas, shown, above);
        ui.highScoreText = Label("HighScoreText", ui.bestScoreObject.transform);
        UIObject bottomNav = Panel("BottomNav", canvas, shown, below);
        // The Costumes button gets its own UIObject whose visible and hidden ends are both
        // "shown", so it never moves; Program.Visible skips its slide test when the two ends are
        // equal.
        ui.unlocksButton = Click("Costumes", bottomNav.transform, () => unlocks.ShowUnlocksUI()).gameObject.AddComponent<UIObject>();
        ui.unlocksButton.positionVisible = ui.unlocksButton.positionHidden = shown;
        Click("Leaderboards", bottomNav.transform, () => leaderboards.ShowLeaderboards());
        ui.removeAdsButton = Click("RemoveAds", bottomNav.transform, () => purchaser.BuyRemoveAds());
        ui.removeAdsButtonText = Label("RemoveAdsText", ui.removeAdsButton.transform, "remove ads");
        ui.playButton = Panel("PlayPanel", canvas, shown, below);
        Click("Play", ui.playButton.transform, () => ui.PlayButtonHit());
        // The start screen is made of title, best score and bottom nav; the bottom nav is also
        // listed alone just after.
        ui.startScreenObjects = new[] { title, ui.bestScoreObject, bottomNav };
        ui.bottomNav = new[] { bottomNav };
        ui.endScoreObject = Panel("EndScore", canvas, shown, above);
        ui.endScoreText = Label("EndScoreText", ui.endScoreObject.transform);
        ui.playsUntilAdTextObject = Panel("PlaysUntilAd", canvas, shown, above);
        ui.playsUntilAdText = Label("PlaysUntilAdText", ui.playsUntilAdTextObject.transform);
        ui.totalPlaysUntilAd = 3;
        ui.twitterUrl = "https://twitter.com/";

        UIObject score = Panel("Score", canvas, shown, above);
        ui.scoreText = Label("ScoreText", score.transform, "0");
        UIObject pause = Panel("PauseButton", canvas, shown, above);
        Click("Pause", pause.transform, () => ui.PauseButtonHit());
        UIObject controls = Panel("Controls", canvas, shown, below);
        // Control buttons are Images with a ControlsButton and no Button, so the click command
        // cannot reach them by name, and the screen report does not list them as images; their
        // "tap" labels start inactive.
        Func<string, ControlsButton> control = n =>
        {
            var g = Ui(n, controls.transform, typeof(Image));
            var c = g.AddComponent<ControlsButton>();
            c.image = g.GetComponent<Image>();
            c.text = Label(n + "Text", g.transform, "tap");
            c.text.gameObject.SetActive(false);
            c.buttonPressed = new Sprite { name = "pressed" };
            c.buttonNotPressed = new Sprite { name = "notPressed" };
            return c;
        };
        // The same two control objects also go to the player below, so tutorial and player share
        // them.
        tutorial.blue = control("BlueButton");
        tutorial.red = control("RedButton");
        ui.gameplayObjects = new[] { score, pause, controls };

        // Tips are placed straight on the canvas and start inactive, so once shown each is
        // reported as its own panel; several start with empty text, which the report leaves out.
        Func<string, string, Text> tip = (n, text) =>
        {
            Text t = Label(n, canvas, text);
            t.gameObject.SetActive(false);
            return t;
        };
        tutorial.blueInstructionsText = tip("BlueInstructions", "");
        tutorial.blueInstructions = tutorial.blueInstructionsText.gameObject;
        tutorial.redInstructionsText = tip("RedInstructions", "");
        tutorial.redInstructions = tutorial.redInstructionsText.gameObject;
        tutorial.hazardInstructions = tip("HazardInstructions", "hit both colours at once to smash the gate").gameObject;
        tutorial.instructionsLeftGO = tip("InstructionsLeft", "").gameObject;
        tutorial.instructionsRightGO = tip("InstructionsRight", "").gameObject;
        ui.instructionsCanvasGroup = Ui("Instructions", canvas, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        // The instructions group starts inactive.
        ui.instructionsCanvasGroup.gameObject.SetActive(false);

        ui.skipCinematicButton = Panel("SkipPanel", canvas, shown, below);
        Click("Skip", ui.skipCinematicButton.transform, () => gm.SkipCinematic());

        ui.pauseMenu = Panel("PauseMenu", canvas, shown, above);
        Label("PausedText", ui.pauseMenu.transform, "paused");
        Click("Resume", ui.pauseMenu.transform, () => ui.TogglePause());
        Click("Restart", ui.pauseMenu.transform, () => ui.RestartGameFromPause());

        ui.settingsMenu = Panel("SettingsMenu", canvas, shown, below);
        Transform settings = ui.settingsMenu.transform;
        ui.audioButton = Click("Mute", settings, () => ui.ToggleMute());
        ui.audioOn = new Sprite { name = "audioOn" };
        ui.audioOff = new Sprite { name = "audioOff" };
        ui.fpsButton = Click("Fps", settings, () => ui.ToggleFPS()).gameObject;
        Click("DeleteData", settings, () => ui.DeleteData());
        Click("Credits", settings, () => ui.ShowCredits());
        Click("Twitter", settings, () => ui.GoToTwitter());
        // The Tutorial button calls PlayButtonHit(true), while the Play button calls it with no
        // argument.
        Click("Tutorial", settings, () => ui.PlayButtonHit(true));
        Click("ResetGame", settings, () => ui.ResetGame());
        Click("UnlockAll", settings, () => ui.UnlockAllCostumes());
        ui.restorePurchasesButton = Click("RestorePurchases", settings, () => purchaser.RestorePurchases());
        ui.creditsPanel = Panel("CreditsPanel", canvas, shown, below);
        Label("CreditsText", ui.creditsPanel.transform, "made by the ninja colours team");
        Click("CreditsBack", ui.creditsPanel.transform, () => ui.HideCredits());
        // Placed straight on the canvas and inactive until a purchase needs it.
        ui.purchaseInProgress = Label("PurchaseInProgress", canvas, "purchasing...").gameObject;
        ui.purchaseInProgress.SetActive(false);

        // costume picker
        UIObject picker = Panel("CostumePicker", canvas, shown, below);
        unlocks.uiObjects = new[] { picker };
        unlocks.gameTitleText = Label("GameTitle", picker.transform);
        unlocks.newTitle = Label("NewTitle", picker.transform);
        // A bare RectTransform with no graphic of its own.
        unlocks.strikeThrough = (RectTransform)Ui("StrikeThrough", picker.transform).transform;
        unlocks.unlockDescriptionText = Label("Description", picker.transform);
        unlocks.descriptionBackground = Ui("DescriptionBackground", picker.transform, typeof(Image)).GetComponent<Image>();
        unlocks.desBackgroundLocked = new Sprite { name = "locked" };
        unlocks.desBackgroundUnlocked = new Sprite { name = "unlocked" };
        unlocks.lockIcon = Label("LockIcon", picker.transform, "(locked)").gameObject;
        unlocks.newUnlockIconOnDescription = Label("NewIcon", picker.transform, "new!").gameObject;
        // The left arrow scrolls with true and the right with false; each gets a UIObject on the
        // button object.
        unlocks.arrows = new[]
        {
            Click("CostumeLeft", picker.transform, () => unlocks.Scroll(true)).gameObject.AddComponent<UIObject>(),
            Click("CostumeRight", picker.transform, () => unlocks.Scroll(false)).gameObject.AddComponent<UIObject>(),
        };
        // Click returns the Select button, and its transform becomes the parent of the label the
        // unlock manager updates.
        unlocks.selectButtonText = Label("SelectText", Click("Select", picker.transform, () => unlocks.Select()).transform);
        Click("Back", picker.transform, () => unlocks.Back());
        // This icon sits inside the bottom nav, not the picker, so it shows on the start screen.
        unlocks.newUnlockIconToDirectPlayer = new[] { Label("NewCostumeIcon", bottomNav.transform, "new costume!").gameObject };
        ui.unlockObjects = new[] { picker };

        // pop-ups, the screenshot and the loading screen
        var error = Panel("ErrorMessage", canvas, shown, above, typeof(ErrorMessage));
        // Panel left this inactive; it is switched back on but still sits at its hidden end above,
        // so it stays out of the screen report until something slides it nearer to shown.
        error.gameObject.SetActive(true);
        var errorMessage = error.GetComponent<ErrorMessage>();
        errorMessage.title = Label("ErrorTitle", error.transform);
        errorMessage.body = Label("ErrorBody", error.transform);
        Click("ErrorOk", error.transform, () => errorMessage.HideErrorMessage());
        var popup = Panel("PopupMessage", canvas, shown, above, typeof(PopupMessage));
        popup.gameObject.SetActive(true);
        popup.GetComponent<PopupMessage>().popUpText = Label("PopupText", popup.transform);
        // Two seconds.
        popup.GetComponent<PopupMessage>().timeShown = 2f;

        var share = Ui("NativeShare", canvas, typeof(NativeShare)).GetComponent<NativeShare>();
        share.uiParent = (RectTransform)Ui("ScreenshotPanel", share.transform).transform;
        // Zero scale and inactive; Program.Visible drops any object with zero x-scale, so even
        // once activated the panel stays out of the report until its scale grows.
        share.uiParent.localScale = Vector3.zero;
        share.uiParent.gameObject.SetActive(false);
        share.screenshotUIImage = Ui("Screenshot", share.uiParent, typeof(Image)).GetComponent<Image>();
        share.screenshotUIImage.gameObject.SetActive(false);
        // The Share button lives inside the screenshot panel and sends ShareText.
        Click("Share", share.uiParent, () => share.ShareScreenshotWithText(ShareText));

        leaderboards.loadingScreen = Ui("LoadingScreen", canvas, typeof(LoadingScreen)).GetComponent<LoadingScreen>();
        Label("LoadingText", leaderboards.loadingScreen.transform, "loading...");
        // The loading screen starts inactive.
        leaderboards.loadingScreen.gameObject.SetActive(false);
        // A root object outside the canvas, so the screen report never walks it.
        ui.highscoreIndicator = Obj("HighscoreIndicator", null, Vector3.zero, typeof(HighscoreIndicator)).GetComponent<HighscoreIndicator>();

        // effects
        Func<string, Transform, ParticleSystem> particles = (n, p) => Obj(n, p, Vector3.zero, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        effects.bloodSplatter = particles("BloodSplatter", effects.transform);
        effects.parryHit = particles("ParryHit", effects.transform);
        effects.fireworkParent = Obj("Fireworks", effects.transform, Vector3.zero).transform;
        // Three fireworks under one parent, each a particle object with Firework added.
        effects.fireworks = Many(3, i => particles("Firework" + i, effects.fireworkParent).gameObject.AddComponent<Firework>());
        effects.slashEffect = Obj("SlashEffect", effects.transform, Vector3.zero, typeof(SlashEffect)).GetComponent<SlashEffect>();
        effects.slashEffect.slashTransform = Obj("Slash", effects.slashEffect.transform, Vector3.zero).transform;
        effects.slashEffect.materialToSwap = Mat("slash");
        effects.slashEffect.redTexture = new Texture { name = "slashRed" };
        effects.slashEffect.blueTexture = new Texture { name = "slashBlue" };
        // The two swipes are mirror images, 45 degrees either way about z.
        effects.slashEffect.leftSwipeRotation = new Vector3(0, 0, 45);
        effects.slashEffect.rightSwipeRotation = new Vector3(0, 0, -45);
        // The slash effect starts inactive.
        effects.slashEffect.gameObject.SetActive(false);

        // the player
        var player = Obj("Player", null, Vector3.zero, typeof(Rigidbody), typeof(Animator), typeof(Player)).GetComponent<Player>();
        // The Animator made with the player is stored directly.
        player.animator = player.GetComponent<Animator>();
        player.dashSpeed = 60;
        player.easeType = DG.Tweening.Ease.OutQuad;
        player.delayOnTrail = 0.1f;
        player.buttonBlue = tutorial.blue;
        player.buttonRed = tutorial.red;
        var model = Obj("NinjaModel", player.transform, Vector3.zero, typeof(SkinnedMeshRenderer));
        unlocks.ninjaMesh = model.GetComponent<SkinnedMeshRenderer>();
        // The mesh and the normal materials both hold the shared ninja material.
        unlocks.ninjaMesh.materials = new[] { ninja };
        unlocks.normalMaterials = new[] { ninja };
        unlocks.newCostumeMaterials = new Material[1];
        unlocks.hatPosition = Obj("Head", player.transform, new Vector3(0, 2, 0)).transform;
        // Each hand transform is assigned to both the player and the unlock manager, so a costume
        // weapon and the sword share the same parent; hands are at x = -0.5 and 0.5, one unit up.
        player.leftSwordTransform = unlocks.weaponLeftPosition = Obj("LeftHand", player.transform, new Vector3(-0.5f, 1, 0)).transform;
        player.rightSwordTransform = unlocks.weaponRightPosition = Obj("RightHand", player.transform, new Vector3(0.5f, 1, 0)).transform;
        // Both swords are named "Sword"; neither has a Button, so the click command passes over
        // them.
        player.leftSword = Obj("Sword", player.leftSwordTransform, Vector3.zero);
        player.rightSword = Obj("Sword", player.rightSwordTransform, Vector3.zero);
        gm.player = player;

        // costumes, the first one unlocked from the start
        Func<string, UnlockCriteriaType, int, string, Unlock> costume = (n, type, count, description) => new Unlock
        {
            unlockName = n, unlockID = n.ToLowerInvariant(), unlockCriteriaType = type, unlockCriteriaCount = count,
            unlockDescription = description, showProgress = true,
        };
        // Nine costumes whose order matters, since the lines after this index into the array: 0 is
        // Classic, 2 Red, 3 Veteran, 4 Swift. Each ID is the name in lower case, so "Gatecrasher"
        // gets "gatecrasher".
        unlocks.unlocks = new[]
        {
            costume("Classic", UnlockCriteriaType.NotUnlockable, 1, "the ninja's own look"),
            costume("Blue", UnlockCriteriaType.BlueTotal, 5, "strike 5 blue enemies"),
            costume("Red", UnlockCriteriaType.RedInOneRun, 3, "strike 3 red enemies in one run"),
            costume("Veteran", UnlockCriteriaType.KillsTotal, 20, "strike 20 enemies"),
            costume("Swift", UnlockCriteriaType.KillsInOneRun, 10, "strike 10 enemies in one run"),
            costume("Gatecrasher", UnlockCriteriaType.DoorsTotal, 1, "smash a gate"),
            costume("Regular", UnlockCriteriaType.GamesPlayedInOneSession, 3, "play 3 games in one sitting"),
            costume("Loyal", UnlockCriteriaType.TotalGamesPlayed, 10, "play 10 games"),
            costume("Secret", UnlockCriteriaType.NotUnlockable, 1, "not to be had"),
        };
        unlocks.unlocks[0].startsUnlocked = true;
        // The hat and weapon are parked at -1000 on every axis, far from the play area.
        unlocks.unlocks[3].hat = Obj("VeteranHat", unlocks.transform, new Vector3(-1000, -1000, -1000));
        unlocks.unlocks[2].costumeMaterial = Mat("redNinja");
        unlocks.unlocks[4].weaponLeft = Obj("SwiftSword", unlocks.transform, new Vector3(-1000, -1000, -1000));

        // enemies: a pool of patrolling ninjas and the one gate
        spawn.minX = -6;
        spawn.maxX = 6;
        var enemies = Obj("Enemies", null, Vector3.zero).transform;
        // Twelve pooled enemies, Enemy0 to Enemy11, all sharing the three enemy materials.
        for (int i = 0; i < 12; i++) spawn.pooledEnemies.Add(Ninja(i, enemies, red, blue, body));
        // One gate, under the same parent as the pooled enemies.
        spawn.environmentalHazard = Gate(enemies);

        Func<SpawnTypeName, EnemiesMatchButtons, bool, SpawnType> type = (n, m, heavy) => new SpawnType { name = n, enemiesMatchButtons = m, hazardHeavy = heavy };
        // Seven types; the all-left and all-right types use Match, and only the two hazard-heavy
        // ones set the flag.
        spawn.spawnTypes = new[]
        {
            type(SpawnTypeName.Match, EnemiesMatchButtons.Match, false),
            type(SpawnTypeName.Opposite, EnemiesMatchButtons.Opposite, false),
            type(SpawnTypeName.BothRows, EnemiesMatchButtons.BothRows, false),
            type(SpawnTypeName.AllEnemiesOnLeft, EnemiesMatchButtons.Match, false),
            type(SpawnTypeName.AllEnemiesOnRight, EnemiesMatchButtons.Match, false),
            type(SpawnTypeName.AllEnemiesOnLeft_HazardHeavy, EnemiesMatchButtons.Match, true),
            type(SpawnTypeName.AllEnemiesOnRight_HazardHeavy, EnemiesMatchButtons.Match, true),
        };
        AttackColor B = AttackColor.Blue, R = AttackColor.Red;
        Func<string, AttackColor[], SpawnColorOrder> order = (n, colors) =>
        {
            var o = Obj(n, spawn.transform, Vector3.zero, typeof(SpawnColorOrder)).GetComponent<SpawnColorOrder>();
            o.colorOrder = colors;
            // An order is random exactly when no colour list is given, so "Random" is the only
            // random order here.
            o.random = colors == null;
            return o;
        };
        // Ten colours each: Alternate runs B R B R …, Pairs runs B B R R … and ends on B B.
        SpawnColorOrder alternate = order("Alternate", new[] { B, R, B, R, B, R, B, R, B, R });
        SpawnColorOrder pairs = order("Pairs", new[] { B, B, R, R, B, B, R, R, B, B });
        SpawnColorOrder random = order("Random", null);
        // Score ranges meet at whole numbers, 0–19, 20–49 and 50–100000; the first offers only
        // Match, the second adds Opposite and BothRows, and the last drops plain Match for the
        // one-sided and hazard-heavy types.
        spawn.spawnSections = new[]
        {
            new SpawnSection { scoreRange = new Vector2(0, 19), spawnTypes = new[] { SpawnTypeName.Match }, spawnOrders = new[] { alternate, random } },
            new SpawnSection { scoreRange = new Vector2(20, 49), spawnTypes = new[] { SpawnTypeName.Match, SpawnTypeName.Opposite, SpawnTypeName.BothRows }, spawnOrders = new[] { alternate, pairs, random } },
            new SpawnSection
            {
                scoreRange = new Vector2(50, 100000),
                spawnTypes = new[] { SpawnTypeName.Opposite, SpawnTypeName.BothRows, SpawnTypeName.AllEnemiesOnLeft, SpawnTypeName.AllEnemiesOnRight, SpawnTypeName.AllEnemiesOnLeft_HazardHeavy, SpawnTypeName.AllEnemiesOnRight_HazardHeavy },
                spawnOrders = new[] { pairs, random },
            },
        };
    }

    /// <summary>
    /// Builds one pooled enemy with both split versions prebuilt, and returns it inactive.
    /// </summary>
    static EnemyHuman Ninja(int n, Transform parent, Material red, Material blue, Material body)
    {
        var g = Obj("Enemy" + n, parent, Vector3.zero, typeof(Rigidbody), typeof(Animator), typeof(EnemyHuman));
        var e = g.GetComponent<EnemyHuman>();
        e.rigidbody = g.GetComponent<Rigidbody>();
        e.animator = g.GetComponent<Animator>();
        e.shouldBePooled = true;
        e.walkSpeed = 2;
        e.materialRed = red;
        e.materialBlue = blue;
        // The model's mesh starts with the body material; red and blue are only held in fields.
        var model = Obj("Model", g.transform, Vector3.zero, typeof(SkinnedMeshRenderer));
        e.modelTransform = model.transform;
        e.meshToRematerial = model.GetComponent<SkinnedMeshRenderer>();
        e.meshToRematerial.materials = new[] { body };
        // The marker point is 5 above the enemy's origin; the gate's is at 8.
        e.positionForHighscoreIndicator = Obj("MarkerPoint", g.transform, new Vector3(0, 5, 0)).transform;
        Func<string, EnemySplit> split = name =>
        {
            var s = Obj(name, g.transform, Vector3.zero, typeof(EnemySplit)).GetComponent<EnemySplit>();
            Func<string, Transform> piece = p =>
            {
                // Each piece gets a Rigidbody, a MeshRenderer and a MeshToRematerial, and starts
                // with the body material.
                var pg = Obj(p, s.transform, Vector3.zero, typeof(Rigidbody), typeof(MeshRenderer), typeof(MeshToRematerial));
                pg.GetComponent<MeshRenderer>().materials = new[] { body };
                return pg.transform;
            };
            s.splitPieceLeft = piece("Left");
            s.splitPieceRight = piece("Right");
            // The two vectors bound a force component by component, for example x between 100 and
            // 200, z between 200 and 400.
            s.forceDirectionMin = new Vector3(100, 100, 200);
            s.forceDirectionMax = new Vector3(200, 300, 400);
            s.yPosRange = new Vector2(0, 2);
            // Split versions start inactive.
            s.gameObject.SetActive(false);
            return s;
        };
        e.horizontalSplit = split("HorizontalSplit");
        e.verticalSplit = split("VerticalSplit");
        // Four pieces in a fixed order: horizontal left, horizontal right, vertical left, vertical
        // right.
        e.splitMeshesToMaterial = new[]
        {
            e.horizontalSplit.splitPieceLeft.GetComponent<MeshToRematerial>(), e.horizontalSplit.splitPieceRight.GetComponent<MeshToRematerial>(),
            e.verticalSplit.splitPieceLeft.GetComponent<MeshToRematerial>(), e.verticalSplit.splitPieceRight.GetComponent<MeshToRematerial>(),
        };
        // The whole enemy stays inactive until it is spawned.
        g.SetActive(false);
        return e;
    }

    static EnemyEnvironmental Gate(Transform parent)
    {
        // Builds the single gate and returns it inactive.
        var g = Obj("Gate", parent, Vector3.zero, typeof(EnemyEnvironmental));
        var e = g.GetComponent<EnemyEnvironmental>();
        e.trans = g.transform;
        // Both colours; Program.Screen prints any enemy with Both as "Gate".
        e.attackColor = AttackColor.Both;
        e.modelTransform = Obj("GateModel", g.transform, Vector3.zero).transform;
        e.positionForHighscoreIndicator = Obj("MarkerPoint", g.transform, new Vector3(0, 8, 0)).transform;
        e.leftDoor = Obj("LeftDoor", g.transform, new Vector3(-3, 0, 0)).transform;
        e.rightDoor = Obj("RightDoor", g.transform, new Vector3(3, 0, 0)).transform;
        // Each lock is offset 1 toward the centre from its door, so the locks sit at x = -2 and 2
        // from the gate, 2 units up.
        e.leftLockRigidbody = Obj("LeftLock", e.leftDoor, new Vector3(1, 2, 0), typeof(Rigidbody)).GetComponent<Rigidbody>();
        e.rightLockRigidbody = Obj("RightLock", e.rightDoor, new Vector3(-1, 2, 0), typeof(Rigidbody)).GetComponent<Rigidbody>();
        e.doorEaseType = DG.Tweening.Ease.OutCubic;
        e.materialToFade = new[] { Mat("gate") };
        g.SetActive(false);
        return e;
    }
}
