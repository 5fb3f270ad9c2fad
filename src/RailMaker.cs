/*
 * Extends the track while the player runs. When the player enters this object's trigger, it picks
 * the next segment kind and activates one inactive object from a static GameManager pool at
 * makePos. It then places a pin, or the goal object, at its own position. On enable it re-arms its
 * rail colliders and, in game modes 0 and 2, places one coin-box pattern at enumyPos2, choosing
 * from a range that rises with the score. GameManager.goal carries the finish sequence from one
 * maker to the next.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;

public class RailMaker : MonoBehaviour
{
    public Transform makePos;
    public Transform revivePos;
    public Transform[] enumyPos;
    public BoxCollider[] railCollider;
    public BoxCollider[] crushZoneCollider;
    PlayerControl _playerControl;
    /// <summary>
    /// Index into GameManager.coinBoxPool, set by RandomIntSet just before MakeEnumy reads it.
    /// </summary>
    private int randomPatternInt;
    /// <summary>
    /// 0–3 are regular segments (0 becomes a black-hole segment above 1000 score), 4 is a bullet
    /// segment, and 5 is the final segment in mode 2. As a field, it keeps its last value when no
    /// branch in MakeRail assigns it.
    /// </summary>
    private int randomRail;

    /// <summary>
    /// 0 picks a random or final segment and 1 always picks the bullet segment. Any other value
    /// leaves randomRail unchanged.
    /// </summary>
    public int RailType = 0;

    GameManager _gameManager;
    public Transform enumyPos2;

    /// <summary>
    /// Cached once and reused by every MakeRail run, so the fixed 0.1s wait does not create a new
    /// object each time.
    /// </summary>
    WaitForSeconds makeDelay = new WaitForSeconds(0.1f);

    private void Awake()
    {
        // FindWithTag returns null when nothing has the tag, so both lookups need tagged objects
        // in the scene.
        _gameManager = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
        _playerControl = GameObject.FindWithTag("Player").GetComponent<PlayerControl>();
    }

    void OnEnable()
    {
        // MakeRail turns these off when it fires, so a reused maker is armed again here.
        for(int i=0; i<railCollider.Length; i++)
        {
            railCollider[i].enabled = true;
        }
        if (GameManager.gameMode == 0 || GameManager.gameMode == 2)
        {
            MakeEnumy();
        }
    }

    void MakeEnumy()
    {
        RandomIntSet();
        // Takes the first inactive instance of the chosen pattern and stops there. If every
        // instance is active, no coin box appears.
        for (int k = 0; k < GameManager.coinBoxPool[randomPatternInt].Count; k++)
        {
            if (!GameManager.coinBoxPool[randomPatternInt][k].activeSelf)
            {
                GameManager.coinBoxPool[randomPatternInt][k].transform.position = enumyPos2.position;
                GameManager.coinBoxPool[randomPatternInt][k].SetActive(true);
                break;
            }
        }
    }

    void OnTriggerEnter(Collider player)
    {
        if (player.tag == "Player")
        {
            StartCoroutine("MakeRail");
        }
    }

    IEnumerator MakeRail()
    {
        if (_gameManager.goal == 0)
        {
            // The colliders are switched off before any wait and stay off until the next OnEnable.
            for (int k = 0; k < railCollider.Length; k++)
            {
                railCollider[k].enabled = false;
            }
            yield return makeDelay;
            // Checked after the first wait, so a returning transform makes the total delay 0.5s
            // instead of 0.1s.
            if (_gameManager.transFormReturning == true)
            {
                yield return new WaitForSeconds(0.4f);
                Debug.Log("delayMake");
            }
            _playerControl.continuePos = revivePos.position;
            if (RailType == 0)
            {
                if (GameManager.gameMode == 0)
                {
                    randomRail = UnityEngine.Random.Range(0, 4);
                }
                else if (GameManager.gameMode == 2)
                {
                    // Random segments continue until the player is within 200 units of
                    // stageEndPos. For example, with stageEndPos 5000 and z at 4800, the test
                    // fails, so goal becomes 1 and segment 5 is chosen.
                    if (_playerControl.transform.position.z < _playerControl.stageEndPos - 200)
                    {
                        randomRail = UnityEngine.Random.Range(0, 4);
                    }
                    else
                    {
                        _gameManager.goal = 1;
                        randomRail = 5;
                    }
                }
            }
            else if (RailType == 1)
            {
                randomRail = 4;
            }
            // Segment 5 uses the same railBoxPool as the default branch. It differs only in having
            // set goal to 1.
            if (randomRail == 5)
            {
                for (int k = 0; k < GameManager.railBoxPool.Count; k++)
                {
                    if (!GameManager.railBoxPool[k].activeSelf)
                    {

                        GameManager.railBoxPool[k].transform.position = makePos.position;
                        GameManager.railBoxPool[k].SetActive(true);
                        break;

                    }

                }
            }
            else if (randomRail == 4)
            {
                for (int k = 0; k < GameManager.bulletRailBoxPool.Count; k++)
                {
                    if (!GameManager.bulletRailBoxPool[k].activeSelf)
                    {

                        GameManager.bulletRailBoxPool[k].transform.position = makePos.position;
                        GameManager.bulletRailBoxPool[k].SetActive(true);
                        break;

                    }

                }
            }
            else if (randomRail == 0 && _gameManager.tscore > 1000)
            {
                for (int k = 0; k < GameManager.blackHoleRailBoxPool.Count; k++)
                {
                    if (!GameManager.blackHoleRailBoxPool[k].activeSelf)
                    {

                        GameManager.blackHoleRailBoxPool[k].transform.position = makePos.position;
                        GameManager.blackHoleRailBoxPool[k].SetActive(true);
                        break;

                    }

                }
            }
            else
            {
                for (int k = 0; k < GameManager.railBoxPool.Count; k++)
                {
                    if (!GameManager.railBoxPool[k].activeSelf)
                    {

                        GameManager.railBoxPool[k].transform.position = makePos.position;
                        GameManager.railBoxPool[k].SetActive(true);
                        break;

                    }

                }
            }
        }
        // Runs whether or not a segment was made, so makers reached after the goal started still
        // advance the goal count.
        MakePin();
    }
    /// <summary>
    /// goal is checked before it is incremented. Starting from 1, a call at goal 1 places a pin and
    /// sets goal to 2, and a call at 2 places a pin and sets goal to 3. The next call moves the
    /// goal object here instead. While goal is 0, each call places only a pin.
    /// </summary>
    void MakePin()
    {
        if (_gameManager.goal < 3)
        {
            if (_gameManager.goal > 0)
            {
                _gameManager.goal += 1;
            }
            for (int k = 0; k < GameManager.pinBoxPool.Count; k++)
            {
                if (!GameManager.pinBoxPool[k].activeSelf)
                {
                    GameManager.pinBoxPool[k].transform.position = this.transform.position;
                    GameManager.pinBoxPool[k].SetActive(true);
                    break;
                }
            }
        }
        else
        {
            // goalObject is a single object, so it is moved and activated rather than taken from a
            // pool.
            _gameManager.goalObject.transform.position = this.transform.position;
            _gameManager.goalObject.SetActive(true);
        }
    }
    /// <summary>
    /// Random.Range with ints excludes the upper bound. For example, tscore 1500 gives 3–5 and the
    /// top band gives 15–17, so coinBoxPool needs at least 18 lists.
    /// </summary>
    void RandomIntSet()
    {
        if (GameManager.gameMode != 2)
        {
            if (_gameManager.tscore < 100)
            {
                randomPatternInt = 0;
            }
            else if (_gameManager.tscore < 1000)
            {
                randomPatternInt = UnityEngine.Random.Range(1, 3);
            }
            else if (_gameManager.tscore < 2000)
            {
                randomPatternInt = UnityEngine.Random.Range(3, 6);
            }
            else if (_gameManager.tscore < 5000)
            {
                randomPatternInt = UnityEngine.Random.Range(3, 9);
            }
            else if (_gameManager.tscore < 8000)
            {
                randomPatternInt = UnityEngine.Random.Range(5, 12);
            }
            else if (_gameManager.tscore < 15000)
            {
                randomPatternInt = UnityEngine.Random.Range(7, 15);
            }
            else if (_gameManager.tscore < 25000)
            {
                randomPatternInt = UnityEngine.Random.Range(9, 15);
            }
            else if (_gameManager.tscore < 27000)
            {
                randomPatternInt = UnityEngine.Random.Range(10, 16);
            }
            else if (_gameManager.tscore < 29000)
            {
                randomPatternInt = UnityEngine.Random.Range(11, 17);
            }
            else if (_gameManager.tscore < 31000)
            {
                randomPatternInt = UnityEngine.Random.Range(13, 18);
            }
            else
            {
                randomPatternInt = UnityEngine.Random.Range(15, 18);
            }
        }
        else
        {
            // Mode 2 counts each railColorInt step as 3500 score. With tscore 600 and railColorInt
            // 1, the value is 4100, which selects patterns 3–8 instead of 1–2.
            if (_gameManager.tscore + GameManager.railColorInt * 3500 < 100)
            {
                randomPatternInt = 0;
            }
            else if (_gameManager.tscore + GameManager.railColorInt * 3500 < 1000)
            {
                randomPatternInt = UnityEngine.Random.Range(1, 3);
            }
            else if (_gameManager.tscore + GameManager.railColorInt * 3500 < 2000)
            {
                randomPatternInt = UnityEngine.Random.Range(3, 6);
            }
            else if (_gameManager.tscore + GameManager.railColorInt * 3500 < 5000)
            {
                randomPatternInt = UnityEngine.Random.Range(3, 9);
            }
            else if (_gameManager.tscore + GameManager.railColorInt * 3500 < 8000)
            {
                randomPatternInt = UnityEngine.Random.Range(5, 12);
            }
            else if (_gameManager.tscore + GameManager.railColorInt * 3500 < 15000)
            {
                randomPatternInt = UnityEngine.Random.Range(7, 15);
            }
            else if (_gameManager.tscore + GameManager.railColorInt * 3500 < 25000)
            {
                randomPatternInt = UnityEngine.Random.Range(9, 15);
            }
            else if (_gameManager.tscore + GameManager.railColorInt * 3500 < 27000)
            {
                randomPatternInt = UnityEngine.Random.Range(10, 16);
            }
            else if (_gameManager.tscore + GameManager.railColorInt * 3500 < 29000)
            {
                randomPatternInt = UnityEngine.Random.Range(11, 17);
            }
            else if (_gameManager.tscore + GameManager.railColorInt * 3500 < 31000)
            {
                randomPatternInt = UnityEngine.Random.Range(13, 18);
            }
            else
            {
                randomPatternInt = UnityEngine.Random.Range(15, 18);
            }
        }
    }
}
