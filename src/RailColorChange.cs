/*
 * Gives a rail its base neon materials on enable and swaps them for a lit set when the ball lands
 * on it.
 */
using UnityEngine;

public class RailColorChange : MonoBehaviour {
    public Material[] greenNeonPattern;
    public Material[] neonPattern;
    public MeshRenderer[] _meshRenderer;
    public bool bullet;
    /// <summary>
    /// The rail color index captured on enable. Later changes to railColorInt do not affect this
    /// rail until it is enabled again.
    /// </summary>
    int colorNum;

    /// <summary>
    /// The six renderers share four materials: renderers 1 and 2 take the same one, and so do 4 and
    /// 5.
    /// </summary>
    void OnEnable(){
        colorNum = GameManager.railColorInt;
        _meshRenderer[0].material = neonPattern[0];
        _meshRenderer[1].material = neonPattern[1];
        _meshRenderer[2].material = neonPattern[1];
        _meshRenderer[3].material = neonPattern[2];
        _meshRenderer[4].material = neonPattern[3];
        _meshRenderer[5].material = neonPattern[3];
    }
    public void ChangeMaterial()
    {
        // Bullet rails always use the first group of four lit materials, whatever the color index.
        if(bullet){
            _meshRenderer[0].material = greenNeonPattern[0];
            _meshRenderer[1].material = greenNeonPattern[1];
            _meshRenderer[2].material = greenNeonPattern[1];
            _meshRenderer[3].material = greenNeonPattern[2];
            _meshRenderer[4].material = greenNeonPattern[3];
            _meshRenderer[5].material = greenNeonPattern[3];
        }
        else{
            // greenNeonPattern holds four materials per color, so colorNum 2 uses indices 8 to 11.
            _meshRenderer[0].material = greenNeonPattern[colorNum*4];
            _meshRenderer[1].material = greenNeonPattern[colorNum*4+1];
            _meshRenderer[2].material = greenNeonPattern[colorNum*4+1];
            _meshRenderer[3].material = greenNeonPattern[colorNum*4+2];
            _meshRenderer[4].material = greenNeonPattern[colorNum*4+3];
            _meshRenderer[5].material = greenNeonPattern[colorNum*4+3];
        }
    }
}
