/*
 * Each time this box is enabled it bumps the shared jump counter and shows its jump object only
 * while that count stays below 52.
 */
using UnityEngine;

public class JumpBox : MonoBehaviour {
    GameManager _gameManager;
    public GameObject jump;
    void Awake(){
        _gameManager = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
    }

    void OnEnable(){
        _gameManager.jumpCount++;
        if(_gameManager.jumpCount<52)
            jump.SetActive(true);
        else
            jump.SetActive(false);
    }
}
