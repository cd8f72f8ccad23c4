/*
 * Deals damageAmount to a Player-tagged object it collides with and, if destroyOnHit is set,
 * removes itself. Other collisions leave it intact.
 */
using UnityEngine;

public class DamagePlayer : MonoBehaviour
{
    public bool destroyOnHit;
    public int damageAmount = 1;

    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            collision.gameObject.GetComponent<Player>().DamagePlayer(damageAmount);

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
