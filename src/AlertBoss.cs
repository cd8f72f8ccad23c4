/*
 * When the player enters this trigger, the boss's movement takes the player's transform as its
 * chase target.
 */
using UnityEngine;

public class AlertBoss : MonoBehaviour
{
    public Boss boss;

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            boss.movement.target = collision.transform;
        }
    }
}
