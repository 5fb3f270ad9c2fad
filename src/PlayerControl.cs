/*
 * Drives the ball. FixedUpdate holds its forward speed near maxSpeed, steers it from a stored
 * direction or device tilt, pulls nearby coins in while magnet is set, and updates the progress
 * gauges. Collisions and triggers sort what the ball hits by tag into rail landings, fever pins,
 * enemies, pushers, coins, crush zones and the goal. Public methods let other scripts play sounds
 * and effects, make the ball jump, kill it, continue it from continuePos and switch fever speed.
 * The die flag, continuePos and maxSpeed are the state that death, continue and fever share.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerControl : MonoBehaviour {
    float direction;
    Rigidbody _rigidbody;
    Rigidbody cameraRigidbody;
    Transform cameraTransform;
    public GameObject[] railEffect;
    public GameObject coinEffect;
    public GameObject pushEffect;
    public GameObject jumpEffect;
    public GameObject scoreBox;
    public GameObject pauseButton;
    public CameraControl _cameraControl;

    public AudioSource _audioSource;
    public AudioSource _bigAudioSource;
    public AudioClip coinSound;
    public AudioClip jumpSound;
    public AudioClip zeroPinSound;
    public AudioClip landSound;
    public AudioClip holeSound;
    public AudioClip goalSound;
    public AudioClip pinSound;
    public AudioClip strikeSound;
    public AudioClip reviveSound;
    public AudioClip feverStartSound;
    public AudioClip feverPinSound;
    public AudioClip ballSelectSound;
    public AudioClip pushSound;
    public AudioClip startFeverSound;

    public SphereCollider _sphereCollider;

    public Scrollbar stageGauge;
    public Scrollbar stageGauge2;
    public Scrollbar failStageGauge;

    Collider dieRailCollider;
    public GameManager _gameManager;
    public bool die, tilt, magnet, fever;
    public int maxSpeed = 20;
    public int controlSpeed = 220;
    public Vector3 continuePos;

    public GameObject feverRail;
    public Transform feverRevivePos;
    public Animator ballBox;

    /// <summary>
    /// The speed that SpeedReset restores to maxSpeed when fever or a boost ends.
    /// </summary>
    public int modeSpeed;

    public int stageEndPos;
    public Text progressLabel;
    float progress;
    void Start() {
        fever=false;
        die = false;
        cameraRigidbody = _cameraControl.GetComponent<Rigidbody>();
        cameraTransform = _cameraControl.GetComponent<Transform>();
        _rigidbody = GetComponent<Rigidbody>();
        // The starting torque sets the ball rolling, and LowUpdate starts its half-second
        // animation check.
        _rigidbody.AddTorque(Vector3.right * 2000);
        StartCoroutine("LowUpdate");
    }

    void FixedUpdate() {
        // Progress is the ball's z over stageEndPos. For example, z of 50 with stageEndPos 200
        // gives 0.25, which fills every gauge a quarter and shows "25%".
        progress = transform.position.z/stageEndPos;
        stageGauge.value = progress;
        stageGauge2.value = progress;
        failStageGauge.value = progress;
        progressLabel.text = ((int)(progress*100)).ToString()+"%";

        // A simple governor: a forward push below maxSpeed and an equal backward push at or above
        // it, so forward speed hovers around maxSpeed.
        if(_rigidbody.velocity.z < maxSpeed){
            _rigidbody.AddForce(Vector3.forward*100);
        }
        else{
            _rigidbody.AddForce(Vector3.back*100);
        }
        if(magnet)
        {
            // Every object on the Coin layer within 4 units is turned to face the ball and moved
            // toward it at 25 units per second.
            Collider[] colls = Physics.OverlapSphere(transform.position, 4, 1<<LayerMask.NameToLayer("Coin"));
            for (int i = 0; i < colls.Length; i++)
            {
                colls[i].transform.LookAt(transform.position);
                colls[i].gameObject.transform.Translate(Vector3.forward * 25 * Time.deltaTime);
                
            }
        }
        // Button steering adds sideways force of direction times controlSpeed. Tilt steering
        // instead overwrites sideways velocity with accelerometer x times 15, keeping the vertical
        // and forward parts.
        if(!tilt)
            _rigidbody.AddForce(Vector3.right * direction*controlSpeed);
        else
        {
            _rigidbody.velocity = _rigidbody.velocity.y*Vector3.up + _rigidbody.velocity.z*Vector3.forward 
                            + Vector3.right * Input.acceleration.x * 15;
        }
    }

    /// <summary>
    /// Every half second, sets the FastSpeed animator flag while forward speed exceeds 10 and
    /// clears it otherwise.
    /// </summary>
    IEnumerator LowUpdate(){
        var delay = new WaitForSeconds(0.5f);
        while(true){
            if(_rigidbody.velocity.z>10){
                ballBox.SetBool("FastSpeed",true);
            }
            else{
                ballBox.SetBool("FastSpeed",false);
            }
            yield return delay;
        }
    }

    public void DirectionSet(int num)
    {
        // The stored value only scales the sideways force in FixedUpdate, and only while tilt is
        // off.
        direction = num;
    }

    public void PlayStartFeverSound(){
        _audioSource.PlayOneShot(startFeverSound);
    }
    
    public void StrikeSoundOn()
    {
        _audioSource.PlayOneShot(strikeSound);
        StartCoroutine("RailEffectOn");
    }

    public void ZeroPin()
    {
        _bigAudioSource.Stop();
        _cameraControl.ShakeReset();
        _audioSource.PlayOneShot(zeroPinSound);
    }

    public void Land()
    {
        StartCoroutine("RailEffectOn");
    }

    void OnCollisionEnter(Collision coll)
    {
        if(coll.gameObject.tag.Equals("Rail"))
        {
            // Only rails carrying RailColorChange react. A landing lights them, plays the land
            // sound and effect, and hides the fever rail.
            if(coll.gameObject.GetComponent<RailColorChange>()!=null){
                coll.gameObject.GetComponent<RailColorChange>().ChangeMaterial();
                _audioSource.PlayOneShot(landSound);
                StartCoroutine("RailEffectOn");
                feverRail.SetActive(false);
            }
        }
        else if(coll.gameObject.tag.Equals("FeverRail"))
        {
            _bigAudioSource.PlayOneShot(landSound);
            StartCoroutine("RailEffectOn");
            // Touching the fever rail records where a later PlayContinue respawns the ball.
            continuePos = transform.position;
        }
        else if(coll.gameObject.tag.Equals("FeverPin"))
        {
            _gameManager.FeverCount();
            _audioSource.PlayOneShot(feverPinSound);
            _cameraControl.FeverShake();
        }
        else if(coll.gameObject.tag.Equals("Enumy"))
        {
            // The enemy's collider is switched off first, so the same enemy cannot crush the ball
            // twice.
            coll.gameObject.GetComponent<SphereCollider>().enabled = false;
            EnumyCrush();
        }
        else if(coll.gameObject.tag.Equals("PushEnemy"))
        {
            _audioSource.PlayOneShot(pushSound);
            // A pusher knocks the ball back with a single large backward force.
            _rigidbody.AddForce(Vector3.back*3000);
            StartCoroutine("PushEffectOn");
        }

    }

    void OnTriggerEnter(Collider coll)
    {
        if(coll.tag.Equals("Coin"))
        {
            _audioSource.PlayOneShot(coinSound);
            coll.gameObject.SetActive(false);
            // Hiding the effect and restarting its coroutine keeps it visible for a full 0.5 s
            // after the latest coin instead of the first.
            coinEffect.SetActive(false);
            StopCoroutine("CoinEffectOn");
            StartCoroutine("CoinEffectOn");
            _gameManager.CoinCountUp();
        }
        else if(coll.tag.Equals("CrushJone"))
        {
            CameraShake();
            _bigAudioSource.PlayOneShot(pinSound);
        }
        else if(coll.tag.Equals("GoalBox"))
        {
            GoalCrush();
        }
    }

    public void CoinSoundOn(){
        _audioSource.PlayOneShot(coinSound);
    }

    IEnumerator RailEffectOn()
    {
        // Shows the effect for the current rail color index for half a second.
        railEffect[GameManager.railColorInt].SetActive(true);
        yield return new WaitForSeconds(0.5f);
        railEffect[GameManager.railColorInt].SetActive(false);
    }

    IEnumerator CoinEffectOn()
    {
        coinEffect.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        coinEffect.SetActive(false);
    }

    IEnumerator PushEffectOn(){
        pushEffect.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        pushEffect.SetActive(false);
    }

    IEnumerator JumpEffectOn()
    {
        jumpEffect.SetActive(true);
        yield return new WaitForSeconds(1.2f);
        jumpEffect.SetActive(false);
    }

    public void CameraShake()
    {
        _cameraControl.Shake();
    }

    public void Jump()
    {
        _audioSource.PlayOneShot(jumpSound);
        _rigidbody.AddForce(Vector3.up * 9000f);
        _cameraControl.CameraLookJump();
        StartCoroutine("JumpEffectOn");
    }

    public void EnumyCrush()
    {
        // The die flag makes the fall happen once. The collider becomes a trigger so the ball
        // drops through the track, velocity is zeroed and Z is frozen so it stops moving forward.
        if(!die){
            _sphereCollider.isTrigger = true;
            scoreBox.SetActive(false);
            pauseButton.SetActive(false);
            
            die = true;
            _audioSource.PlayOneShot(holeSound);
            _rigidbody.velocity = Vector3.zero;
            _rigidbody.AddForce(Vector3.down * 100);
            _rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
            CameraShake();
            _cameraControl.CameraDie();
        }
        // Unlike the block above, this runs on every call in mode 1, even if the ball is already
        // dead.
        if(GameManager.gameMode == 1){
            _cameraControl.BulletModeDie();
        }
    }

    /// <summary>
    /// Marks the ball dead and freezes it completely at the goal, hiding the score box and pause
    /// button as a death does.
    /// </summary>
    public void GoalCrush()
    {
        
        scoreBox.SetActive(false);
        pauseButton.SetActive(false);
        die = true;
        _audioSource.PlayOneShot(goalSound);
        _rigidbody.constraints = RigidbodyConstraints.FreezeAll;
        _cameraControl.Goal();
    }

    public void DieRailColliderSet(Collider coll)
    {
        dieRailCollider = coll;
    }

    public void GameOver()
    {
        _rigidbody.constraints = RigidbodyConstraints.FreezeAll;
    }
    
    public void Revive(){
        _audioSource.PlayOneShot(reviveSound);
        _sphereCollider.isTrigger = false;
        
    }

    public void PlayContinue()
    {
        // The stored rail collider, if any, is re-enabled before the ball is placed 1 unit up and
        // 1 unit back from continuePos and marked alive again.
        if(dieRailCollider != null)
        {
            dieRailCollider.enabled = true;
        }
        transform.position = continuePos + new Vector3(0, 1, -1);
        die = false;
        _cameraControl.Continue();
    }

    /// <summary>
    /// Fever raises the speed cap to 25 and starts with a smaller hop than Jump (force 5000 against
    /// 9000).
    /// </summary>
    public void FeverStart()
    {
        _audioSource.PlayOneShot(feverStartSound);
        fever = true;
        _cameraControl.FeverOn();
        maxSpeed=25;
        _audioSource.PlayOneShot(jumpSound);
        _rigidbody.AddForce(Vector3.up * 5000f);
        _cameraControl.CameraLookJump();
        StartCoroutine("JumpEffectOn");
    }

    public void FeverRevivePosSet()
    {
        continuePos = feverRevivePos.position;
    }

    /// <summary>
    /// Ends fever if it is on, brakes hard with a 10000 backward force and restores the mode's
    /// normal speed cap.
    /// </summary>
    public void SpeedReset()
    {
        if(fever)
        {
            _cameraControl.FeverOff();
            fever=false;
        }
        _rigidbody.AddForce(Vector3.back*10000);
        maxSpeed = modeSpeed;
    }

    public void BallSelectSound(){
        _audioSource.PlayOneShot(ballSelectSound);
    }
}
