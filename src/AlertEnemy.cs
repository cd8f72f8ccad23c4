/*
 * When the player enters this trigger, the enemy's movement takes the player's transform as its
 * chase target.
 */
using UnityEngine;

public class AlertEnemy : MonoBehaviour
{
    public Enemy enemy;

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            enemy.movement.target = collision.transform;
        }
    }
}
