/*
 * Keeps one instance across scene loads: the first copy sets Instance, and any later copy destroys
 * its own GameObject.
 */
using UnityEngine;

public class PlayerPrefsManager : MonoBehaviour 
{
    public static PlayerPrefsManager Instance;

	private void Start () 
    {
        
        if(!Instance)
        {
            Instance = this;
        }
        else
        {
            GameObject.Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }
	
    // Update is called once per frame
	void Update () 
    {
	
	}
}
