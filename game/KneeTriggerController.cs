/*
 * Reports a mouse click on this object's collider as a knee hit.
 */
using UnityEngine;


public class KneeTriggerController : MonoBehaviour
{    
    public KneeShotInteraction kneeShotInteraction;

    void OnMouseDown()
    {
        kneeShotInteraction.OnKneeHit();
    }
}
