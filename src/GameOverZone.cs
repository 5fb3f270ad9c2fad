/*
 * Freezes the player's rigidbody through GameOver when an object tagged Player enters this
 * trigger.
 */
using UnityEngine;

public class GameOverZone : MonoBehaviour
{
    void OnTriggerEnter(Collider player)
    {
        if (player.tag.Equals("Player"))
        {
            player.GetComponent<PlayerControl>().GameOver();
        }
    }
}
