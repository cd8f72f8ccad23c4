/*
 * Touching this collider moves the player's respawn point to this object's position.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.tag == "Player")
        {
            GameManager.Instance.SetSpawn(transform.position);
        }
    }
}
