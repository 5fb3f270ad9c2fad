// The host's part: the "Game" scene as the Unity editor would hold it, built in code. Every object
// and inspector field the scripts use is made and wired here; blank objects and materials stand for
// art. Prefabs live under an inactive holder, so only their clones run, as with Unity's prefabs.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the scene that Game registers under "Game" and builds on each load. Build fills the
/// components' inspector fields in place. The buttons table is static and shared with Game.Invoke.
/// Each Build writes the same six keys again, so after a reload they point at the newest scene's
/// buttons.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Sizes every per-stage set. With 5 there are five rail effects, five children per trail, 20
    /// green neon materials (4 per stage), 10 start rail materials, 7 skyboxes and five stage
    /// buttons.
    /// </summary>
    public const int Stages = 5;

    /// <summary>The scene's buttons by the call they stand for (`GameManager.ChoiceStage 3`): `call`
    /// presses the button, and only while it is shown.</summary>
    public static readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();

    /// <summary>
    /// Builds the world first and the UI last. BuildUi needs the GameManager, CameraControl and
    /// PlayerControl made here, and it wires fields into them too.
    /// </summary>
    public static void Build()
    {
        // Anything parented here is inactive in the hierarchy, even with activeSelf true.
        // Object.FindObjectsOfType and Game.Find therefore never return a prefab, only its clones.
        var prefabs = Obj("Prefabs", null, active: false);
        var gm = Obj("GameManager", null, tag: "GameManager").AddComponent<GameManager>();
        Obj("SceneControl", null).AddComponent<SceneControl>()._adMobManager = Obj("AdMob", null).AddComponent<AdMobManager>();
        gm._googlePlayManager = Obj("GooglePlay", null).AddComponent<GooglePlayManager>();
        // Parented under the inactive prefab holder, so this component sits in the scene without
        // its object being active.
        gm.googleAnalytics = Obj("GoogleAnalytics", prefabs).AddComponent<GoogleAnalyticsV4>();
        var music = Obj("Music", null);
        music.AddComponent<AudioSource>();
        music.AddComponent<DontDestroy>();
        var world = Obj("GameObjects", null);
        gm.gameObjects = world.transform;
        gm.stageMaxScore = 2000;

        // The camera waits, disabled, for the start button. The guide follows the ball once the run
        // starts, and with it the view the camera eases back to after death or goal.
        var guide = Obj("CameraGuide", null);
        // The camera is a root object and the guide sits at the origin, so both start at (0, 3,
        // -6) with the same 10° pitch. Screen reports that pitch as 2·asin(rotation.x) =
        // 2·asin(sin 5°) = 10.
        var startCameraPos = Obj("StartCameraPos", guide, 0, 3, -6);
        startCameraPos.transform.localRotation = Quaternion.Euler(10, 0, 0);
        var cam = Obj("Main Camera", null, 0, 3, -6, "MainCamera");
        cam.transform.localRotation = startCameraPos.transform.localRotation;
        cam.AddComponent<Camera>();
        var cc = cam.AddComponent<CameraControl>();
        // Stays disabled until the start button's first listener turns it on.
        cc.enabled = false;
        cc._rigidbody = cam.AddComponent<Rigidbody>();
        cc._animator = cam.AddComponent<Animator>();
        cc.startCameraPos = startCameraPos.transform;
        cc.cameraGuide = guide.transform;
        cc.cameraRange = 60;
        cc._smooth = 1;
        cc._shakeScale = 0.3f;
        cc._shakeAmount = 0.4f;
        cc._decreaseFactor = 1;
        cc._gameManager = gm;
        gm._cameraControl = cc;
        gm.starMaker = new[] { Obj("StarParticles0", cam), Obj("StarParticles1", cam) }
            .Select(g => g.AddComponent<ParticleSystemRenderer>()).ToArray();

        // The ball rests on the start rail, held by its constraints until the launch.
        var player = Obj("Player", world, 0, 0.5f, 0, "Player");
        // FreezeAll holds position and rotation alike, so the ball stays put until its constraints
        // are changed.
        var body = player.AddComponent<Rigidbody>();
        body.mass = 60;
        body.constraints = RigidbodyConstraints.FreezeAll;
        var pc = player.AddComponent<PlayerControl>();
        pc._sphereCollider = player.AddComponent<SphereCollider>();
        pc._audioSource = player.AddComponent<AudioSource>();
        pc._bigAudioSource = Obj("BigSound", player).AddComponent<AudioSource>();
        pc.coinSound = Clip("coin");
        pc.jumpSound = Clip("jump");
        pc.zeroPinSound = Clip("zero pin");
        pc.landSound = Clip("land");
        pc.holeSound = Clip("hole");
        pc.goalSound = Clip("goal");
        pc.pinSound = Clip("pin");
        pc.strikeSound = Clip("strike");
        pc.reviveSound = Clip("revive");
        pc.feverStartSound = Clip("fever start");
        pc.feverPinSound = Clip("fever pin");
        pc.ballSelectSound = Clip("ball select");
        pc.pushSound = Clip("push");
        pc.startFeverSound = Clip("start fever");
        pc.maxSpeed = 20;
        pc.controlSpeed = 220;
        pc._gameManager = gm;
        pc._cameraControl = cc;
        // One inactive effect per stage, named RailEffect0 to RailEffect4.
        pc.railEffect = Row("RailEffect", player, Stages, false);
        pc.coinEffect = Obj("CoinEffect", player, active: false);
        pc.pushEffect = Obj("PushEffect", player, active: false);
        pc.jumpEffect = Obj("JumpEffect", player, active: false);
        pc.ballBox = Obj("BallBox", player).AddComponent<Animator>();
        gm.player = cc.player = player.transform;
        gm._playerControl = pc;
        cc.playerRigidbody = body;
        // Only the start trail is active at first. Each trail also gets five inactive per-stage
        // children, which the GameManager trail arrays below point at.
        var trails = new[] { Obj("StartTrail", player), Obj("GameTrail", player, active: false), Obj("GameOverTrail", player, active: false) };
        cc.startTrail = trails[0];
        cc.gameTrail = trails[1];
        cc.gameOverTrail = trails[2];
        cc.feverTrail = Obj("FeverTrail", player, active: false);
        gm.startTrail = Row("StartTrail", trails[0], Stages, false);
        gm.gameTrail = Row("GameTrail", trails[1], Stages, false);
        gm.gameOverTrail = Row("GameOverTrail", trails[2], Stages, false);
        // Placed 6 m ahead of the ball and turned 200° in yaw, so it faces back toward the ball
        // from in front.
        var strikeCameraPos = Obj("StrikeCameraPos", player, 1.5f, 1, 6);
        strikeCameraPos.transform.localRotation = Quaternion.Euler(10, 200, 0);
        cc.strikeCameraPos = strikeCameraPos.transform;
        // Eight points 80 m ahead of the ball, with x from -3.5 to 3.5 in steps of 1 (i - 3.5 for
        // i = 0 to 7), 0.5 m up.
        gm.fireBallPos = Enumerable.Range(0, 8).Select(i => Obj("FireBallPos" + i, player, i - 3.5f, 0.5f, 80).transform).ToArray();

        // The destroyers follow behind the ball and recycle what it has passed.
        var destroyer = Obj("Destroyer", player, 0, 0, -15, "Destroyer");
        // Trigger box 15 m behind the ball. As a child of the ball, it trails it by that distance
        // throughout the run.
        Box(destroyer, true);
        destroyer.AddComponent<Destroyer>()._playerControl = pc;
        destroyer.AddComponent<RailBoxDestroyer>();
        var pinDestroyer = Obj("PinDestroyer", player, 0, 0, -15, "PinDestroyer");
        Box(pinDestroyer, true);
        var pd = pinDestroyer.AddComponent<PinDestroyer>();
        // The point 60 m ahead of the ball is handed to the pin destroyer.
        pd._transform = Obj("JumpPos", player, 0, 0, 60).transform;

        // The fever track waits far below; the fifth strike brings it up in front of the ball.
        var fever = Obj("FeverRailBox", world, 0, -1000, 0, "FeverRailBox");
        Box(fever, true);
        Box(Obj("FeverRail", fever, 0, 0, 100, "FeverRail"), false);
        // Pins alternate sides: i % 2 * 2 - 1 gives x = -1 for even i and +1 for odd i. They run
        // from z = 20 to z = 155 in steps of 15.
        for (int i = 0; i < 10; i++) Box(Obj("FeverPin" + i, fever, i % 2 * 2 - 1, 0.5f, 20 + i * 15, "FeverPin"), false);
        var spring = Obj("Spring", fever, 0, 0, 200, "Spring");
        Box(spring, true);
        // Three make points at z = 240, 280 and 320 on the fever track, 40 m apart, beyond the
        // spring at 200.
        spring.AddComponent<SpringControl>().makePos = Enumerable.Range(0, 3).Select(i => Obj("MakePos" + i, fever, 0, 0, 240 + 40 * i).transform).ToArray();
        pd.spring = spring;
        pc.feverRail = fever;
        pc.feverRevivePos = Obj("FeverRevivePos", fever, 0, 1, 5).transform;

        // Starts inactive, so Game's Nearest and FindGameObjectsWithTag skip it until something
        // activates it.
        var goal = Obj("Goal", world, tag: "GoalBox", active: false);
        Box(goal, true);
        gm.goalObject = goal;
        // A child of the guide rather than of the ball, so it follows the guide 20 m below it.
        var zone = Obj("GameOverZone", guide, 0, -20, 0, "GameOverZone");
        Box(zone, true);
        zone.AddComponent<GameOverZone>();

        // Start rails: three for endless and episodes, three bullet rails, shown at the launch.
        var neon = Materials("Neon", 4);
        var green = Materials("GreenNeon", Stages * 4);
        var bulletGreen = Materials("BulletGreenNeon", 4);
        var startRail = Obj("StartRail", world);
        Box(startRail, false);
        // The start rail's colour control gets six renderers, Neon0 to Neon5.
        startRail.AddComponent<RailColorControl>()._renderer = Renderers("Neon", startRail, 6);
        cc.startRail = startRail;
        cc.startRail2 = Obj("StartRail2", world, active: false);
        // Six inactive boxes at z = i % 3 * 40, that is 0, 40 and 80 twice over. Boxes 0–2 are
        // ordinary and use green. Boxes 3–5 are bullet rails and use bulletGreen.
        cc.startRailBox = Enumerable.Range(0, 6)
            .Select(i => RailBox("StartRailBox_" + i, world, i % 3 * 40, i >= 3, false, false, neon, i >= 3 ? bulletGreen : green)).ToArray();
        // Three StartNeon renderers per box over six boxes gives 18, in box order.
        gm._meshRenderer = cc.startRailBox.SelectMany(b => Renderers("StartNeon", b, 3)).ToArray();
        gm.startRailMaterial = Materials("StartRail", Stages * 2);
        gm.bulletStartRailMaterial = Materials("BulletStartRail", 2);
        gm.skyboxMaterial = Materials("Skybox", Stages + 2);
        gm.starmakerMaterial = Materials("StarParticle", Stages);
        // Two sky colours, a pale blue and a pink.
        gm.skyColor = new[] { new Color(0.6f, 0.8f, 1f), new Color(1f, 0.7f, 0.9f) };

        // Prefabs for the pools GameManager fills.
        gm.railBoxPrefab = RailBox("RailBox", prefabs, 0, false, false, true, neon, green);
        gm.blackHoleRailPrefab = RailBox("BlackHoleRailBox", prefabs, 0, false, true, true, neon, green);
        gm.bulletRailPrefab = RailBox("BulletRailBox", prefabs, 0, true, false, true, neon, bulletGreen);
        gm.pinBoxPrefab = PinBox(prefabs);
        // Eighteen coin box patterns. Pattern j gets (j + 2) / 3 enemy makers: j = 0 gets none, j
        // = 1 to 3 get one, and j = 16 or 17 get six.
        gm.coinBoxPrefab = Enumerable.Range(0, 18).Select(j => CoinBox("CoinBox" + j, prefabs, "CoinBox", j)).ToArray();
        // Uses pattern 0, so it has no enemy makers. The tag "RailBoxDestroyer" is applied as
        // given to this box.
        var jumpCoinBox = CoinBox("JumpCoinBox", prefabs, "RailBoxDestroyer", 0);
        var jump = Obj("Jump", jumpCoinBox, 0, 0, 10, "Spring");
        Box(jump, true);
        // An empty makePos array keeps this spring from having any positions to make things at,
        // unlike the fever spring's three.
        jump.AddComponent<SpringControl>().makePos = new Transform[0];
        jumpCoinBox.AddComponent<JumpBox>().jump = jump;
        gm.jumpCoinBoxPrefab = jumpCoinBox;
        var fireBall = Obj("FireBall", prefabs, tag: "FireBall");
        Box(fireBall, true);
        // Lifetimes set here: 5 for the fire ball, 10 for the stars, 0.5 for the touch circles and
        // 3 for the tutorial window.
        fireBall.AddComponent<EffectManager>()._leftTime = 5;
        gm.fireBallPrefab = fireBall;
        gm.starPrefab = Enumerable.Range(0, 3).Select(j => Obj("Star" + j, prefabs)).ToArray();
        foreach (var star in gm.starPrefab) star.AddComponent<EffectManager>()._leftTime = 10;
        // Three hole prefabs and three pusher prefabs. Each has an "EnemyDestroyer" trigger root
        // and a child tagged "Enumy" or "PushEnemy" that carries a solid sphere collider.
        gm.enemyPrefab = Enumerable.Range(0, 3).Select(j => Enemy("Hole" + j, prefabs, "Enumy")).ToArray();
        gm.movingEnemyPrefab = Enumerable.Range(0, 3).Select(j => Enemy("Pusher" + j, prefabs, "PushEnemy")).ToArray();

        BuildUi(gm, cc, pc);
    }

    /// <summary>
    /// Only the main window and the score box start active. Every popup, label and effect that
    /// appears later starts inactive and is shown by game code or by a button listener.
    /// </summary>
    static void BuildUi(GameManager gm, CameraControl cc, PlayerControl pc)
    {
        var canvas = Ui("Canvas", null);
        var ui = canvas.AddComponent<UIManager>();
        ui._gameManager = gm;
        gm._uiManager = cc._uiManager = ui;

        // window[10] is the episodes' stage window; the game's other windows are blank here.
        var windows = new GameObject[11];
        windows[0] = Ui("MainWindow", canvas);
        windows[1] = Ui("StoreWindow", canvas, false);
        for (int i = 2; i < 10; i++) windows[i] = Ui("Window" + i, canvas, false);
        windows[10] = Ui("StageWindow", canvas, false);
        ui.window = windows;
        gm.stageBox = windows[10].AddComponent<GAui>();
        gm.startButton = Ui("StartButton", windows[0]).AddComponent<Button>();
        gm.gameModeToggle = new[] { Toggle("EndlessToggle", windows[0]), Toggle("BulletToggle", windows[0]) };
        gm.modeWindowCoinLabel = Label("ModeCoins", windows[0]);
        gm.storeCoinLabel = Label("StoreCoins", windows[1]);

        // Indexed by star count: 0 gives NoStar and 3 gives ThreeStars.
        gm.starSprite = new[] { "NoStar", "OneStar", "TwoStars", "ThreeStars" }.Select(n => new Sprite { name = n }).ToArray();
        gm.stageButton = new GameObject[Stages];
        gm.stageLock = new GameObject[Stages];
        gm.stageChoiceBox = new GameObject[Stages];
        gm.stageStar = new Image[Stages];
        // One stage entry per stage. Each has a button, a lock, a hidden choice box and a star
        // image.
        for (int i = 0; i < Stages; i++)
        {
            var stage = Ui("Stage" + i, windows[10]);
            gm.stageButton[i] = Ui("StageButton" + i, stage);
            var button = gm.stageButton[i].AddComponent<Button>();
            // C# shares one loop variable across a for loop's iterations. Without this copy every
            // listener would read i after the loop ends, and call ChoiceStage(5).
            int n = i;
            button.onClick.AddListener(() => gm.ChoiceStage(n));
            // The key must equal what Game.Invoke rebuilds from the words after the command. "call
            // GameManager.ChoiceStage 3" joins back to "GameManager.ChoiceStage 3", with a single
            // space.
            buttons["GameManager.ChoiceStage " + i] = button;
            gm.stageLock[i] = Ui("StageLock" + i, stage);
            gm.stageChoiceBox[i] = Ui("StageChoice" + i, stage, false);
            gm.stageStar[i] = Ui("StageStars" + i, stage).AddComponent<Image>();
        }

        // The score box is the in-game display.
        var hud = Ui("ScoreBox", canvas);
        // One object serves as both components' score box, so hiding it from either one hides it
        // for both.
        gm.scoreBox = pc.scoreBox = hud;
        gm.scoreLabel = Label("Score", hud);
        gm.coinLabel = Label("Coins", hud);
        pc.progressLabel = Label("Progress", hud);
        pc.stageGauge = Ui("StageGauge", hud).AddComponent<Scrollbar>();
        pc.pauseButton = Ui("PauseButton", hud);
        pc.pauseButton.AddComponent<Button>();
        gm.plusScoreLabel = Label("PlusScore", hud, false);
        gm.plusSocreGaui = gm.plusScoreLabel.gameObject.AddComponent<GAui>();
        gm.strikeLabel = Label("StrikeLabel", hud, false);
        cc.strikeLabel = gm.strikeLabel.gameObject.AddComponent<GAui>();
        cc.strikeLine = Ui("StrikeLine", hud, false).AddComponent<GAui>();
        cc.pinScoreLabel = Label("PinScore", hud, false).gameObject.AddComponent<GAui>();
        cc.pinScoreLine = Ui("PinScoreLine", hud, false).AddComponent<GAui>();
        gm.feverScoreLabel = Label("FeverScore", hud, false);
        gm.feverScoreLabelGAui = gm.feverScoreLabel.gameObject.AddComponent<GAui>();
        cc.luckyStrikeImage = Ui("LuckyStrike", hud, false).AddComponent<GAui>();
        var strikeCount = Ui("StrikeCount", hud, false);
        cc.strikeCountBox = strikeCount;
        // The cast holds because Ui always creates its objects with a RectTransform.
        gm.strikeCountRect = (RectTransform)strikeCount.transform;
        gm.strikeCountGaui = strikeCount.AddComponent<GAui>();
        // Five dark lights shown and five lit ones hidden, under the same strike count box.
        gm.strikeCountBackObject = Row("StrikeLightOff", strikeCount, 5, true);
        gm.strikeCountObject = Row("StrikeLight", strikeCount, 5, false);

        // After a strike, the next two rolls' bonuses fill a slot of the bonus column.
        var bonus = Ui("StrikeBonus", hud);
        // The bonus column's three slots sit between a top and a bottom layout element. Every slot
        // and both of its roll rows start hidden.
        gm.firstLayOutGroup = Ui("BonusTop", bonus).AddComponent<LayoutElement>();
        gm.strikePlusOn = new GameObject[3];
        gm.strikePlusOn1 = new GameObject[3];
        gm.strikePlusOn2 = new GameObject[3];
        gm.strikePlusScoreLabel1 = new Text[3];
        gm.strikePlusScoreLabel2 = new Text[3];
        gm.plusSocreGaui1 = new GAui[3];
        gm.plusSocreGaui2 = new GAui[3];
        for (int i = 0; i < 3; i++)
        {
            gm.strikePlusOn[i] = Ui("Bonus" + i, bonus, false);
            gm.strikePlusOn1[i] = Ui("Bonus" + i + "Roll1", gm.strikePlusOn[i], false);
            gm.strikePlusOn2[i] = Ui("Bonus" + i + "Roll2", gm.strikePlusOn[i], false);
            gm.strikePlusScoreLabel1[i] = Label("Bonus" + i + "Score1", gm.strikePlusOn1[i]);
            gm.strikePlusScoreLabel2[i] = Label("Bonus" + i + "Score2", gm.strikePlusOn2[i]);
            gm.plusSocreGaui1[i] = gm.strikePlusScoreLabel1[i].gameObject.AddComponent<GAui>();
            gm.plusSocreGaui2[i] = gm.strikePlusScoreLabel2[i].gameObject.AddComponent<GAui>();
        }
        gm.lastLayOutGroup = Ui("BonusBottom", bonus).AddComponent<LayoutElement>();

        // Three hidden touch circles. Each carries a 0.5 lifetime and is returned as its
        // RectTransform.
        gm.touchCircle = Enumerable.Range(0, 3).Select(i => Ui("TouchCircle" + i, canvas, false)).ToArray()
            .Select(g => { g.AddComponent<EffectManager>()._leftTime = 0.5f; return (RectTransform)g.transform; }).ToArray();

        ui.tutorialWindow = Ui("TutorialWindow", canvas, false);
        ui.tutorialWindow.AddComponent<EffectManager>()._leftTime = 3;
        // Holds both end windows. Screen's walk skips inactive children without descending, so the
        // game over and goal windows only appear when this object is active as well.
        cc.screenShotBack = Ui("ScreenShotBack", canvas, false);
        ui.gameOverWindow = Ui("GameOverWindow", cc.screenShotBack, false);
        pc.failStageGauge = Ui("FailStageGauge", ui.gameOverWindow).AddComponent<Scrollbar>();
        gm.totalStrikeCountLabel = Label("TotalStrikes", ui.gameOverWindow);
        gm.bestBeggarInt = Label("BestStreak", ui.gameOverWindow);
        // Listeners run in the order added: PlayContinue first, then the game over window hides
        // and the score box and pause button reappear. Game.Invoke only presses the button while
        // it is active in the hierarchy.
        var continueButton = Ui("ContinueButton", ui.gameOverWindow).AddComponent<Button>();
        continueButton.onClick.AddListener(pc.PlayContinue);
        continueButton.onClick.AddListener(() => ui.gameOverWindow.SetActive(false));
        continueButton.onClick.AddListener(() => hud.SetActive(true));
        continueButton.onClick.AddListener(() => pc.pauseButton.SetActive(true));
        buttons["PlayerControl.PlayContinue"] = continueButton;
        ui.goalWindow = Ui("GoalWindow", cc.screenShotBack, false);
        pc.stageGauge2 = Ui("GoalStageGauge", ui.goalWindow).AddComponent<Scrollbar>();

        // The start button begins the run: the camera's intro starts, the menu gives way to the score box.
        gm.startButton.onClick.AddListener(() => cc.enabled = true);
        gm.startButton.onClick.AddListener(() => hud.SetActive(true));
        gm.startButton.onClick.AddListener(() => windows[0].SetActive(false));
        gm.startButton.onClick.AddListener(() => gm.stageBox.MoveOut());
    }

    /// <summary>A rail box makes the next rail three boxes ahead and a pin box where it starts. Its
    /// trigger sets that off once; its solid body stays for the destroyers.</summary>
    static GameObject RailBox(string name, GameObject parent, float z, bool bullet, bool blackHole, bool active, Material[] neon, Material[] green)
    {
        // Placed at the given z. The start boxes pass 0, 40 or 80, and the prefabs pass 0.
        var box = Obj(name, parent, 0, 0, z, "RailBox", active);
        var maker = box.AddComponent<RailMaker>();
        // RailType is 1 for bullet rails and 0 otherwise.
        maker.RailType = bullet ? 1 : 0;
        // The trigger must be added first. Game.Nearest, when entering, looks only at an object's
        // first collider, so this trigger's enabled flag decides whether the ball can enter. The
        // solid box added next is what the destroyers meet.
        maker.railCollider = new[] { Box(box, true) };
        Box(box, false);
        // Empty arrays rather than null, so RailMaker gets arrays with no crush zones or enemy
        // points.
        maker.crushZoneCollider = new BoxCollider[0];
        maker.enumyPos = new Transform[0];
        // 120 m ahead is three 40 m boxes, matching the start boxes at 0, 40 and 80.
        maker.makePos = Obj("MakePos", box, 0, 0, 120).transform;
        maker.revivePos = Obj("RevivePos", box, 0, 1, 2).transform;
        maker.enumyPos2 = Obj("EnemyPos", box, 0, 0, 20).transform;
        var rail = Obj("Rail", box, 0, 0, 20, "Rail");
        Box(rail, false);
        var change = rail.AddComponent<RailColorChange>();
        change.bullet = bullet;
        change._meshRenderer = Renderers("RailNeon", rail, 6);
        change.neonPattern = neon;
        change.greenNeonPattern = green;
        box.AddComponent<StarMaker>().starPos = new[] { Obj("StarPos0", box, -8, 4, 20).transform, Obj("StarPos1", box, 8, 4, 20).transform };
        // Only the black hole variant gets this solid sphere, 30 m into the box.
        if (blackHole) Obj("BlackHole", box, 0, 0, 30, "Enumy").AddComponent<SphereCollider>();
        return box;
    }

    /// <summary>Ten pins in rows of one to four ahead of the box's trigger.</summary>
    static GameObject PinBox(GameObject parent)
    {
        var box = Obj("PinBox", parent, tag: "PinBox");
        var pm = box.AddComponent<PinManager>();
        // Trigger first and solid second, the same order as the rail box, so Game.Nearest enters
        // by the trigger.
        pm._boxCollider = Box(box, true);
        Box(box, false);
        pm._animator = box.AddComponent<Animator>();
        pm.boxSize = new[] { new Vector3(4, 2, 1), new Vector3(4, 2, 1), new Vector3(4, 2, 1) };
        pm.makePos = Obj("MakePos", box, 0, 0, 40).transform;
        pm.railBoxDestroyer = new GameObject[0];
        pm.pinPos = new Transform[10];
        pm.pin = new Transform[10];
        pm.pinRigidbody = new Rigidbody[10];
        // Row r holds r + 1 pins, so k runs from 0 to 9. Row 3 sits at x = -1.5, -0.5, 0.5 and 1.5
        // with z = 11. Game.Touch tips pins in k order, so "touch PinBox 3" knocks down the front
        // pin and both pins of row two.
        for (int row = 0, k = 0; row < 4; row++)
            for (int j = 0; j <= row; j++, k++)
            {
                pm.pinPos[k] = Obj("PinPos" + k, box, j - row / 2f, 0, 8 + row).transform;
                var pin = Obj("Pin" + k, box, j - row / 2f, 0, 8 + row);
                Box(pin, false);
                pm.pin[k] = pin.transform;
                pm.pinRigidbody[k] = pin.AddComponent<Rigidbody>();
                pin.AddComponent<PinSet>()._rigidbody = pm.pinRigidbody[k];
            }
        // A trigger at z = 7, just short of the first pin at z = 8.
        Box(Obj("CrushZone", box, 0, 0, 7, "CrushJone"), true);
        return box;
    }

    /// <summary>Three coins (on the Coin layer, for the magnet) and (pattern + 2) / 3 enemy makers:
    /// a hole, then a pusher, by turns.</summary>
    static GameObject CoinBox(string name, GameObject parent, string tag, int pattern)
    {
        var box = Obj(name, parent, tag: tag);
        Box(box, true);
        var set = box.AddComponent<CoinSet>();
        // Three active coins, Coin0 to Coin2. Each gets a trigger sphere and sits 0.5 m up at z =
        // 0, 2 and 4, at the same place as its CoinPos.
        set.coin = Row("Coin", box, 3, true);
        set.coinPos = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            set.coin[i].tag = "Coin";
            set.coin[i].layer = LayerMask.NameToLayer("Coin");
            set.coin[i].AddComponent<SphereCollider>().isTrigger = true;
            set.coin[i].transform.localPosition = new Vector3(0, 0.5f, 2 * i);
            set.coinPos[i] = Obj("CoinPos" + i, box, 0, 0.5f, 2 * i).transform;
        }
        // Makers cycle x through -2, 0 and 2 and sit 4 m apart from z = 8. Odd ones are moving, so
        // a hole and a pusher alternate. Pattern 17 gets six makers, from z = 8 to z = 28.
        for (int e = 0; e < (pattern + 2) / 3; e++)
            Obj("EnemyMaker" + e, box, e % 3 * 2 - 2, 0, 8 + 4 * e).AddComponent<EnemyMaker>().moving = e % 2 == 1;
        return box;
    }

    /// <summary>
    /// The given tag names the child and tags it as well. The root is always tagged
    /// "EnemyDestroyer".
    /// </summary>
    static GameObject Enemy(string name, GameObject parent, string tag)
    {
        var root = Obj(name, parent, tag: "EnemyDestroyer");
        Box(root, true);
        Obj(tag, root, tag: tag).AddComponent<SphereCollider>();
        return root;
    }

    /// <summary>
    /// SetParent with false keeps the local position, so x, y and z are relative to the parent.
    /// Active state is set last, after the object is parented and placed.
    /// </summary>
    static GameObject Obj(string name, GameObject parent, float x = 0, float y = 0, float z = 0, string tag = "Untagged", bool active = true)
    {
        var g = new GameObject(name) { tag = tag };
        if (parent != null) g.transform.SetParent(parent.transform, false);
        g.transform.localPosition = new Vector3(x, y, z);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// UI objects get a RectTransform and keep its default position. Only their parent and active
    /// state are set.
    /// </summary>
    static GameObject Ui(string name, GameObject parent, bool active = true)
    {
        var g = new GameObject(name, typeof(RectTransform));
        if (parent != null) g.transform.SetParent(parent.transform, false);
        g.SetActive(active);
        return g;
    }

    static Text Label(string name, GameObject parent, bool active = true) => Ui(name, parent, active).AddComponent<Text>();

    /// <summary>
    /// The Image is the toggle's target graphic. Game.Describe checks for the Toggle before the
    /// Image, so it reports on or off.
    /// </summary>
    static Toggle Toggle(string name, GameObject parent)
    {
        var g = Ui(name, parent);
        var toggle = g.AddComponent<Toggle>();
        toggle.targetGraphic = g.AddComponent<Image>();
        return toggle;
    }

    /// <summary>
    /// Names are suffixed with their index, so "Coin" gives Coin0, Coin1 and Coin2.
    /// </summary>
    static GameObject[] Row(string name, GameObject parent, int count, bool active) =>
        Enumerable.Range(0, count).Select(i => Obj(name + i, parent, active: active)).ToArray();

    static MeshRenderer[] Renderers(string name, GameObject parent, int count) =>
        Row(name, parent, count, true).Select(g => g.AddComponent<MeshRenderer>()).ToArray();

    /// <summary>
    /// Blank materials named by index, for example Skybox0 to Skybox6 for seven skyboxes.
    /// </summary>
    static Material[] Materials(string name, int count) =>
        Enumerable.Range(0, count).Select(i => new Material { name = name + i }).ToArray();

    /// <summary>
    /// Each call adds another collider. The order of calls on one object decides which collider
    /// comes first.
    /// </summary>
    static BoxCollider Box(GameObject g, bool trigger)
    {
        var box = g.AddComponent<BoxCollider>();
        box.isTrigger = trigger;
        return box;
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };
}
