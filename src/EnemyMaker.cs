/*
 * On each enable, spawns one pooled enemy at this object's position, taken from GameManager's
 * static or moving pools as the moving flag selects.
 */
using UnityEngine;

public class EnemyMaker : MonoBehaviour {

    public bool moving;
    int colorNum;
    void OnEnable () {

        // Even railColorInt values 0, 2 and 4 select pool 0, and odd values 1 and 3 select pool 1;
        // any other value keeps the previous colorNum, which starts at 0.
        if (GameManager.railColorInt == 0)
        {
            colorNum = 0;
        }
        else if (GameManager.railColorInt == 1)
        {
            colorNum = 1;
        }
        else if (GameManager.railColorInt == 2)
        {
            colorNum = 0;
        }
        else if (GameManager.railColorInt == 3)
        {
            colorNum = 1;
        }
        else if (GameManager.railColorInt == 4)
        {
            colorNum = 0;
        }

        if (!moving)
        {
            // Only the first inactive enemy found is moved here and activated; if none in the pool
            // is free, nothing spawns.
            for (int i = 0; i < GameManager.enemyPool[colorNum].Count; i++)
            {
                if (!GameManager.enemyPool[colorNum][i].activeSelf)
                {
                    GameManager.enemyPool[colorNum][i].transform.position = gameObject.transform.position;
                    GameManager.enemyPool[colorNum][i].SetActive(true);
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < GameManager.movingEnemyPool[colorNum].Count; i++)
            {
                if (!GameManager.movingEnemyPool[colorNum][i].activeSelf)
                {
                    GameManager.movingEnemyPool[colorNum][i].transform.position = gameObject.transform.position;
                    GameManager.movingEnemyPool[colorNum][i].SetActive(true);
                    break;
                }
            }
        }
	}
}
