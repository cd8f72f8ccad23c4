/*
 * Destroys its GameObject once lifeTime seconds have passed since Start, which turns lifeTime into
 * an absolute time.
 */
using UnityEngine;

public class SelfDestruct : MonoBehaviour 
{
    public float lifeTime = 0.0f;

    private void Start()
    {
        lifeTime += Time.time;
    }

    void Update () 
    {
        if(Time.time > lifeTime)
        {
            GameObject.Destroy(gameObject);
        }
	}

}
