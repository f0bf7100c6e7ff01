/*
 * Turns on the assigned explosion object when explode is called.
 */
using UnityEngine;

public class ExplodeTrigger : MonoBehaviour 
{
    public GameObject explosion;
	
    public void explode()
    {
        NGUITools.SetActive(explosion, true);
    }
}
