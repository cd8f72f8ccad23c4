/*
 * Applies an explosion's damage and push to nearby players and enemies one frame after it spawns.
 * The radius is 10 times the particle multiplier, and each affected rigidbody is gathered once.
 * Damage and push fall off linearly with distance, and enemies take half the damage a player
 * would.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.Effects;

public class Explosion2DForce : MonoBehaviour
{
    public float explosionForce = 4f;
    public float damageAmount = 10f;

    IEnumerator Start()
    {
        // The work starts in the next frame, after every Start call of that frame has run, and
        // only then is the multiplier read.
        yield return null;

        // This requires a ParticleSystemMultiplier on the same object. A multiplier of 0.5 gives a
        // radius of 5.
        float multiplier = GetComponent<ParticleSystemMultiplier>().multiplier;

        float radius = 10f * multiplier;

        Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, radius);
        List<Rigidbody2D> rigidbodies = new List<Rigidbody2D>();

        foreach (Collider2D col in cols)
        {
            if (col.tag == "Player" || col.tag == "Enemy")
            {
                if (col.attachedRigidbody != null)
                {
                    // A body with several colliders is listed only once, so it is damaged and
                    // pushed only once.
                    if (!rigidbodies.Contains(col.attachedRigidbody))
                    {
                        rigidbodies.Add(col.attachedRigidbody);
                    }
                }
            }
        }

        foreach (Rigidbody2D rb in rigidbodies)
        {
            var dir = rb.transform.position - transform.position;

            // Falls linearly from 1 at the centre to 0 at the edge; with radius 10, a body 5 away
            // gets half. A body whose centre lies past the edge gets none.
            float wearoff = Mathf.Max(0f, 1 - (dir.magnitude / radius));

            if (rb.tag == "Player")
            {
                rb.GetComponent<Player>().DamagePlayer(damageAmount * wearoff);
            }
            else if (rb.tag == "Enemy")
            {
                // Enemies take half damage. With damageAmount 10 and wearoff 0.5, a player loses 5
                // and an enemy loses 2.5.
                rb.GetComponent<Enemy>().DamageEnemy(wearoff * damageAmount / 2);
            }

            // The uplift argument is the multiplier itself, so uplift strength does not depend on
            // how far away the body is.
            AddExplosionForce(rb, explosionForce*multiplier, transform.position, radius, 1f*multiplier);
        }

    }

    /// <summary>
    /// Push only, fading linearly from full strength at the centre to nothing at the radius.
    /// </summary>
    public static void AddExplosionForce(Rigidbody2D body, float explosionForce, Vector3 explosionPosition, float explosionRadius)
    {
        var dir = (body.transform.position - explosionPosition);
        float wearoff = Mathf.Max(0f, 1 - (dir.magnitude / explosionRadius));
        body.AddForce(dir.normalized * explosionForce * wearoff);
    }

    public static void AddExplosionForce(Rigidbody2D body, float explosionForce, Vector3 explosionPosition, float explosionRadius, float upliftModifier)
    {
        var dir = (body.transform.position - explosionPosition);
        float wearoff = Mathf.Max(0f, 1 - (dir.magnitude / explosionRadius));
        Vector3 baseForce = dir.normalized * explosionForce * wearoff;
        body.AddForce(baseForce);

        // Uplift uses a fixed factor instead of distance. A modifier of 1 with a radius of 10
        // gives 0.9 of the force straight up.
        float upliftWearoff = 1 - upliftModifier / explosionRadius;
        Vector3 upliftForce = Vector2.up * explosionForce * upliftWearoff;
        body.AddForce(upliftForce);
    }

}
