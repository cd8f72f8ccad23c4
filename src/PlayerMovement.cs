/*
 * Moves a 2D rigidbody from the Horizontal and Vertical axes and tracks which of four directions
 * it faces. Update samples input into _moveVec and picks the facing, flipping the sprite by x
 * scale for left; FixedUpdate turns _moveVec into velocity. Player reads dir and IsFacingLeft and
 * uses FreezeMovement and speedMultiplier to halt or speed it.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour 
{

    public enum FacingDirection
    {
        Down, Up, Right, Left
    }

    public FacingDirection dir { get { return _dir; } }

    private Transform _transform;

    private Rigidbody2D _rigidbody;
    private Animator _animator;

    public float baseSpeed = 1.0f;
    public float speedMultiplier = 1.0f;

    private Vector2 _moveVec;

    private FacingDirection _dir;

    private bool _canMove = true;


    // Use this for initialization
    void Start () 
    {
        _transform = GetComponent<Transform>();

        _rigidbody = GetComponent<Rigidbody2D>();
        _animator = GetComponent<Animator>();

        _moveVec = Vector2.zero;
    }
	
	// Update is called once per frame
	void Update () 
    {
        if(_canMove)
        {
            _moveVec = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));

            // The order matches FacingDirection (Down, Up, Right, Left), so the winning index
            // casts straight to the enum.
            float[] v = { -_moveVec.y, _moveVec.y, _moveVec.x, -_moveVec.x };

            int dir = -1;
            // Find the vector with the greatest change
            float biggestDif = 0.0f;
            for (int i = 0; i < 4; i++)
            {
                // Strict greater-than keeps the earlier index on ties and leaves dir at -1 for
                // zero input, so facing holds when idle; e.g. input (0.5, -0.8) gives {0.8, -0.8,
                // 0.5, -0.5} and dir 0, Down.
                if (v[i] > biggestDif)
                {
                    biggestDif = v[i];
                    dir = i;
                }
            }
            _animator.SetBool("Running", dir > -1);

            if(dir > -1)
            {
                _dir = (FacingDirection)dir;
                _animator.SetInteger("Facing", dir);

                if(dir == (int)FacingDirection.Left)
                {
                    FaceLeft(true);
                }
                else
                {
                    FaceLeft(false);
                }
            }
        }

	}

    public void FixedUpdate()
    {
        // While frozen, _moveVec stays zero, so the body stops.
        _rigidbody.velocity = _moveVec * baseSpeed * speedMultiplier * Time.fixedDeltaTime;
    }

    public void FaceLeft(bool flip)
    {
        // Abs keeps the flip idempotent: repeated calls with the same argument give the same sign.
        _transform.localScale = new Vector3(Mathf.Abs(_transform.localScale.x) * (flip ? -1 : 1), _transform.localScale.y, _transform.localScale.z);

    }

    public bool IsFacingLeft()
    {
        return _transform.localScale.x < 0.0f;
    }

    public void SetPosition(Vector2 pos)
    {
        _rigidbody.MovePosition(pos);
    }

    public void FreezeMovement(bool freeze)
    {
        _canMove = !freeze;
        if (freeze)
            _moveVec = Vector2.zero;
    }
}
