/*
 * Runs the core loop of a rail-runner game. At Start it empties and refills static object pools
 * for rails, pins, coins, stars, enemies and fireballs, then starts coroutines that refresh the
 * score and coin labels every 0.05 s and spawn fireballs. The score combines the player's z
 * distance with accumulated bonus points (pscore) and fever points (fscore). In modes 0 and 1,
 * passing z 2000 shifts the world root back and credits the lost distance to pscore. Mode and
 * stage choices lead to RailColorSet, which swaps the skybox, trails and start-rail materials.
 * Stage unlocks, the chosen stage and the coin total are kept in ObscuredPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class GameManager : MonoBehaviour
{
    public GoogleAnalyticsV4 googleAnalytics;

    public static float strikeProbability;

    public GooglePlayManager _googlePlayManager;
    public GameObject railBoxPrefab;
    public GameObject blackHoleRailPrefab;
    public GameObject bulletRailPrefab;
    public GameObject pinBoxPrefab;
    public GameObject[] coinBoxPrefab;
    public GameObject jumpCoinBoxPrefab;
    public GameObject fireBallPrefab;

    public GameObject[] starPrefab;
    public GameObject[] enemyPrefab;
    public GameObject[] movingEnemyPrefab;

    /// <summary>
    /// These pools are static, so the lists outlive a scene reload. Start calls PoolClear before
    /// the Create methods so that only this scene's instances are held.
    /// </summary>
    public static List<GameObject> railBoxPool = new List<GameObject>();
    public static List<GameObject> blackHoleRailBoxPool = new List<GameObject>();
    public static List<GameObject> bulletRailBoxPool = new List<GameObject>();
    public static List<GameObject> pinBoxPool = new List<GameObject>();
    /// <summary>
    /// Eighteen lists, one per coin variant. CreateCoinBox reads coinBoxPrefab[j] for each of them,
    /// so coinBoxPrefab needs at least 18 entries.
    /// </summary>
    public static List<GameObject>[] coinBoxPool = new List<GameObject>[] 
        { new List<GameObject>(), new List<GameObject>(), new List<GameObject>(), new List<GameObject>(),
            new List<GameObject>(), new List<GameObject>(), new List<GameObject>(), new List<GameObject>(),
            new List<GameObject>(), new List<GameObject>(), new List<GameObject>(), new List<GameObject>(),
            new List<GameObject>(), new List<GameObject>(), new List<GameObject>(), new List<GameObject>(),
            new List<GameObject>(), new List<GameObject>()

        };

    public static List<GameObject> jumpCoinBoxPool = new List<GameObject>();
    private static List<GameObject> fireBallPool = new List<GameObject>();


    /// <summary>
    /// Three lists each for stars, enemies and moving enemies. The matching prefab arrays need at
    /// least three entries.
    /// </summary>
    public static List<GameObject>[] starPool = new List<GameObject>[]
    {
        new List<GameObject>(), new List<GameObject>(), new List<GameObject>()
    };


    public static List<GameObject>[] enemyPool = new List<GameObject>[]
    { new List<GameObject>(), new List<GameObject>(), new List<GameObject>() };


    public static List<GameObject>[] movingEnemyPool = new List<GameObject>[]
    { new List<GameObject>(), new List<GameObject>(), new List<GameObject>() };

    /// <summary>
    /// FireBallCoroutine picks an index with Random.Range(0, 8), which excludes 8, so this array
    /// needs at least 8 transforms.
    /// </summary>
    public Transform[] fireBallPos;

    public Text scoreLabel;
    public Text plusScoreLabel;
    public Text coinLabel;
    public Text storeCoinLabel;


    public Text strikeLabel;
    public Transform player;
    public Transform gameObjects;

    public GameObject[] strikeCountBackObject;
    public GameObject[] strikeCountObject;

    public Text feverScoreLabel;
    public GAui feverScoreLabelGAui;

    public GAui plusSocreGaui;
    public GAui[] plusSocreGaui1;
    public GAui[] plusSocreGaui2;
    public GAui strikeCountGaui;

    public bool vibeOn;
    public bool revive;
    public int coinCount;

    /// <summary>
    /// ScoreSet rebuilds tscore from distance plus pscore (wrap and bonus points) plus fscore
    /// (fever points). Write to those parts rather than to tscore.
    /// </summary>
    public int tscore;
    private int pscore;

    private int fscore;
    int feverCount;

    public int plusScoreInt;

    public int strikeCount;

    public PlayerControl _playerControl;

    //모든 스트라이크 점수

    public int totalStrikeCount;
    public Text totalStrikeCountLabel;

    //최고 득점 스트라이크
    public int bestBeggar;
    public Text bestBeggarInt;

    //연속 스트라이크
    int strikeContinueCount;

    //연속 득점 + 체크
    public GameObject[] strikePlusOn;
    public GameObject[] strikePlusOn1;
    public GameObject[] strikePlusOn2;

    public Text[] strikePlusScoreLabel1;
    public Text[] strikePlusScoreLabel2;

    /// <summary>
    /// One counter per bonus slot, and 0 means the slot is empty. StrikeCountBonusPlus sets a slot
    /// to 1, and StrikeCountCheck raises it. The first payout score is recorded at 3 and the second
    /// at 4, where slot 0 is shifted out.
    /// </summary>
    private int[] strikePlus = new int[3];
    private int[] strikePlusScore1 = new int[3];
    private int[] strikePlusScore2 = new int[3];

    public LayoutElement firstLayOutGroup;
    public LayoutElement lastLayOutGroup;
    bool layOutGroupUp;

    public GameObject scoreBox;
    public RectTransform strikeCountRect;

    /// <summary>
    /// Cached in Start so that StrikeCountSetFalse can put the strike panel back where it began.
    /// </summary>
    Vector3 strikeCountPos;

    public int levelSet;


    public Button startButton;

    public int jumpCount;



    public static int gameMode;
    public Toggle[] gameModeToggle;


    public UIManager _uiManager;


    public Material[] skyboxMaterial;
    public RectTransform[] touchCircle;
    public GameObject[] startTrail;
    public GameObject[] gameTrail;
    public GameObject[] gameOverTrail;
    public Material[] startRailMaterial;
    public Material[] bulletStartRailMaterial;
    public MeshRenderer[] _meshRenderer;
    /// <summary>
    /// Holds the index after RailColorSet has removed its offset of 2 for stages, so for a stage it
    /// equals the stage number. nextStage builds on that.
    /// </summary>
    public static int railColorInt;
    Color offColor = new Color(0.0f, 0.0f, 0.0f, 0.5f);




    public GameObject[] stageButton;
    public GameObject[] stageLock;
    public GameObject[] stageChoiceBox;

    public Image[] stageStar;
    public Sprite[] starSprite;
    public Color[] railColor;
    public Color[] skyColor;

    public CameraControl _cameraControl;

    public ParticleSystemRenderer[] starMaker;

    public Material[] starmakerMaterial;
    public GAui stageBox;

    public Text modeWindowCoinLabel;

    public bool transFormReturning;

    public int goal;
    public int stageMaxScore;

    public GameObject goalObject;

    /// <summary>
    /// Starts the analytics session and logs a single "Join" event. OnApplicationQuit closes the
    /// session.
    /// </summary>
    public void AnalyticsOn()
    {
        Instantiate(googleAnalytics);
        googleAnalytics.StartSession();
        googleAnalytics.LogEvent("Join", "Join", "Join", 1);
    }

    private void OnApplicationQuit()
    {
        googleAnalytics.StopSession();
    }

    /// <summary>
    /// 0, 1 and 2 each log their own GameMode event. Any other value logs nothing.
    /// </summary>
    public void ModeCheck(int num)
    {
        if (num == 0)
        {
            googleAnalytics.LogEvent("GameMode", "EndlessMode", "EndlessMode", 1);
        }
        else if (num == 1)
        {
            googleAnalytics.LogEvent("GameMode", "BulletMode", "BulletMode", 1);
        }
        else if (num == 2)
        {
            googleAnalytics.LogEvent("GameMode", "EpisodesMode", "EpisodesMode", 1);
        }
    }

    /// <summary>
    /// Buckets are tested from the top down, so the first lower bound that is exceeded wins and
    /// each bound is exclusive. For example, 12000 fails every test down to &gt; 10000 and logs
    /// "15000&gt;X&gt;10000", while exactly 1000 falls through to "1000&gt;X".
    /// </summary>
    public void DieCheck(int num)
    {
        if (num > 30000)
        {
            googleAnalytics.LogEvent("DiePoint", "X>30000", "X>30000", 1);
        }
        else if (num > 25000)
        {
            googleAnalytics.LogEvent("DiePoint", "30000>X>25000", "30000>X>25000", 1);
        }
        else if (num > 20000)
        {
            googleAnalytics.LogEvent("DiePoint", "25000>X>20000", "25000>X>20000", 1);
        }
        else if (num > 15000)
        {
            googleAnalytics.LogEvent("DiePoint", "20000>X>15000", "20000>X>15000", 1);
        }
        else if (num > 10000)
        {
            googleAnalytics.LogEvent("DiePoint", "15000>X>10000", "15000>X>10000", 1);
        }
        else if (num > 5000)
        {
            googleAnalytics.LogEvent("DiePoint", "10000>X>5000", "10000>X>5000", 1);
        }
        else if (num > 3000)
        {
            googleAnalytics.LogEvent("DiePoint", "5000>X>3000", "5000>X>3000", 1);
        }
        else if (num > 1000)
        {
            googleAnalytics.LogEvent("DiePoint", "3000>X>1000", "3000>X>1000", 1);
        }
        else
        {
            googleAnalytics.LogEvent("DiePoint", "1000>X", "1000>X", 1);
        }
    }

    // Use this for initialization
    void Start()
    {
        // GameSet loads the coin count before UpdateSet starts writing coinCount into labels.
        GameSet();
        PoolClear();
        StartCoroutine("UpdateSet");
        // The tint is written to whichever skybox material is current, and only then is the skybox
        // replaced with skyboxMaterial[0].
        RenderSettings.skybox.SetColor("_Tint", new Color(0.5f, 0.5f, 0.5f, 1.0f));
        RenderSettings.skybox = skyboxMaterial[0];

        // Pool sizes are 40 rails, 20 black-hole rails, 30 bullet rails, 10 pins, 18 by 24 coins,
        // 7 jump coins, 15 fireballs, 3 by 8 stars, 3 by 50 enemies and 3 by 50 moving enemies.
        CreateRail();
        CreateBlackHoleRail();
        CreateBulletRail();
        CreatePinBox();
        CreateCoinBox();
        CreateJumpCoinBox();
        CreateFireBall();
        CreateStar();
        CreateEnemy();
        CreateMovingEnemy();
        // Started after CreateFireBall, so the coroutine's first pass already finds a filled pool.
        StartCoroutine("FireBallCoroutine");
        revive = false;

        strikeContinueCount = 0;
        // Resets the bonus-slot labels to unit scale and hides every slot marker for a fresh run.
        for (int i = 0; i < 3; i++)
        {
            strikePlusScoreLabel1[i].rectTransform.localScale = Vector3.one;
            strikePlusScoreLabel2[i].rectTransform.localScale = Vector3.one;
            strikePlusOn1[i].SetActive(false);
            strikePlusOn2[i].SetActive(false);
        }
        scoreBox.SetActive(false);
        strikeCountPos = strikeCountRect.position;

        levelSet = 1;

        // After a restart request, ReStart clicks the start button once a short delay has passed.
        if (SceneControl.reStart == true)
        {
            StartCoroutine("ReStart");
        }
        // gameMode is static, so it carries the previous mode over a scene reload. ModeNumSet
        // further down calls RailColorSet again for modes 0 to 2, so that later call decides the
        // final look.
        if (gameMode == 2)
        {
            RailColorSet(railColorInt);
        }

        // Restores the saved stage selection. If that stage's choice box is already active, this
        // presses the start button instead.
        ChoiceStage(ObscuredPrefs.GetInt("CHOICED_STAGE", 0));

        ModeNumSet(gameMode);


        goal = 0;
        // Stage 0 is unlocked on every launch, before StageOpenCheck updates the lock icons.
        ObscuredPrefs.SetInt("OPEN_STAGE_0", 1);
        StageOpenCheck();
    }

    /// <summary>
    /// Unlocks stages 0 to 4 and bullet mode, marks every ball as owned through the UI manager, and
    /// stores 23 under the key "COICED_BALL".
    /// </summary>
    void FestivalOpen()
    {
        _uiManager.AllBallHave();

        for (int i = 0; i < 5; i++)
        {
            ObscuredPrefs.SetInt("OPEN_STAGE_" + i.ToString(), 1);
        }
        ObscuredPrefs.SetInt("BULLET_MODE_OPEN", 1);
        ObscuredPrefs.SetInt("COICED_BALL", 23);
    }

    /// <summary>
    /// For a stage, railColorInt is the stage number, so this saves the following stage. For
    /// example, stage 3 gives RailColorSet(5), which sets railColorInt to 3, so 4 is saved.
    /// </summary>
    public void nextStage()
    {
        ObscuredPrefs.SetInt("CHOICED_STAGE", railColorInt + 1);
    }

    /// <summary>
    /// Waits 0.1 s of scaled time, so the click happens after Start has returned.
    /// </summary>
    IEnumerator ReStart()
    {
        yield return new WaitForSeconds(0.1f);
        startButton.onClick.Invoke();
    }

    /// <summary>
    /// Drops every reference held by the static pools, including each list inside the pool arrays.
    /// </summary>
    void PoolClear()
    {
        railBoxPool.Clear();
        blackHoleRailBoxPool.Clear();
        bulletRailBoxPool.Clear();
        pinBoxPool.Clear();
        jumpCoinBoxPool.Clear();
        fireBallPool.Clear();

        for (int i = 0; i < coinBoxPool.Length; i++)
        {
            coinBoxPool[i].Clear();
        }

        for (int i = 0; i < starPool.Length; i++)
        {
            starPool[i].Clear();
        }
        for (int i = 0; i < enemyPool.Length; i++)
        {
            enemyPool[i].Clear();
        }
        for (int i = 0; i < movingEnemyPool.Length; i++)
        {
            movingEnemyPool[i].Clear();
        }
    }

    void FixedUpdate()
    {
        // In modes 0 and 1 the world is recentred once the player passes z 2000. Adding 2000 to
        // pscore offsets the 2000 units that TransformReturn moves the gameObjects root back along
        // z.
        if (player.position.z > 2000 && gameMode < 2)
        {
            pscore += 2000;
            TransformReturn();

        }

        // Shows the first inactive touch circle at the pointer. If every circle is already active,
        // the press shows nothing.
        if (Input.GetMouseButtonDown(0))
        {
            for (int i = 0; i < touchCircle.Length; i++)
            {
                if (!touchCircle[i].gameObject.activeSelf)
                {
                    touchCircle[i].position = Input.mousePosition;
                    touchCircle[i].gameObject.SetActive(true);
                    break;
                }
            }
        }

    }

    /// <summary>
    /// num is the skybox index: 0 for endless, 1 for bullet, and 2 upward for stages. For example,
    /// RailColorSet(5) picks skyboxMaterial[5] with a white sky tint, reduces num to 3, sets
    /// stageEndPos to 2000, and uses starmakerMaterial[3], trail set 3, and start-rail materials 6
    /// and 7.
    /// </summary>
    public void RailColorSet(int num)
    {
        RenderSettings.skybox = skyboxMaterial[num];
        if (num == 2)
        {
            _cameraControl.skyboxColor = skyColor[0];
        }
        else if (num == 6)
        {
            _cameraControl.skyboxColor = skyColor[1];
        }
        else
        {
            _cameraControl.skyboxColor = Color.white;
        }
        // Stage indices drop by 2 here, so stage k uses trail and material set k, sharing it with
        // mode k for k = 0 and 1.
        if (num > 1)
        {
            num = num - 2;
        }
        railColorInt = num;
        // Index 0 ends at 1500, and every other index ends at 2000.
        if (num == 0)
        {
            _playerControl.stageEndPos = 1500;
        }
        else
        {
            _playerControl.stageEndPos = 2000;
        }
        for (int i = 0; i < starMaker.Length; i++)
        {
            starMaker[i].material = starmakerMaterial[num];
        }
        // Every trail of each kind is switched off before the one for num is switched on, so
        // exactly one trail per kind stays active.
        for (int i = 0; i < startTrail.Length; i++)
        {
            startTrail[i].SetActive(false);
            gameTrail[i].SetActive(false);
            gameOverTrail[i].SetActive(false);
        }
        startTrail[num].SetActive(true);
        gameTrail[num].SetActive(true);
        gameOverTrail[num].SetActive(true);

        // The 18 start-rail renderers follow an A, B, B pattern: every third one, starting at 0,
        // gets the even material num*2, and the rest get num*2+1.
        _meshRenderer[0].material = startRailMaterial[num * 2];
        _meshRenderer[1].material = startRailMaterial[num * 2 + 1];
        _meshRenderer[2].material = startRailMaterial[num * 2 + 1];
        _meshRenderer[3].material = startRailMaterial[num * 2];
        _meshRenderer[4].material = startRailMaterial[num * 2 + 1];
        _meshRenderer[5].material = startRailMaterial[num * 2 + 1];
        _meshRenderer[6].material = startRailMaterial[num * 2];
        _meshRenderer[7].material = startRailMaterial[num * 2 + 1];
        _meshRenderer[8].material = startRailMaterial[num * 2 + 1];
        _meshRenderer[9].material = startRailMaterial[num * 2];
        _meshRenderer[10].material = startRailMaterial[num * 2 + 1];
        _meshRenderer[11].material = startRailMaterial[num * 2 + 1];
        _meshRenderer[12].material = startRailMaterial[num * 2];
        _meshRenderer[13].material = startRailMaterial[num * 2 + 1];
        _meshRenderer[14].material = startRailMaterial[num * 2 + 1];
        _meshRenderer[15].material = startRailMaterial[num * 2];
        _meshRenderer[16].material = startRailMaterial[num * 2 + 1];
        _meshRenderer[17].material = startRailMaterial[num * 2 + 1];
        // Bullet mode replaces those materials with its own pair in the same A, B, B pattern.
        // gameMode must already be set before this method runs, which is why ModeNumSet assigns it
        // first.
        if (gameMode == 1)
        {

            _meshRenderer[0].material = bulletStartRailMaterial[0];
            _meshRenderer[1].material = bulletStartRailMaterial[1];
            _meshRenderer[2].material = bulletStartRailMaterial[1];
            _meshRenderer[3].material = bulletStartRailMaterial[0];
            _meshRenderer[4].material = bulletStartRailMaterial[1];
            _meshRenderer[5].material = bulletStartRailMaterial[1];
            _meshRenderer[6].material = bulletStartRailMaterial[0];
            _meshRenderer[7].material = bulletStartRailMaterial[1];
            _meshRenderer[8].material = bulletStartRailMaterial[1];
            _meshRenderer[9].material = bulletStartRailMaterial[0];
            _meshRenderer[10].material = bulletStartRailMaterial[1];
            _meshRenderer[11].material = bulletStartRailMaterial[1];
            _meshRenderer[12].material = bulletStartRailMaterial[0];
            _meshRenderer[13].material = bulletStartRailMaterial[1];
            _meshRenderer[14].material = bulletStartRailMaterial[1];
            _meshRenderer[15].material = bulletStartRailMaterial[0];
            _meshRenderer[16].material = bulletStartRailMaterial[1];
            _meshRenderer[17].material = bulletStartRailMaterial[1];

        }
    }

    /// <summary>
    /// A stage counts as open only when OPEN_STAGE_i is 1. stageButton and stageStar must be at
    /// least as long as stageLock.
    /// </summary>
    public void StageOpenCheck()
    {
        for (int i = 0; i < stageLock.Length; i++)
        {
            if (ObscuredPrefs.GetInt("OPEN_STAGE_" + i.ToString(), 0) == 1)
            {
                stageLock[i].SetActive(false);
                stageButton[i].SetActive(true);
            }
            else
            {
                stageLock[i].SetActive(true);
                stageButton[i].SetActive(false);
            }
            // The star sprite is indexed by the saved STAR_NUM_i, which defaults to 0, so
            // starSprite must cover every value that gets stored.
            stageStar[i].sprite = starSprite[ObscuredPrefs.GetInt("STAR_NUM_" + i.ToString(), 0)];
        }
    }

    /// <summary>
    /// Tapping the already selected stage starts the game. Any other tap selects that stage,
    /// recolors with the +2 offset past the two mode skyboxes, shows only its box and saves it.
    /// </summary>
    public void ChoiceStage(int num)
    {
        if (stageChoiceBox[num].activeSelf)
        {
            startButton.onClick.Invoke();
        }
        else
        {
            RailColorSet(num + 2);
            for (int i = 0; i < stageChoiceBox.Length; i++)
            {
                stageChoiceBox[i].SetActive(false);
            }
            stageChoiceBox[num].SetActive(true);
            ObscuredPrefs.SetInt("CHOICED_STAGE", num);
        }
    }


    /// <summary>
    /// The argument is ignored, and the call only presses the start button.
    /// </summary>
    public void ModeNumCheck(int num)
    {
        startButton.onClick.Invoke();
    }

    /// <summary>
    /// gameMode is assigned first because RailColorSet reads it. Modes 0 and 1 make their toggles
    /// exclusive and blank the chosen one's graphic, while mode 2 opens the stage box and window
    /// 10.
    /// </summary>
    public void ModeNumSet(int num)
    {


        gameMode = num;
        if (num < 2)
        {
            for (int i = 0; i < gameModeToggle.Length; i++)
            {
                gameModeToggle[i].isOn = false;
                gameModeToggle[i].targetGraphic.color = Color.white;
            }
            gameModeToggle[gameMode].isOn = true;
            gameModeToggle[gameMode].targetGraphic.color = Color.clear;
        }
        else if (num == 2)
        {
            stageBox.gameObject.SetActive(true);
            stageBox.MoveIn();
            _uiManager.OpenWindowSet(10);
        }
        if (gameMode == 0)
        {
            RailColorSet(0);
        }
        else if (gameMode == 1)
        {
            RailColorSet(1);

        }
        else if (gameMode == 2)
        {
            // In episode mode the saved stage takes the place of a fixed color, with the same +2
            // offset that ChoiceStage uses.
            RailColorSet(ObscuredPrefs.GetInt("CHOICED_STAGE", 0) + 2);
        }

        _playerControl.Land();
    }


    /// <summary>
    /// Chooses only between modes 0 and 1: anything other than toggle 0 being on gives mode 1.
    /// </summary>
    public void ModeReset()
    {
        if (gameModeToggle[0].isOn)
        {
            ModeNumSet(0);
        }
        else
        {
            ModeNumSet(1);
        }
    }

    /// <summary>
    /// Each pooled object is created inactive and parented under gameObjects, so TransformReturn
    /// moves it along with the world shift.
    /// </summary>
    void CreateRail()
    {
        for (int i = 0; i < 40; i++)
        {
            GameObject a = Instantiate(railBoxPrefab);
            a.name = "RailBox_" + i;
            a.SetActive(false);
            a.transform.SetParent(gameObjects);
            railBoxPool.Add(a);
        }
    }

    void CreateBlackHoleRail()
    {
        for (int i = 0; i < 20; i++)
        {
            GameObject a = Instantiate(blackHoleRailPrefab);
            a.name = "BlackHoleRailBox_" + i;
            a.SetActive(false);
            a.transform.SetParent(gameObjects);
            blackHoleRailBoxPool.Add(a);
        }
    }


    void CreateBulletRail()
    {
        for (int i = 0; i < 30; i++)
        {
            GameObject a = Instantiate(bulletRailPrefab);
            a.name = "BulletRailBox_" + i;
            a.SetActive(false);
            a.transform.SetParent(gameObjects);
            bulletRailBoxPool.Add(a);
        }
    }

    void CreatePinBox()
    {
        for (int i = 0; i < 10; i++)
        {
            GameObject a = Instantiate(pinBoxPrefab);
            a.name = "PinBox_" + i;
            a.SetActive(false);
            a.transform.SetParent(gameObjects);
            pinBoxPool.Add(a);
        }
    }

    void CreateCoinBox()
    {
        for (int j = 0; j < coinBoxPool.Length; j++)
        {
            for (int i = 0; i < 24; i++)
            {
                GameObject a = Instantiate(coinBoxPrefab[j]);
                a.name = "CoinBox_" + j + "_" + i;
                a.SetActive(false);
                a.transform.SetParent(gameObjects);
                coinBoxPool[j].Add(a);
            }
        }
    }

    void CreateJumpCoinBox()
    {
        for (int i = 0; i < 7; i++)
        {
            GameObject a = Instantiate(jumpCoinBoxPrefab);
            a.name = "JumpCoinBox_" + i;
            a.SetActive(false);
            a.transform.SetParent(gameObjects);
            jumpCoinBoxPool.Add(a);
        }
    }

    /// <summary>
    /// Fireballs are not parented under gameObjects, so the world shift in TransformReturn leaves
    /// them in place.
    /// </summary>
    void CreateFireBall()
    {
        for (int i = 0; i < 15; i++)
        {
            GameObject a = Instantiate(fireBallPrefab);
            a.name = "FireBall_" + i;
            a.SetActive(false);
            fireBallPool.Add(a);
        }
    }

    void CreateStar()
    {
        for (int j = 0; j < starPool.Length; j++)
        {
            for (int i = 0; i < 8; i++)
            {
                GameObject a = Instantiate(starPrefab[j]);
                a.name = "Star_" + j + "_" + i;
                a.SetActive(false);
                a.transform.SetParent(gameObjects);
                starPool[j].Add(a);
            }
        }
    }

    void CreateEnemy()
    {
        for (int j = 0; j < enemyPool.Length; j++)
        {
            for (int i = 0; i < 50; i++)
            {
                GameObject a = Instantiate(enemyPrefab[j]);
                a.name = "Enemy_" + j + "_" + i;
                a.SetActive(false);
                a.transform.SetParent(gameObjects);
                enemyPool[j].Add(a);
            }
        }
    }

    void CreateMovingEnemy()
    {
        for (int j = 0; j < movingEnemyPool.Length; j++)
        {
            for (int i = 0; i < 50; i++)
            {
                GameObject a = Instantiate(movingEnemyPrefab[j]);
                a.name = "MovingEnemy_" + j + "_" + i;
                a.SetActive(false);
                a.transform.SetParent(gameObjects);
                movingEnemyPool[j].Add(a);
            }
        }
    }

    /// <summary>
    /// Refreshes the score and coin labels every 0.05 s of scaled time, reusing one WaitForSeconds.
    /// The labels can therefore trail the values by up to one tick.
    /// </summary>
    IEnumerator UpdateSet()
    {
        WaitForSeconds delay = new WaitForSeconds(0.05f);
        while (true)
        {
            ScoreSet();
            CoinSet();
            yield return delay;
        }

    }

    void GameSet()
    {
        // The stored value is offset by 123, so the default of 123 gives 0 coins on a first run.
        // CoinCountUp and CoinCountDown write back with the same offset.
        coinCount = ObscuredPrefs.GetInt("COIN_COUNT", 123) - 123;
    }

    /// <summary>
    /// Integer division rounds the distance down to a multiple of 10. For example, z = 1234.6 gives
    /// (1234 + 23) / 10 * 10 = 1250, and pscore and fscore are then added.
    /// </summary>
    void ScoreSet()
    {
        tscore = ((int)player.position.z + 23) / 10 * 10 + pscore + fscore;
        scoreLabel.text = tscore.ToString();
    }

    void CoinSet()
    {
        coinLabel.text = coinCount.ToString();
        storeCoinLabel.text = coinCount.ToString();
        modeWindowCoinLabel.text = coinCount.ToString();
    }

    /// <summary>
    /// Moves the world root up 500 and back 2000 along z, then raises transFormReturning for a
    /// short window.
    /// </summary>
    void TransformReturn()
    {
        gameObjects.transform.position = gameObjects.position + new Vector3(0, 500, -2000);
        StartCoroutine("TransformReturning");
    }

    /// <summary>
    /// The flag stays true for 0.1 s of scaled time. If a second shift starts inside that window,
    /// the first coroutine clears the flag early.
    /// </summary>
    IEnumerator TransformReturning()
    {
        transFormReturning = true;
        yield return new WaitForSeconds(0.1f);
        transFormReturning = false;
    }

    /// <summary>
    /// The slot index is strikeCount before the increment, so the first strike lights slot 0.
    /// StrikeCountSetFalse resets five slots. totalStrikeCount is never reset here and feeds
    /// AchievementUpdate.
    /// </summary>
    public void StrikeCountUp()
    {
        StartCoroutine(LuckNeonOn(strikeCount));
        strikeCountBackObject[strikeCount].SetActive(false);

        strikeCount++;

        totalStrikeCount++;

        totalStrikeCountLabel.text = totalStrikeCount.ToString();
    }

    /// <summary>
    /// Blinks the slot four times, 0.01 s on and 0.01 s off, and leaves it lit at the end.
    /// </summary>
    IEnumerator LuckNeonOn(int num)
    {
        WaitForSeconds delay = new WaitForSeconds(0.01f);
        for (int i = 0; i < 4; i++)
        {
            strikeCountObject[num].SetActive(true);
            yield return delay;
            strikeCountObject[num].SetActive(false);
            yield return delay;
        }
        strikeCountObject[num].SetActive(true);
    }

    public void scoreCountUp(int score)
    {
        pscore = pscore + score;
    }

    /// <summary>
    /// Each call adds to the running bonus text and restarts a 1 s real-time timer, so the label
    /// hides one second after the last bonus. Stopping by string works because PlusScoreOut is also
    /// started by string.
    /// </summary>
    public void PlusScoreUp(int score)
    {
        plusSocreGaui.MoveIn();
        plusScoreInt += score;
        plusScoreLabel.text = "+" + plusScoreInt.ToString();
        StopCoroutine("PlusScoreOut");
        StartCoroutine("PlusScoreOut");

    }

    IEnumerator PlusScoreOut()
    {
        yield return new WaitForSecondsRealtime(1.0f);
        plusSocreGaui.MoveOut();
    }

    /// <summary>
    /// Zeroes the per-run strike index and hides the panel. StrikeCountSetFalse resets its lights
    /// and position separately.
    /// </summary>
    public void StrikeCountReSet()
    {
        strikeCount = 0;
        strikeCountGaui.MoveOut();
    }

    public void StrikeCountSetFalse()
    {
        strikeCountRect.localScale = Vector3.one;
        strikeCountRect.position = strikeCountPos;
        for (int i = 0; i < 5; i++)
        {
            strikeCountObject[i].SetActive(false);
            strikeCountBackObject[i].SetActive(true);
        }
    }

    /// <summary>
    /// Each call adds 10 to the displayed fever streak and 10 to fscore. FeverCountCount clears
    /// only the display two seconds after the last call, so the points stay in the score. For
    /// example, three calls inside 2 s show 30 and add 30.
    /// </summary>
    public void FeverCount()
    {
        feverCount += 10;
        FscorePlus();

        feverScoreLabel.text = feverCount.ToString();
        feverScoreLabelGAui.MoveIn();
        StopCoroutine("FeverCountCount");
        StartCoroutine("FeverCountCount");
    }

    void FscorePlus()
    {
        fscore += 10;
    }

    IEnumerator FeverCountCount()
    {
        yield return new WaitForSeconds(2.0f);
        feverCount = 0;
        feverScoreLabel.text = string.Empty;
        feverScoreLabelGAui.MoveOut();
    }

    public void CoinCountUp()
    {
        coinCount++;
        ObscuredPrefs.SetInt("COIN_COUNT", coinCount + 123);
    }

    public void CoinCountDown(int num)
    {
        coinCount = coinCount - num;
        ObscuredPrefs.SetInt("COIN_COUNT", coinCount + 123);
    }


    public void CoinSound()
    {
        _playerControl.CoinSoundOn();
    }

    /// <summary>
    /// The label includes strikeLabel.text, so StrikeContinue must set that text before calling
    /// here. A streak that only equals the best does not replace it.
    /// </summary>
    void bestBeggarSet()
    {
        if (strikeContinueCount > bestBeggar)
        {
            bestBeggar = strikeContinueCount;
            bestBeggarInt.text = strikeContinueCount.ToString() + "  (" + strikeLabel.text + ")";
        }
    }

    //연달아 스트라이크
    public void StrikeContinue()
    {
        // Counts 1 to 19 each get their own label, and anything above 19 shares one. Every branch
        // updates the best streak.
        strikeContinueCount++;
        if (strikeContinueCount == 1)
        {
            strikeLabel.text = "STRIKE!!";
            bestBeggarSet();
        }
        else if (strikeContinueCount == 2)
        {
            strikeLabel.text = "DOUBLE!!";
            bestBeggarSet();
        }
        else if (strikeContinueCount == 3)
        {
            strikeLabel.text = "TURKEY!!";
            bestBeggarSet();
        }
        else if (strikeContinueCount == 4)
        {
            strikeLabel.text = "FOUR BEGGER!!";
            bestBeggarSet();
        }
        else if (strikeContinueCount == 5)
        {
            strikeLabel.text = "FIVE BEGGER!!";
            bestBeggarSet();
        }
        else if (strikeContinueCount == 6)
        {
            strikeLabel.text = "SIX BEGGER!!";
            bestBeggarSet();
        }
        else if (strikeContinueCount == 7)
        {
            strikeLabel.text = "SEVEN IN A ROW!!";
            bestBeggarSet();
        }
        else if (strikeContinueCount == 8)
        {
            strikeLabel.text = "EIGHT CONSECUTIVE STRIKE!!";
            bestBeggarSet();
        }
        else if (strikeContinueCount == 9)
        {
            strikeLabel.text = "NINE CONSECUTIVE STRIKE!!";
            bestBeggarSet();
        }
        else if (strikeContinueCount == 10)
        {
            strikeLabel.text = "TEN CONSECUTIVE STRIKE!!";
            bestBeggarSet();
        }
        else if (strikeContinueCount == 11)
        {
            strikeLabel.text = "ELEVEN CONSECUTIVE STRIKE!!";
            bestBeggarSet();
        }
        else if (strikeContinueCount == 12)
        {
            strikeLabel.text = "PERFECT GAME!!";
            bestBeggarSet();
        }
        else if (strikeContinueCount == 13)
        {
            strikeLabel.text = "..!!??";
            bestBeggarSet();
        }
        else if (strikeContinueCount == 14)
        {
            strikeLabel.text = "Are you serious?";
            bestBeggarSet();
        }
        else if (strikeContinueCount == 15)
        {
            strikeLabel.text = "Oh My God...";
            bestBeggarSet();
        }
        else if (strikeContinueCount == 16)
        {
            strikeLabel.text = "...Are you crazy?";
            bestBeggarSet();
        }
        else if (strikeContinueCount == 17)
        {
            strikeLabel.text = "What the...!?";
            bestBeggarSet();
        }
        else if (strikeContinueCount == 18)
        {
            strikeLabel.text = "I know, you win!";
            bestBeggarSet();
        }
        else if (strikeContinueCount == 19)
        {
            strikeLabel.text = "Do not play this game, plz...";
            bestBeggarSet();
        }
        else if (strikeContinueCount > 19)
        {
            strikeLabel.text = "No comment...";
            bestBeggarSet();
        }
    }

    //스트라이크 파기.
    public void StrikeBreak()
    {
        // Ends the streak but keeps bestBeggar, so the record survives.
        strikeContinueCount = 0;
        strikeLabel.text = "STRIKE!!";
    }


    /// <summary>
    /// Fills the first empty slot with 1. If all three slots are busy, the bonus is dropped.
    /// </summary>
    public void StrikeCountBonusPlus()
    {
        for (int i = 0; i < 3; i++)
        {
            if (strikePlus[i] == 0)
            {
                strikePlus[i]++;
                break;
            }
        }
    }

    /// <summary>
    /// For each active slot: raise its counter, pay plusScore into pscore and the floating label,
    /// record the score at counters 3 and 4, and reveal each label the first time its score becomes
    /// non-zero. For example, a slot set to 1 and then checked with 200, 300 and 150 pays all
    /// three, shows +300 and +150, and is shifted out on the 150 call.
    /// </summary>
    public void StrikeCountCheck(int plusScore)
    {

        // Set by the previous call's shift. The labels go back to "?" before the loop re-reveals
        // the values that moved one slot left.
        if (layOutGroupUp)
        {
            layOutGroupUp = false;
            for (int i = 0; i < 3; i++)
            {
                strikePlusScoreLabel1[i].text = "?";
                strikePlusScoreLabel2[i].text = "?";
            }
            StartCoroutine("StrikePlusCountBoxUp");

        }

        for (int i = 0; i < 3; i++)
        {
            if (strikePlus[i] > 0)
            {
                strikePlus[i]++;
                // The score is paid once per active slot, so two active slots double the payout of
                // a single check.
                scoreCountUp(plusScore);
                PlusScoreUp(plusScore);

                if (strikePlus[i] == 3)
                {
                    strikePlusScore1[i] = plusScore;
                }
                else if (strikePlus[i] == 4)
                {
                    strikePlusScore2[i] = plusScore;
                }
            }
            if (strikePlus[i] == 0)
            {
                strikePlusOn[i].SetActive(false);
                strikePlusOn1[i].SetActive(false);
                strikePlusOn2[i].SetActive(false);
            }
            else
            {
                strikePlusOn[i].SetActive(true);
                strikePlusOn1[i].SetActive(true);
                strikePlusOn2[i].SetActive(true);

            }
            if (strikePlusScore1[i] == 0)
            {
                strikePlusScoreLabel1[i].text = "?";

            }
            else if (strikePlusScoreLabel1[i].text == "?")
            {
                plusSocreGaui1[i].MoveIn();
                strikePlusScoreLabel1[i].text = "+" + strikePlusScore1[i].ToString();
            }
            if (strikePlusScore2[i] == 0)
            {
                strikePlusScoreLabel2[i].text = "?";
            }
            else if (strikePlusScoreLabel2[i].text == "?")
            {
                plusSocreGaui2[i].MoveIn();
                strikePlusScoreLabel2[i].text = "+" + strikePlusScore2[i].ToString();
            }
        }
        // Slot 0 is finished once it reaches 4. The slots shift left, slot 2 is emptied, and the
        // next call resets the labels and animates the layout.
        if (strikePlus[0] == 4)
        {
            for (int i = 0; i < 2; i++)
            {
                strikePlusScore1[i] = strikePlusScore1[i + 1];
                strikePlusScore2[i] = strikePlusScore2[i + 1];
                strikePlus[i] = strikePlus[i + 1];

            }
            strikePlusScore1[2] = 0;
            strikePlusScore2[2] = 0;
            strikePlus[2] = 0;
            layOutGroupUp = true;
        }
        StartCoroutine("TextScaleSetCoroutine");
    }

    /// <summary>
    /// Sends lifetime strikes, best streak and the current total score.
    /// </summary>
    public void AchievementUpdate()
    {
        _googlePlayManager.AchievementSet(totalStrikeCount, bestBeggar, tscore);
    }

    /// <summary>
    /// Waits one frame, then sets every bonus label back to unit scale.
    /// </summary>
    IEnumerator TextScaleSetCoroutine()
    {
        yield return null;
        for (int i = 0; i < 3; i++)
        {
            strikePlusScoreLabel1[i].rectTransform.localScale = Vector3.one;
            strikePlusScoreLabel2[i].rectTransform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Moves 50 units of preferred height from the first layout element to the last in 50 steps of
    /// at least 0.01 s of real time. The sum stays at 50, and the length of each step depends on
    /// the frame rate.
    /// </summary>
    IEnumerator StrikePlusCountBoxUp()
    {
        WaitForSecondsRealtime delay = new WaitForSecondsRealtime(0.01f);
        firstLayOutGroup.preferredHeight = 50.0f;
        lastLayOutGroup.preferredHeight = 0.0f;
        for (int i = 0; i < 50; i++)
        {
            firstLayOutGroup.preferredHeight -= 1;
            lastLayOutGroup.preferredHeight += 1;
            yield return delay;
        }

    }





    /// <summary>
    /// Each cycle activates the first inactive fireball at one of eight positions, and none if all
    /// 15 are active. Bullet mode repeats every 1 s and every other mode every 2 s. gameMode is
    /// read on each pass, so a mode change takes effect on the next cycle.
    /// </summary>
    IEnumerator FireBallCoroutine()
    {
        WaitForSeconds delay0 = new WaitForSeconds(2.0f);
        WaitForSeconds delay1 = new WaitForSeconds(1f);
        while (true)
        {
            for (int i = 0; i < fireBallPool.Count; i++)
            {
                if (!fireBallPool[i].activeSelf)
                {
                    fireBallPool[i].transform.position = fireBallPos[Random.Range(0, 8)].position;
                    fireBallPool[i].SetActive(true);
                    break;
                }
            }
            if (gameMode == 0)
            {
                yield return delay0;
            }
            else if (gameMode == 1)
            {
                yield return delay1;
            }
            else
            {
                yield return delay0;
            }
        }
    }




}
