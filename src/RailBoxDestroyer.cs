/*
 * Hides any object tagged RailBoxDestroyer that enters this trigger.
 */
using UnityEngine;

public class RailBoxDestroyer : MonoBehaviour {
	void OnTriggerEnter(Collider coll){
        if(coll.tag.Equals("RailBoxDestroyer")){
			coll.gameObject.SetActive(false);
		}
	}
}
