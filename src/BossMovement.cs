/*
 * Steers the boss toward its target. While movement is allowed, Update recomputes a unit direction
 * and faces along it, and FixedUpdate turns that direction into rigidbody velocity. FreezeMovement
 * zeroes the direction and blocks steering during attacks and death. Reset clears the target and
 * puts the boss back at the position it had at Start.
 */
using UnityEngine;

public class BossMovement : MonoBehaviour
{
    public float baseSpeed = 1f;
    public float speedMultiplier = 1f;
    /// <summary>
    /// While this is null, Update leaves _moveVec as it was, so the boss keeps its last velocity
    /// until a freeze or Reset zeroes it.
    /// </summary>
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

    /// <summary>
    /// When this is false, Update does not recompute the direction, so a later thaw resumes
    /// steering only from the next frame.
    /// </summary>
    private bool _canMove = true;

    private void Start()
    {
        _transform = GetComponent<Transform>();
        _rigidbody = GetComponent<Rigidbody2D>();
        _animator = GetComponent<Animator>();
        _sprite = GetComponent<SpriteRenderer>();
        // The spawn position is recorded once here, and Reset returns the boss to it.
        _spawnPos = _transform.position;
        _moveVec = Vector2.zero;
    }

    private void Update()
    {
        if (target && _canMove)
        {
            _moveVec = (target.position - _transform.position).normalized;

            // flip if neccesary
            if (_moveVec.x > 0)
            {
                FaceRight(true);
            }
            else if (_moveVec.x < 0)
            {
                FaceRight(false);
            }

            if (_moveVec.magnitude > 0)
            {
                // Walking is only ever set true here, and only Reset sets it back to false.
                _animator.SetBool("Walking", true);
            }
        }
    }

    public void FixedUpdate()
    {
        // The fixed step scales the speed down. With baseSpeed 1, multiplier 1 and a 0.02 step,
        // the boss moves at 0.02 units per second.
        _rigidbody.velocity = _moveVec * baseSpeed * speedMultiplier * Time.fixedDeltaTime;
    }

    public void FaceRight(bool flip)
    {
        // Keeps the scale's magnitude and only sets its sign. A negative x scale is what
        // IsFacingRight reads as facing right.
        _transform.localScale = new Vector3(
            Mathf.Abs(_transform.localScale.x) * (flip ? -1 : 1),
            _transform.localScale.y,
            _transform.localScale.z);
    }

    public bool IsFacingRight()
    {
        return _transform.localScale.x < 0;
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
        _animator.SetBool("Walking", false);
        _moveVec = Vector2.zero;
        _transform.position = _spawnPos;
        _transform.localScale = new Vector3(
            Mathf.Abs(_transform.localScale.x),
            _transform.localScale.y, 
            _transform.localScale.z);
    }
}
