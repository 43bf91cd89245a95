/*
 * Destroys its own GameObject time seconds, default 1, after Start runs.
 */
using UnityEngine;

public class Destroy : MonoBehaviour {

    public  float time = 1;

    void Start()
    {
        Destroy(this.gameObject, time);
    }

    void Update()
    {

    }


      
}
