/*
 * Asks the boss to attack whenever the player enters or stays inside this trigger. BossAttack
 * itself limits how often an attack can start.
 */
using UnityEngine;

public class AlertBossAttack : MonoBehaviour
{
    public Boss boss;

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            boss.BossAttack();
        }
    }

    public void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            boss.BossAttack();
        }
    }
}
