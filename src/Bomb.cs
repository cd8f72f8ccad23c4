/*
 * A thrown bomb. Fire gives it a launch velocity and two absolute deadlines. Once the air deadline
 * passes, Update halts it in mid-air. After the fuse deadline, Update spawns the explosion prefab
 * and destroys the bomb.
 */
using UnityEngine;

public class Bomb : MonoBehaviour
{
    public float airTime;
    public float fuseTime;
    public GameObject explosionPrefab;
    public AudioClip explosionSound;
    private Transform _transform;
    private Animator _animator;
    private Rigidbody2D _rigidbody;
    private bool _fired;
    /// <summary>
    /// Fire overwrites both timers with absolute times, and Update ignores them until _fired is
    /// set.
    /// </summary>
    private float _airTimer = 1f;
    private float _fuseTimer = 2f;

    private void Awake()
    {
        _transform = GetComponent<Transform>();
        _rigidbody = GetComponent<Rigidbody2D>();
    }

    private void Update()
    {
        if (_fired)
        {
            if (_airTimer < Time.time)
            {
                FreezeMovement();
            }
            
            if (_fuseTimer < Time.time)
            {
                Explode();
            }
        }
    }

    public void Fire(Vector2 initialVelocity)
    {
        _rigidbody.velocity = initialVelocity;
        // Each duration is jittered by up to 10 percent. With airTime 1 and Time.time 20, the
        // deadline falls between 20.9 and 21.1.
        _airTimer = (airTime * Random.Range(0.9f, 1.1f)) + Time.time;
        _fuseTimer = (fuseTime * Random.Range(0.9f, 1.1f)) + Time.time;
        _fired = true;
    }

    public void Explode()
    {
        Instantiate(explosionPrefab, _transform.position, _transform.rotation);

        Destroy(gameObject);
    }

    public void FreezeMovement()
    {
        _rigidbody.velocity = Vector2.zero;
        // Zero gravity keeps the bomb hovering where it stopped instead of falling.
        _rigidbody.gravityScale = 0f;
    }
}
