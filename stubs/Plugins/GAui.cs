// Replacement for the GUI Animator plug-in's GAui component (not its code): the in and out
// animations are not played; each call leaves the element in its animation's end state.
using UnityEngine;

public class GAui : MonoBehaviour
{
    /// <summary>The element ends on screen.</summary>
    public void MoveIn()
    {
        gameObject.SetActive(true);
    }

    /// <summary>The element ends off screen.</summary>
    public void MoveOut()
    {
        gameObject.SetActive(false);
    }
}
