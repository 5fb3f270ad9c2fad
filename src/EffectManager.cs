/*
 * Each enable restarts a timer that deactivates this object after _leftTime seconds of scaled
 * time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectManager : MonoBehaviour {

    public float _leftTime;

    void OnEnable ()
    {
        StopCoroutine("Disable");
        StopAllCoroutines();
        StartCoroutine("Disable");
	}

    IEnumerator Disable()
    {
        yield return new WaitForSeconds(_leftTime);
        gameObject.SetActive(false);
    }
}
