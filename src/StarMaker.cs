/*
 * On each enable, picks one of star pools 0–2 and activates its first inactive star at a random
 * starPos point, with a random integer yaw of 0–179 degrees. Nothing is placed if that pool has no
 * inactive star.
 */
using UnityEngine;
using System;
public class StarMaker : MonoBehaviour
{
    public Transform[] starPos;
    private int randomStar;
    void OnEnable()
    {
        MakeStar();
    }
    void MakeStar()
    {
        randomStar = UnityEngine.Random.Range(0, 3);
        for (int k = 0; k < GameManager.starPool[randomStar].Count; k++)
        {
            if (!GameManager.starPool[randomStar][k].activeSelf)
            {
                GameManager.starPool[randomStar][k].transform.position = starPos[UnityEngine.Random.Range(0, starPos.Length)].position;
                GameManager.starPool[randomStar][k].transform.rotation = Quaternion.Euler(0, UnityEngine.Random.Range(0, 180), 0); 
                GameManager.starPool[randomStar][k].SetActive(true);
                break;
            }
        }
    }
}
