/*
 * On player contact, makes the player jump and resets its speed. If makePos is set, it then forces
 * a garbage collection and activates one free railBoxPool object at each makePos point.
 */
using UnityEngine;

public class SpringControl : MonoBehaviour {

    public Transform[] makePos;

	void OnTriggerEnter(Collider player)
    {
        if(player.tag == "Player")
        {
            player.GetComponent<PlayerControl>().Jump();
            player.GetComponent<PlayerControl>().SpeedReset();
            if (makePos != null)
            {
                System.GC.Collect();
                for (int i = 0; i < makePos.Length; i++)
                {
                    
                    // Each point takes the first inactive pooled rail. Once the pool runs out, the
                    // remaining points get none.
                    for (int k = 0; k < GameManager.railBoxPool.Count; k++)
                    {
                        if (!GameManager.railBoxPool[k].activeSelf)
                        {

                            GameManager.railBoxPool[k].transform.position = makePos[i].position;
                            GameManager.railBoxPool[k].SetActive(true);
                            break;

                        }

                    }
                }
            }
        }

    }
}
