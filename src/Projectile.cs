/*
 * Flies a 2D rigidbody at constant speed along the angle given to SetRotation, removes itself
 * after lifeTime seconds, and spawns explosionPrefab whenever it is destroyed.
 */
using UnityEngine;

public class Projectile : MonoBehaviour 
{
    public float speed = 10.0f;
    public float lifeTime = 5.0f;

    private Rigidbody2D _rigidbody;

    public GameObject explosionPrefab;

    private float _rotation;
    private Vector2 _direction;

    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody2D>();

        _direction = Vector3.right;
        lifeTime += Time.deltaTime;
    }

    private void Start()
    {
        // Turns lifeTime into an absolute expiry: with defaults, 5 plus one frame's deltaTime plus
        // the start time.
        lifeTime += Time.time;
    }

    public void Update()
    {
        if(Time.time > lifeTime)
        {
            DestroyThis();
        }
    }

    public void FixedUpdate()
    {
        _rigidbody.rotation = _rotation;
        _rigidbody.velocity = _direction * speed;
    }

    public void SetRotation(float r)
    {
        _rotation = r;
        // Rotates the right vector about z; 90 gives up and 180 gives left.
        _direction = Quaternion.AngleAxis(_rotation, Vector3.forward) * Vector3.right;
    }

    public void DestroyThis()
    {
        GameObject.Destroy(gameObject);
    }

    public void OnDestroy()
    {
        GameObject.Instantiate(explosionPrefab, transform.position, transform.rotation);
    }
}
