/*
 * Deals damageAmount to an enemy or boss it collides with, chosen by tag, and optionally destroys
 * itself on such a hit. Collisions with anything else do nothing.
 */
using UnityEngine;

public class DamageEnemy : MonoBehaviour
{
    public bool destroyOnHit;
    public int damageAmount = 1;

    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Enemy")
        {
            // Each tag assumes the matching component sits on the same object that was hit.
            collision.gameObject.GetComponent<Enemy>().DamageEnemy(damageAmount);

            if (destroyOnHit)
            {
                DestroyThis();
            }
        }
        else if (collision.gameObject.tag == "Boss")
        {
            collision.gameObject.GetComponent<Boss>().DamageBoss(damageAmount);

            if (destroyOnHit)
            {
                DestroyThis();
            }
        }
    }

    void DestroyThis()
    {
        Destroy(gameObject);
    }
}
