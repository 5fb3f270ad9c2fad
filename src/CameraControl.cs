/*
 * Drives the game camera: during play Update pins it to the player at a fixed offset, jittering it
 * while a shake is pending or holding a fixed framing during a strike, and otherwise eases it
 * toward a start anchor. Start runs a timed intro that, after six seconds, sets gameStart,
 * launches the ball rigidbody and applies per-mode field of view, speed and collision settings.
 * Public methods trigger strike slow motion, score popups, fever zoom and skybox tint, and death,
 * game over and continue tilts. Tilts push a separate rigidbody with torque and poll the
 * quaternion x component until it crosses a threshold.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CameraControl : MonoBehaviour {

    public Transform player;
    
    public Transform cameraGuide;
    public Transform strikeCameraPos;
    public UIManager _uiManager;
    public GameManager _gameManager;
    public GAui strikeLabel;
    public GAui strikeLine; 
    public GAui pinScoreLabel;
    public GAui pinScoreLine;
    public GAui luckyStrikeImage;

    private PlayerControl _playerControl;

    public GameObject screenShotBack;
    public GameObject strikeCountBox;

    public Rigidbody playerRigidbody;

    /// <summary>
    /// Target field of view for normal play: StartCameraMove sets it to 60 in modes 0 and 2 or 90
    /// in mode 1, and the strike and fever-off steps return to it.
    /// </summary>
    public int cameraRange;

    public Transform startCameraPos;
    public GameObject startRail;
    public GameObject[] startRailBox;
    private Text pinscoreText;

    public GameObject startTrail;
    public GameObject gameTrail;
    public GameObject gameOverTrail;
    public GameObject feverTrail;
    

    /// <summary>
    /// Follow offset from the player: 1.7 units up and 2 units behind along Z.
    /// </summary>
    private Vector3 _offset = new Vector3(0, 1.7f, -2f);
    
    private Camera _camera;
    
    public float _smooth;
    public Color skyboxColor = Color.white;

    /// <summary>
    /// Remaining shake time: Update jitters the camera while it is above zero and lowers it by
    /// deltaTime times _decreaseFactor, so with _shakeScale 0.5 and _decreaseFactor 1 a Shake call
    /// lasts about half a second.
    /// </summary>
    public float _shake;
    public float _shakeScale;
    public float _shakeAmount;
    public float _decreaseFactor;
    /// <summary>
    /// Rotation restored after each strike, read once from the start anchor in Start.
    /// </summary>
    private Quaternion _quaternion;

    public Animator _animator;

    public Rigidbody _rigidbody;

    public bool strike;
    public bool gameStart;
    public bool inGame;
    public bool backOn;
    public bool crush;
    public bool firstCrush;
    public bool fever;

    public GameObject startRail2;

    private void Start()
    {
        fever = false;
        _quaternion = startCameraPos.localRotation;
        // The intro runs about 13.5 seconds and is what first sets gameStart; until then Update
        // only eases toward startCameraPos.
        StartCoroutine("StartCameraMove");
        _animator.SetTrigger("Start");
        _camera = GetComponent<Camera>();
        _playerControl = player.GetComponent<PlayerControl>();
        pinscoreText = pinScoreLabel.GetComponent<Text>();
    }
    
    private void Update () {
        // cameraGuide tracks the player's position every frame, whatever the game state.
        cameraGuide.position = player.position;
        //카메라 셰이킹
        if (gameStart)
        {
            // Plain follow only when there is no strike framing and no shake; a pending shake is
            // handled by the block below, which adds the jitter to the same follow position.
            if (!strike && _shake <= 0f)
            {
                
                transform.position =  player.position + _offset;
            }
            else if(strike)
            { 
                // Clearing the shake here keeps the jitter block below from overriding the fixed
                // strike framing.
                _shake = 0f;
                transform.rotation = strikeCameraPos.rotation;
                transform.position = strikeCameraPos.position;
                
            }
            if (_shake > 0)
            {
                transform.localPosition =  player.position + _offset + Random.insideUnitSphere * _shakeAmount;
                _shake -= Time.deltaTime * _decreaseFactor;
            }

        }
        //시작 카메라
        else
        {
            // Frame-rate-based lerp: each frame closes a fraction _smooth*deltaTime of the
            // remaining gap, e.g. _smooth 3 at 60 fps moves 5% of the way per frame.
            transform.position = Vector3.Lerp(transform.position, startCameraPos.position, _smooth * Time.deltaTime);
        }
        
    }

    //스트라이크
    public void Strike()
    {
        StartCoroutine("StrikeCoroutine");

    }

    IEnumerator StrikeCoroutine()
    {
        strike = true;

        _camera.fieldOfView = 60;

        if(GameManager.gameMode == 0 || GameManager.gameMode == 2)
        {
            strikeCountBox.SetActive(true);
        }

        StrikeGauiMoveIn();
        
        // At timeScale 0.1 the scaled waits below stretch about tenfold, so the label stays in for
        // roughly one real second and the exit takes about half a second more; fixedDeltaTime is
        // 0.001 for the same span and is set back to 0.02 after.
        Time.timeScale = .1f;
        Time.fixedDeltaTime = 0.001f;

        yield return new WaitForSeconds(0.1f);
        StrikeGauiMoveOut();

        yield return new WaitForSeconds(0.05f);
        
        Time.timeScale = 1f;
        // The strike framing copied strikeCameraPos's rotation, so the stored start rotation is
        // put back here.
        transform.localRotation = _quaternion;

        Time.fixedDeltaTime = 0.02f;
        strike = false;

        
        _camera.fieldOfView = cameraRange;
        //fever시작
        if (fever)
        {
            fever = false;
            _playerControl.FeverStart();
            _gameManager.StrikeCountSetFalse();
        }

        // The count box is hidden after every strike, including in modes where it was never shown.
        strikeCountBox.SetActive(false);


    }

    void StrikeGauiMoveIn()
    {
        strikeLabel.gameObject.SetActive(true);
        strikeLine.gameObject.SetActive(true);
        strikeLabel.MoveIn();
        strikeLine.MoveIn();
    }

    void StrikeGauiMoveOut()
    {
        strikeLabel.MoveOut();
        strikeLine.MoveOut();
    }

    //핀 점수
    public void PinScore(int score)
    {
        // A score of zero shows MISS; any other value, negatives included, shows the number.
        if(score == 0)
        {
            pinscoreText.text = "MISS";
        }
        else
        {
            pinscoreText.text = score.ToString();
        }
        StartCoroutine("PinScoreCoroutine");
    }

    IEnumerator PinScoreCoroutine()
    {
        ScoreGauiMoveIn();

        yield return new WaitForSeconds(1);

        ScoreGauiMoveOut();
    }

    void ScoreGauiMoveIn()
    {
        pinScoreLabel.gameObject.SetActive(true);
        pinScoreLabel.MoveIn();
    }

    void ScoreGauiMoveOut()
    {
        pinScoreLabel.MoveOut();
    }

    public void ShakeReset()
    {
        _shake = 0;

    }

    public void Shake()
    {
        // Shake length comes from _shakeScale here, while FeverShake uses a fixed 0.5.
        _shake = _shakeScale;
    }

    public void FeverShake()
    {
        _shake = 0.5f;
    }
    
    IEnumerator StartCameraMove()
    {
        // These flags are set at once, while gameStart waits until the six-second intro ends.
        inGame = true;
        backOn = true;
        yield return new WaitForSeconds(6);
        gameStart = true;
        // Only X position is frozen during the launch; all constraints are lifted about 4.5
        // seconds later.
        playerRigidbody.constraints = RigidbodyConstraints.FreezePositionX;
        // With AddForce's default Force mode these push for one physics step, the forward force
        // being six times the downward one.
        playerRigidbody.AddForce(Vector3.forward * 60000);
        playerRigidbody.AddForce(Vector3.down * 10000);
        startRail.SetActive(false);
        startRail2.SetActive(true);

        // Modes 0 and 2 enable rail boxes 0 to 2 with FOV 60 and speed 20, mode 1 enables boxes 3
        // to 5 with FOV 90 and speed 40, so startRailBox needs at least six entries; any other
        // mode leaves cameraRange at its inspector value.
        if (GameManager.gameMode == 0)
        {
            for (int i = 0; i < 3; i++)
            {
                startRailBox[i].SetActive(true);
            }

            cameraRange = 60;
            _playerControl.modeSpeed = 20;
            playerRigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
        }

        else if (GameManager.gameMode == 1)
        {
            for (int i = 3; i < 6; i++)
            {
                startRailBox[i].SetActive(true);
            }
            cameraRange = 90;
            _playerControl.modeSpeed = 40;
            playerRigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
        }
        if(GameManager.gameMode == 2)
        {
            for (int i = 0; i < 3; i++)
            {
                startRailBox[i].SetActive(true);
            }

            cameraRange = 60;
            _playerControl.modeSpeed = 20;
            playerRigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
        }
        
        GetComponent<Animator>().enabled = false;
        startTrail.SetActive(false);
        gameTrail.SetActive(true);
        _uiManager.TutorialOpen();
        

        yield return new WaitForSeconds(0.01f);
        _playerControl.PlayStartFeverSound();
        // The intro zoom widens the view to 110 and shortens the far plane; 4.5 seconds later
        // StartFeverOffCoroutine narrows it back to cameraRange.
        StartCoroutine("StartFeverOnCoroutine");

        yield return new WaitForSeconds(4.5f);
        playerRigidbody.constraints = RigidbodyConstraints.None;
        StartCoroutine("StartFeverOffCoroutine");

        yield return new WaitForSeconds(3);
        startRail2.SetActive(false);
    }

    IEnumerator StartFeverOnCoroutine()
    {
        _shakeAmount = 0.05f;
        _camera.farClipPlane = 60f;
        // Real-time waits keep the zoom speed independent of timeScale; from 60 it takes 50 steps
        // of 0.015 s, about 0.75 s plus frame rounding.
        WaitForSecondsRealtime delay = new WaitForSecondsRealtime(0.015f);
        while (_camera.fieldOfView < 110)
        {
            _camera.fieldOfView = _camera.fieldOfView + 1;
            yield return delay;
        }
    }

    IEnumerator StartFeverOffCoroutine()
    {
        // Far plane per mode: 85 in modes 0 and 2, 250 in mode 1; any other mode keeps the 60 set
        // by the zoom-in.
        if(GameManager.gameMode == 0)
        {
            _camera.farClipPlane = 85f;
        }
        else if(GameManager.gameMode == 1)
        {
            _camera.farClipPlane = 250f;
        }
        else if(GameManager.gameMode == 2)
        {
            _camera.farClipPlane = 85f;
        }
        _shakeAmount = 0.4f;
        WaitForSeconds delay = new WaitForSeconds(0.02f);
        // One degree per scaled 0.02 s: from 110 down to 60 is 50 steps, about one second, or 20
        // steps down to 90 in mode 1.
        while (_camera.fieldOfView > cameraRange)
        {
            _camera.fieldOfView = _camera.fieldOfView - 1;
            yield return delay;
        }
    }

    public void CameraLookRotate()
    {
        // Restarting by name means a new call cancels an unfinished tilt of the same kind instead
        // of stacking torque.
        StopCoroutine("CameraLookRotateCoroutine");
        StartCoroutine("CameraLookRotateCoroutine");
    }

    IEnumerator CameraLookRotateCoroutine()
    {
        _rigidbody.AddTorque(Vector3.right * 20f);
        // rotation.x is the quaternion component, not degrees: for a pure pitch 0.3 is about 35
        // degrees and 0.22 about 25, and it is polled only every 0.1 s, so the swing may
        // overshoot.
        while(transform.rotation.x < 0.3f)
        {
            yield return new WaitForSeconds(0.1f);
        }
        _rigidbody.AddTorque(Vector3.left * 30f);
        while (transform.rotation.x > 0.22f)
        {
            yield return new WaitForSeconds(0.1f);
        }
        _rigidbody.freezeRotation = true;
        _rigidbody.freezeRotation = false;
    }

    public void CameraLookJump()
    {
        StopCoroutine("CameraLookRotateJumpCoroutine");
        StartCoroutine("CameraLookRotateJumpCoroutine");
    }

    IEnumerator CameraLookRotateJumpCoroutine()
    {
        WaitForSeconds delay = new WaitForSeconds(0.1f);
        _rigidbody.AddTorque(Vector3.left * 15f);
        // Three swings: x first falls to 0.15 (about 17 degrees of pitch), then rises past 0.33
        // (about 39), then settles back to 0.22 (about 25).
        while (transform.rotation.x > 0.15f )
        {
            yield return delay;
        }
        _rigidbody.AddTorque(Vector3.right * 30f);
        while (transform.rotation.x < 0.33f)
        {
            yield return delay;
        }
        _rigidbody.AddTorque(Vector3.left * 30f);
        while (transform.rotation.x > 0.22f)
        {
            yield return delay;
        }
        _rigidbody.freezeRotation = true;
        _rigidbody.freezeRotation = false;
    }

    public void CameraDie()
    {
        if (gameStart)
        {
            // A higher _smooth speeds up Update's lerp toward the start anchor once the death
            // coroutine clears gameStart; calls made before the game starts are ignored.
            _smooth = 3;
            StartCoroutine("CameraDieCoroutine");
        }
    }
   

    public void Goal()
    {
        gameTrail.SetActive(false);
        gameOverTrail.SetActive(true);
        gameStart = false;
        backOn = false;
        screenShotBack.SetActive(true);
        _uiManager.Goal();
    }
    
    IEnumerator CameraDieCoroutine()
    {
        gameTrail.SetActive(false);
        gameOverTrail.SetActive(true);
        // For this half second the camera keeps following the player; after it, gameStart is
        // cleared and Update starts easing toward the start anchor.
        yield return new WaitForSeconds(0.5f);
        WaitForSeconds delay = new WaitForSeconds(0.1f);
        gameStart = false;
        backOn = false;
        _rigidbody.AddTorque(Vector3.right * 30f);
        // Pitches until x reaches 0.5, about 60 degrees, before the game over UI opens.
        while (transform.rotation.x < 0.5f)
        {
            yield return delay;
        }
        _rigidbody.freezeRotation = true;
        _rigidbody.freezeRotation = false;
        _uiManager.GameOver();
        screenShotBack.SetActive(true);

    }

    public void GameOverCamera()
    {
        StartCoroutine("GameOverCameraCoroutine");
    }

    IEnumerator GameOverCameraCoroutine()
    {
        WaitForSeconds delay = new WaitForSeconds(0.05f);
        _rigidbody.AddTorque(Vector3.left * 30f);
        // Tilts back until x drops to 0.43, about 51 degrees, then narrows the view one degree per
        // 0.05 s to 33, e.g. 27 steps or about 1.35 s from 60.
        while (transform.rotation.x > 0.43f)
        {
            yield return delay;
        }
        _rigidbody.freezeRotation = true;
        _rigidbody.freezeRotation = false;

        while (_camera.fieldOfView > 33)
        {
            _camera.fieldOfView--;

            yield return delay;
        }



    }


    public void Continue()
    {
        StartCoroutine("ContinueCoroutine");
    }

    IEnumerator ContinueCoroutine()
    {
        gameTrail.SetActive(true);
        gameOverTrail.SetActive(false);
        screenShotBack.SetActive(false);
        _playerControl.Revive();
        _rigidbody.AddTorque(Vector3.left * 30f);
        // Brings the pitch back to about 27 degrees (0.23) before play resumes.
        while (transform.rotation.x > 0.23f)
        {
            yield return new WaitForSeconds(0.1f);
        }
        _rigidbody.freezeRotation = true;
        _rigidbody.freezeRotation = false;
        WaitForSeconds delay = new WaitForSeconds(0.05f);

        // Only mode 1 widens back to its cameraRange of 90; from 60 that is 30 steps of 0.05 s,
        // about 1.5 s.
        if (GameManager.gameMode == 1)
        {
            while (_camera.fieldOfView < 90)
            {
                _camera.fieldOfView += 1;
                yield return delay;
            }
        }

        // Three more seconds pass before constraints lift and gameStart returns; mode 1 relaunches
        // with half the intro forces, 30000 forward and 5000 down.
        yield return new WaitForSeconds(3);
        playerRigidbody.constraints = RigidbodyConstraints.None;
        if (GameManager.gameMode == 1)
        {
            playerRigidbody.AddForce(Vector3.forward * 30000);
            playerRigidbody.AddForce(Vector3.down * 5000);
        }
        gameStart = true;
        backOn = true;
        _gameManager.revive = true;

    }


    public void FeverOn()
    {
        // Zoom and skybox tint run side by side.
        StartCoroutine("FeverOnCoroutine");
        StartCoroutine("FeverColorOn");

    }
    IEnumerator FeverOnCoroutine()
    {
        _shakeAmount = 0.05f;
        _camera.farClipPlane = 60f;
        // Real-time steps keep the zoom speed independent of timeScale; the lucky strike image
        // leaves once FOV reaches 80, and FeverRevivePosSet runs only after it reaches 110.
        WaitForSecondsRealtime delay = new WaitForSecondsRealtime(0.015f);
        gameTrail.SetActive(false);
        feverTrail.SetActive(true);
        luckyStrikeImage.gameObject.SetActive(true);
        luckyStrikeImage.MoveIn();
        while (_camera.fieldOfView < 80)
        {
            _camera.fieldOfView = _camera.fieldOfView+1;
            yield return delay;
        }
        luckyStrikeImage.MoveOut();

        while (_camera.fieldOfView < 110)
        {
            _camera.fieldOfView = _camera.fieldOfView + 1;
            yield return delay;
        }
        _playerControl.FeverRevivePosSet();
    }

    IEnumerator FeverColorOn()
    {
        WaitForSeconds delay = new WaitForSeconds(0.05f);
        for (int i = 0; i < 50; i++)
        {
            // Each step adds 0.01 to red and takes 0.01 from green and blue, with alpha unchanged;
            // after 50 steps, about 2.5 s, white becomes (1.5, 0.5, 0.5). FeverColorOff applies
            // the exact opposite, so the two together leave skyboxColor where it began.
            skyboxColor = skyboxColor + Color.red * 0.01f - Color.cyan * 0.01f;
            RenderSettings.skybox.SetColor("_Tint", skyboxColor);
            yield return delay;
        }
    }

    public void FeverOff()
    {
        StartCoroutine("FeverOffCoroutine");
        StartCoroutine("FeverColorOff");
    }

    IEnumerator FeverOffCoroutine()
    {
        // The far plane goes to 85 here in every mode, unlike the intro's per-mode values.
        _camera.farClipPlane = 85f;
        _shakeAmount = 0.4f;
        WaitForSeconds delay = new WaitForSeconds(0.02f);
        gameTrail.SetActive(true);
        feverTrail.SetActive(false);
        while (_camera.fieldOfView > cameraRange)
        {
            _camera.fieldOfView = _camera.fieldOfView - 1;
            yield return delay;
        }
    }

    public void BulletModeDie()
    {
        StartCoroutine("BulletModeDieCoroutine");
        
    }

    IEnumerator BulletModeDieCoroutine()
    {
        WaitForSeconds delay = new WaitForSeconds(0.02f);
        // Narrows one degree per 0.02 s to 60; from mode 1's 90 that is 30 steps, about 0.6 s.
        while (_camera.fieldOfView > 60)
        {
            _camera.fieldOfView = _camera.fieldOfView - 1;
            yield return delay;
        }
    }

    IEnumerator FeverColorOff()
    {
        WaitForSeconds delay = new WaitForSeconds(0.05f);
        for (int i = 0; i < 50; i++)
        {
            skyboxColor = skyboxColor - Color.red * 0.01f + Color.cyan * 0.01f;
            RenderSettings.skybox.SetColor("_Tint", skyboxColor);
            yield return delay;
        }
    }
}
