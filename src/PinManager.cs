/*
 * Resets a ten-pin rack each time it is enabled and scores the rack when the player enters its
 * trigger box. OnEnable puts the pins back at their stored positions and sizes and places the
 * trigger by game mode; in mode 1 it also picks a pin animation scaled by total score.
 * OnTriggerEnter counts the pins whose local rotation has left identity, then routes a strike, a
 * partial hit or a miss to the game manager, camera and player. Five strikes in modes 0 and 2
 * start fever, which clears tagged obstacles and shows the fever rail box.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PinManager : MonoBehaviour {
    /// <summary>
    /// pinPos, pin and pinRigidbody are read in parallel by index 0 to 9, so each needs at least
    /// ten entries.
    /// </summary>
    public Transform[] pinPos;
    public Transform[] pin;
    public Rigidbody[] pinRigidbody;
    public GameObject[] railBoxDestroyer;
    public Transform makePos;
    GameObject feverRailBox;
    public BoxCollider _boxCollider;

    int pinFall = 0;
    GameManager _gamemanager;
    CameraControl _cameraControl;
    PlayerControl _playerControl;

    GameObject[] coinBoxGroup;
    GameObject[] pinBoxGroup;
    GameObject[] railBoxGroup;
    GameObject[] enemyGroup;

    /// <summary>
    /// Indexed by GameManager.gameMode, so it needs one size for each mode value in use.
    /// </summary>
    public Vector3[] boxSize;

    public Animator _animator;

    int pinAnimationNum = 0;

    /// <summary>
    /// Looks up the camera, game manager, fever rail box and player by tag. FindWithTag only finds
    /// active objects, and the chained GetComponent calls throw if a tagged object is missing.
    /// </summary>
    void Awake(){
        _cameraControl = GameObject.FindWithTag("MainCamera").GetComponent<CameraControl>();
        _gamemanager = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
        feverRailBox = GameObject.FindWithTag("FeverRailBox");
        _playerControl = GameObject.FindWithTag("Player").GetComponent<PlayerControl>();
    }
    void OnEnable(){
        // pinFall only accumulates in OnTriggerEnter, so it is cleared here for each new rack. The
        // collider is re-enabled because ColliderFalse switched it off after the previous hit.
        pinFall = 0;
        _boxCollider.enabled = true;

        if(GameManager.gameMode==0 || GameManager.gameMode == 2){
            // After the first crush the trigger sits at a fixed depth of 8.55. Before that, its
            // depth comes from strikeProbability, which is scaled by 1.5 in mode 1.
            if (_cameraControl.firstCrush)
                _boxCollider.center = new Vector3(0, -1, GameManager.strikeProbability);
            else
                _boxCollider.center = new Vector3(0, -1, 8.55f);
        }
        else if(GameManager.gameMode==1){
            if (_cameraControl.firstCrush)
                _boxCollider.center = new Vector3(0, -1, GameManager.strikeProbability*1.5f);
            else
                _boxCollider.center = new Vector3(0, -1, 8.55f);
            // Integer Random.Range excludes its upper bound. A tscore of 4500 therefore picks 4 to
            // 9, and that number, as a string, names the animator trigger that is fired.
            if(_gamemanager.tscore>6000)
                pinAnimationNum = Random.Range(8,12);
            else if(_gamemanager.tscore>5000)
                pinAnimationNum = Random.Range(6,12);
            else if(_gamemanager.tscore>4000)
                pinAnimationNum = Random.Range(4,10);
            else if(_gamemanager.tscore>3000)
                pinAnimationNum = Random.Range(4,8);
            else if(_gamemanager.tscore>2000)
                pinAnimationNum = Random.Range(2,6);
            else if(_gamemanager.tscore>1000)
                pinAnimationNum = Random.Range(0,6);
            else
                pinAnimationNum = Random.Range(0,4);

            _animator.SetTrigger(pinAnimationNum.ToString());
        }
        // Mode 1 gives the pins continuous collision detection and modes 0 and 2 give them
        // discrete; any other mode leaves the setting unchanged.
        for (int i = 0; i < 10; i++){
            pin[i].position = pinPos[i].position;
            if(GameManager.gameMode == 0 || GameManager.gameMode == 2){
                pinRigidbody[i].collisionDetectionMode = CollisionDetectionMode.Discrete;
            }
            else if(GameManager.gameMode ==1){
                pinRigidbody[i].collisionDetectionMode = CollisionDetectionMode.Continuous;
            }

        }
        // The trigger size is applied for every mode, after the center chosen above.
        _boxCollider.size = boxSize[GameManager.gameMode];
    }
    void OnTriggerEnter(Collider player)
    {
        if(player.tag.Equals("Player"))
        {
            _gamemanager.plusScoreInt = 0;

            if(!_cameraControl.firstCrush)
                _cameraControl.firstCrush = true;
            // A pin counts as fallen when its local rotation differs from identity at all, so even
            // a slight tilt adds to pinFall.
            for (int i = 0; i < 10; i++){
                if(pin[i].localRotation != Quaternion.identity )
                    pinFall++;
            }
            // All ten pins down is a strike. In modes 0 and 2 the count is raised, and on reaching
            // five it is reset, camera fever is set and StrikeDestroy runs.
            if(pinFall == 10)
            {
                System.GC.Collect();
                _gamemanager.StrikeContinue();
                _gamemanager.StrikeCountBonusPlus();
                _playerControl.StrikeSoundOn();
                StrikeCameraMove();
                if(_gamemanager.vibeOn){
                    Handheld.Vibrate();
                }
                if(GameManager.gameMode == 0 || GameManager.gameMode == 2){
                    _gamemanager.StrikeCountUp();
                    if(_gamemanager.strikeCount == 5)
                    {
                        _gamemanager.StrikeCountReSet();
                        _cameraControl.fever = true;
                        StartCoroutine("StrikeDestroy");
                    }
                }
            }
            else if(pinFall > 0)
            {
                // A partial hit scores 10 points per fallen pin; for example, 7 pins add 70 to
                // both the plus score and the score count.
                _gamemanager.StrikeBreak();
                PinScore(pinFall);
                _gamemanager.PlusScoreUp(pinFall*10);
                _gamemanager.scoreCountUp(pinFall*10);
            }
            else if(pinFall == 0)
            {
                // A miss silences the big audio source and resets the shake. In mode 1 it also
                // crushes the player half a second later through BulletModeGameOver.
                _playerControl.ZeroPin();
                _gamemanager.StrikeBreak();
                PinScore(0);
                _gamemanager.PlusScoreUp(0);
                _gamemanager.scoreCountUp(0);
                if(GameManager.gameMode == 1){
                    StartCoroutine(BulletModeGameOver(player.GetComponent<PlayerControl>()));
                }
            }
            // Runs after every branch with the pin score: 100 for a strike and 0 for a miss.
            _gamemanager.StrikeCountCheck(pinFall*10);   

            // The trigger is disabled one second later, so a rack reacts only to entries inside
            // that window until OnEnable turns it back on.
            StartCoroutine("ColliderFalse");
        }
    }

    IEnumerator BulletModeGameOver(PlayerControl player){
        yield return new WaitForSeconds(0.5f);
        player.EnumyCrush();
    }

    void StrikeCameraMove()
    {
        _cameraControl.Strike();
    }

    void PinScore(int score)
    {
        _cameraControl.PinScore(score);
        _cameraControl.CameraLookRotate();
    }

    IEnumerator StrikeDestroy()
    {
        // After 0.15 s, hides every currently active object tagged CoinBox, PinBox, RailBox or
        // EnemyDestroyer. FindGameObjectsWithTag does not return inactive objects, so those are
        // untouched.
        yield return new WaitForSeconds(0.15f);
        coinBoxGroup = GameObject.FindGameObjectsWithTag("CoinBox");
        pinBoxGroup = GameObject.FindGameObjectsWithTag("PinBox");
        railBoxGroup = GameObject.FindGameObjectsWithTag("RailBox");
        enemyGroup = GameObject.FindGameObjectsWithTag("EnemyDestroyer");

        for(int i = 0; i < coinBoxGroup.Length; i++)
        {
            coinBoxGroup[i].SetActive(false);
        }
        for(int i = 0; i < pinBoxGroup.Length; i++)
        {
            pinBoxGroup[i].SetActive(false);
        }
        for(int i = 0; i < railBoxGroup.Length; i++)
        {
            railBoxGroup[i].SetActive(false);
        }

        for(int i = 0; i < enemyGroup.Length; i++)
        {
            enemyGroup[i].SetActive(false);
        }
        // With the track cleared, the fever rail box is moved to makePos and shown.
        feverRailBox.transform.position = makePos.position; 
        feverRailBox.SetActive(true);
        
        System.GC.Collect();

    }

    IEnumerator ColliderFalse(){
        yield return new WaitForSeconds(1);
        _boxCollider.enabled = false;
    }
}
