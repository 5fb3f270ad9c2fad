/*
 * While the player is not in fever, deactivates any object entering this trigger whose tag is one
 * of the six listed; objects with other tags are left alone.
 */
using UnityEngine;

public class Destroyer : MonoBehaviour {

    public PlayerControl _playerControl;

    void OnTriggerEnter(Collider coll)
    {
        if (_playerControl.fever == false)
        {
            if (coll.tag == "EnemyDestroyer" || coll.tag == "RailBox" || coll.tag == "CoinBox" || coll.tag == "PinBox" || coll.tag == "FeverRailBox" || coll.tag == "FireBall")
            {
                coll.gameObject.SetActive(false);
            }
        }

    }
    
}
