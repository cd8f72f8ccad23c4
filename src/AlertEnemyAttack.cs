/*
 * Starts the enemy's attack coroutine whenever the player enters or stays inside this trigger.
 */
using UnityEngine;

public class AlertEnemyAttack : MonoBehaviour
{
    public Enemy enemy;

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            // The coroutine runs on this component, not on the Enemy, so it is tied to this
            // object's lifetime.
            StartCoroutine(enemy.EnemyAttack());
        }
    }

    public void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            StartCoroutine(enemy.EnemyAttack());
        }
    }
}
