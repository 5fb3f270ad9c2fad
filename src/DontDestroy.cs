/*
 * Keeps the first instance and its root object alive across scene loads; any later duplicate
 * destroys its own object in Awake.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour {

    public static DontDestroy instance = null;

	void Awake () {

        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject.transform.root);
	}
	
}
