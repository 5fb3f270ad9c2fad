/*
 * On each enable, reactivates every coin with its rotation reset and, when coinPos is non-empty,
 * moves coin i to coinPos[i], so coinPos then needs at least as many entries as coin.
 */
using UnityEngine;

public class CoinSet : MonoBehaviour {
    
    public GameObject[] coin;
    public Transform[] coinPos;

    void OnEnable () {
        for (int i = 0; i < coin.Length; i++)
        {
            if (coinPos.Length != 0)
            {
                coin[i].transform.position = coinPos[i].position;
            }
            
            coin[i].SetActive(true);
            coin[i].transform.localRotation = Quaternion.identity;
        }
    }
}
