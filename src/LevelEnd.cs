using UnityEngine;

/// <summary>
/// Trigger at the end of a level that shows the level-complete screen.
/// </summary>
public class LevelEnd : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            GameManager.Instance.LevelCompleted();
        }
    }
}
