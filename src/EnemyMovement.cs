/*
 * Steers an enemy toward its target and picks one of four facing directions for the animator.
 * Update computes a unit direction and mirrors the sprite for leftward motion while movement is
 * allowed, and FixedUpdate turns that direction into rigidbody velocity. FreezeMovement zeroes and
 * blocks steering, and Reset returns the enemy to its starting position and facing.
 */
using UnityEngine;

public class EnemyMovement : MonoBehaviour
{
    public float baseSpeed = 1f;
    public float speedMultiplier = 1f;
    public Transform target;
    private FacingDirection _dir;
    private Transform _transform;
    private Rigidbody2D _rigidbody;
    private Animator _animator;
    private SpriteRenderer _sprite;
    private Vector2 _spawnPos;
    private Vector2 _moveVec;
    private float _rotation;

    public enum FacingDirection
    {
        Down,
        Up,
        Right,
        Left
    }

    private bool _canMove = true;

    private void Start()
    {
        _transform = GetComponent<Transform>();
        _rigidbody = GetComponent<Rigidbody2D>();
        _animator = GetComponent<Animator>();
        _sprite = GetComponent<SpriteRenderer>();
        // The spawn position is recorded once here, and Reset returns the enemy to it.
        _spawnPos = _transform.position;
        _moveVec = Vector2.zero;
    }

    private void Update()
    {
        if (target && _canMove)
        {
            _moveVec = (target.position - _transform.position).normalized;

            // flip if neccesary
            if (_moveVec.x < 0)
            {
                // A negative x scale marks leftward motion. Purely vertical motion keeps whichever
                // flip was already set.
                FaceLeft(true);
            }
            else if (_moveVec.x > 0)
            {
                FaceLeft(false);
            }

            // will flip to be north-south or east-west
            float[] angles = {-_moveVec.y, _moveVec.y, _moveVec.x, -_moveVec.x};
            // The largest positive entry wins, in the order Down, Up, Right, Left, and ties go to
            // the earlier entry. For a direction of (0.6, -0.8), Down's 0.8 beats Right's 0.6, so
            // Facing becomes 0.
            int i = -1;
            float maxAngle = 0f;

            for (int j = 0; j < 4; j++)
            {
                if (angles[j] > maxAngle)
                {
                    maxAngle = angles[j];
                    i = j;
                }
            }

            // i stays -1 only when no entry is positive, which happens when the direction is zero.
            // That turns Running off and leaves Facing unchanged.
            _animator.SetBool("Running", i > -1);

            if (i > -1)
            {
                _dir = (FacingDirection)i;
                _animator.SetInteger("Facing", i);
            }
        }
    }

    public void FixedUpdate()
    {
        // The fixed step scales the speed down. With both speeds at 1 and a 0.02 step, the enemy
        // moves at 0.02 units per second.
        _rigidbody.velocity = _moveVec * baseSpeed * speedMultiplier * Time.fixedDeltaTime;
    }

    public void FaceLeft(bool flip)
    {
        _transform.localScale = new Vector3(
            Mathf.Abs(_transform.localScale.x) * (flip ? -1 : 1), 
            _transform.localScale.y, 
            _transform.localScale.z);
    }

    public void FreezeMovement(bool freeze)
    {
        _canMove = !freeze;

        if (freeze)
        {
            _moveVec = Vector2.zero;
        }
    }

    public void Reset()
    {
        target = null;
        // Reset faces Down and restores a positive x scale, so the enemy no longer appears
        // mirrored to the left.
        _animator.SetInteger("Facing", (int)FacingDirection.Down);
        _animator.SetBool("Running", false);
        _moveVec = Vector2.zero;
        _transform.position = _spawnPos;
        _transform.localScale = new Vector3(
            Mathf.Abs(_transform.localScale.x),
            _transform.localScale.y, 
            _transform.localScale.z);
    }
}
