/*
 * On enable, stands the pin upright and sets its rigidbody constraints by game mode: fully free in
 * modes 0 and 2, only Z rotation frozen in mode 1, and fully frozen for any other mode.
 */
using UnityEngine;

public class PinSet : MonoBehaviour {
    public Rigidbody _rigidbody;
    void OnEnable(){
        transform.localRotation = Quaternion.identity;
        _rigidbody.constraints = RigidbodyConstraints.FreezeAll;
        if(GameManager.gameMode == 0 || GameManager.gameMode == 2){
            _rigidbody.constraints = RigidbodyConstraints.None;
        }
        else if(GameManager.gameMode == 1){
            _rigidbody.constraints = RigidbodyConstraints.FreezeRotationZ;
            
        }
    }

}
