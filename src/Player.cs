/*
 * Drives the player character's two forms, its attacks and its stats from input every frame.
 * Update reads the form and fire inputs and starts ShapeShift, HumanAttack or WolfAttack as
 * coroutines, then regenerates mana and health and sends their ratios to GameManager.Instance.ui.
 * The coroutines share _attackTimer, which blocks new attacks until that time passes, and they
 * freeze the sibling PlayerMovement while they run. DamagePlayer, KillPlayer and Respawn form the
 * death cycle, with _dead blocking damage until Respawn clears it.
 */
using System.Collections;
using UnityEngine;

public class Player : MonoBehaviour 
{
    public enum PlayerForm
    {
        Human,
        Wolf
    };

    public PlayerForm form { get { return _form; } }

    public PlayerMovement movement;
    public GameObject spellPrefab;
    public Transform spellPosition;

    public GameObject wolfAttackObj;

    public ParticleSystem transformParticles;
    public ParticleSystem wolfAttackParticles;

    public AudioClip wolfAttackSound;
    public AudioClip humanAttackSound;
    public AudioClip transformSound;

    private AudioSource _audioSource;
    private Animator _animator;

    public float wolfSpeedMultiplier = 2.0f;
    public float humanAttackTime = 0.333f;
    public float wolfAttackTime = 0.333f;
    public float transformTime = 0.583f;

    public float maxHealth = 100.0f;
    public float health = 100.0f;
    public float healthRegen = 0.0f;
    public float maxMana = 100.0f;
    public float mana = 100.0f;
    public float manaRegen = 1.0f;

    public float manaCost = 10.0f;

    /// <summary>
    /// Absolute Time.time before which Fire1 is ignored; each attack and ShapeShift pushes it
    /// forward by its own duration.
    /// </summary>
    private float _attackTimer = 0.0f;

    /// <summary>
    /// Set by KillPlayer and cleared by Respawn; while it is true DamagePlayer does nothing, so a
    /// kill fires only once.
    /// </summary>
    private bool _dead = false;

    private PlayerForm _form;

    private void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
        _animator = GetComponent<Animator>();
    }

    private void Update()
    {
        // Toggle between forms
        if (Input.GetButtonDown("HumanForm") || Input.GetAxis("HumanForm") < 0.0f)
        {
            // Only change if not already human form
            if(_form != PlayerForm.Human)
            {
                // The human check runs first, so pressing both form inputs in one frame picks
                // human; the speed is set before the coroutine starts, so the new multiplier
                // applies at once.
                movement.speedMultiplier = 1.0f;
                // Transform back to human
                StartCoroutine(ShapeShift(PlayerForm.Human));
            }
        }
        else if (Input.GetButtonDown("WolfForm") || Input.GetAxis("WolfForm") > 0.0f)
        {
            // Only change if not already wolf form
            if(_form != PlayerForm.Wolf)
            {
                movement.speedMultiplier = wolfSpeedMultiplier;
                // Transform into wolf
                StartCoroutine(ShapeShift(PlayerForm.Wolf));
            }
        }

        // Check to see if player is attacking, require attacks to have a time check for
        // spamming attacks
        if(Input.GetButtonDown("Fire1") && _attackTimer < Time.time)
        {
            // A failed mana check in HumanAttack leaves _attackTimer as it was, so the player can
            // try again next frame.
            switch(_form)
            {
                    // Spell attack
                case PlayerForm.Human:
                    StartCoroutine(HumanAttack());
                    break;
                    // Melee attack
                case PlayerForm.Wolf:
                    StartCoroutine(WolfAttack());
                    break;
            }
        }


        // Mana regen
        if (mana < maxMana)
        {
            // Clamped to maxMana, and the UI is updated only while below the cap; e.g. mana 99.5
            // with regen 1 over a one-second frame gives 100.5, clamped to 100.
            mana += manaRegen * Time.deltaTime;
            if (mana > maxMana)
                mana = maxMana;
            GameManager.Instance.ui.SetManaPercent(mana / maxMana);
        }

        // Health regen
        if (health < maxHealth)
        {
            // With the default healthRegen of 0, health is restored only by Respawn.
            health += healthRegen * Time.deltaTime;
            if (health > maxHealth)
                health = maxHealth;
            GameManager.Instance.ui.SetHealthPercent(health / maxHealth);
        }
    }

    /// <summary>
    /// Resets stats and forces human form at human speed.
    /// </summary>
    public void Respawn(Vector2 spawnPoint)
    {
        movement.SetPosition(spawnPoint);
        health = maxHealth;
        mana = maxMana;
        // Set form back to human
        _form = PlayerForm.Human;
        movement.speedMultiplier = 1.0f;
        // The animator is set to human and reset directly, without ShapeShift's particles, sound
        // or movement freeze.
        _animator.SetInteger("Form", (int)PlayerForm.Human);
        _animator.SetTrigger("Reset");

        GameManager.Instance.ui.SetManaPercent(1.0f);
        GameManager.Instance.ui.SetHealthPercent(1.0f);
        
        _dead = false;
    }

    public void KillPlayer()
    {
        _dead = true;
        GameManager.Instance.RespawnPlayer(true);
    }

    public void DamagePlayer(float damageAmount)
    {
        if(!_dead)
        {
            // Health may go below zero, and any value at or under zero kills; e.g. health 15 hit
            // for 20 leaves -5 and calls KillPlayer.
            health -= damageAmount;
            GameManager.Instance.ui.SetHealthPercent(health / maxHealth);
            if (health <= 0.0f)
            {
                KillPlayer();
            }
        }
    }

    public IEnumerator HumanAttack()
    {
        // Mana is spent before the delay, so the cost is paid even though the spell appears
        // humanAttackTime later.
        if(UseMana(manaCost))
        {
            _animator.SetTrigger("Attack");
            _attackTimer = Time.time + humanAttackTime;
            movement.FreezeMovement(true);
            // Movement stays frozen through the cast delay; the projectile spawns at spellPosition
            // only after it.
            yield return new WaitForSeconds(humanAttackTime);
            _audioSource.PlayOneShot(humanAttackSound);
            GameObject spell = GameObject.Instantiate(spellPrefab, spellPosition.position, spellPosition.rotation);
            Projectile p = spell.GetComponent<Projectile>();

            float rotation;
            // Angle in degrees for Projectile.SetRotation: up is 90, down is 270, and sideways is
            // 180 when the sprite's x scale is negative, otherwise 0.
            switch(movement.dir)
            {
                case PlayerMovement.FacingDirection.Up: rotation = 90.0f; break;
                case PlayerMovement.FacingDirection.Down: rotation = 270.0f; break;
                default: case PlayerMovement.FacingDirection.Right: case PlayerMovement.FacingDirection.Left: 
                    rotation = movement.IsFacingLeft() ? 180.0f : 0.0f;
                    break;
            }
            p.SetRotation(rotation);
            movement.FreezeMovement(false);
        }
            
    }

    public IEnumerator WolfAttack()
    {
        _animator.SetTrigger("Attack");
        movement.FreezeMovement(true);
        // The attack object is active only for wolfAttackTime and is switched off again below.
        wolfAttackObj.SetActive(true);
        if (movement.IsFacingLeft())
        {
            // The particles turn 180 degrees about z to point left, matching the flipped sprite.
            wolfAttackParticles.transform.localRotation = Quaternion.AngleAxis(180.0f, Vector3.forward);
        }
        else
        {
            wolfAttackParticles.transform.localRotation = Quaternion.AngleAxis(0.0f, Vector3.forward);
        }
        wolfAttackParticles.Play();
        _attackTimer = Time.time + wolfAttackTime;
        _audioSource.PlayOneShot(wolfAttackSound);
        yield return new WaitForSeconds(wolfAttackTime);
        wolfAttackObj.SetActive(false);
        movement.FreezeMovement(false);        
    }

    public bool UseMana(float m)
    {
        // Subtracts first and restores the amount if the result is negative, so mana never ends
        // below zero and the UI is untouched on failure; e.g. 5 mana with cost 10 goes to -5, back
        // to 5, and returns false.
        mana -= m;
        if (mana < 0.0f)
        {
            mana += m;
            return false;
        }
        GameManager.Instance.ui.SetManaPercent(mana / maxMana);
        return true;
    }


    public IEnumerator ShapeShift(PlayerForm form)
    {
        transformParticles.Play(true);
        // The form changes at once, so Update's same-form checks stop repeated starts; movement
        // and attacks stay blocked for transformTime.
        _form = form;
        _animator.SetInteger("Form", (int)form);
        movement.FreezeMovement(true);
        _audioSource.PlayOneShot(transformSound);
        _attackTimer = Time.time + transformTime;
        yield return new WaitForSeconds(transformTime);
        movement.FreezeMovement(false);
    }

}
