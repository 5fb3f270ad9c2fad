/*
 * Clears what enters this trigger according to its tag. A PinBox is hidden and replaced at this
 * object's position by the first inactive box from the jump-coin pool, and then the spring is
 * shown. A CoinBox is hidden, and a CrushJone object keeps its GameObject but loses its collider.
 */
using UnityEngine;

public class PinDestroyer : MonoBehaviour {
    public Transform _transform;
    public GameObject jumpCoinBox;
    public GameObject spring;
    void OnTriggerEnter(Collider coll){
        if(coll.tag.Equals("PinBox")){
            coll.gameObject.SetActive(false);
            // The loop stops at the first free pooled box. If every pooled box is active, nothing
            // is placed, but the spring is still shown.
            for(int i=0; i<GameManager.jumpCoinBoxPool.Count; i++){
                if(!GameManager.jumpCoinBoxPool[i].activeSelf){
                    GameManager.jumpCoinBoxPool[i].transform.position = _transform.position;
                    GameManager.jumpCoinBoxPool[i].SetActive(true);
                    break;
                }
            }
            spring.SetActive(true);
        }
        else if(coll.tag.Equals("CoinBox")){
            coll.gameObject.SetActive(false);
        }    
        else if(coll.tag.Equals("CrushJone")){
            coll.enabled = false;
        }      
    }
}
