using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Boss that picks a random attack when triggered and hides itself when its health runs out.
/// </summary>
public class Boss : MonoBehaviour
{
    // INSPECTOR INPUT
    public ParticleSystem stompEffect;

    public float health = 100f;
    public float maxHealth = 100f;
    public float deathTime;
    /// <summary>
    /// Durations in seconds, given as a frame count at 30 fps, so 35/30 is about 1.17 seconds.
    /// </summary>
    public float sweepTime = (float) 35 / 30; // hacky, but it works
    public float stompTime = (float) 35 / 30; // hacky, but it works
    public float stompAnimTime = (float)35/ 30; // hacky, but it works
    public float tossTime = (float)25/ 30; // hacky, but it works
    public float tossAnimTime = (float)25 / 30; // hacky, but it works
    public float bombSpeed = 5f;
    public BossMovement movement;
    public GameObject bombPrefab;
    public GameObject deathPrefab;
    public GameObject lootPrefab;
    public Transform bombPosition;
    public AudioClip sawSound;
    public AudioClip throwSound;
    public AudioClip stompSound;
    public Transform healthBar;

    private Vector3 _initialHealthScale;
    private float _attackTimer;

    private Transform _transform;
    private Animator _animator;
    private AudioSource _audioSource;

    private void Awake()
    {
        _transform = GetComponent<Transform>();
        _animator = GetComponent<Animator>();
        _audioSource = GetComponent<AudioSource>();
        if (healthBar)
        {
            _initialHealthScale = healthBar.localScale;
        }
    }

    private void Update()
    {
    }

    public void DamageBoss(int amount)
    {
        // A boss at zero is already dying, so later hits are ignored and KillBoss runs once.
        if (health <= 0f)
        {
            return;
        }

        // Clamped at zero, so the health bar scale never goes negative.
        health = Mathf.Max(health - amount, 0f);

        UpdateHealthBar();

        if (health <= 0f)
        {
            // An attack under way ends with the boss, so it neither lands nor unfreezes movement.
            StopAllCoroutines();
            StartCoroutine(KillBoss());
        }
    }

    public IEnumerator KillBoss()
    {
        movement.FreezeMovement(true);

        Instantiate(deathPrefab, _transform.position, deathPrefab.transform.rotation);

        if (lootPrefab)
        {
            Instantiate(lootPrefab, _transform.position, lootPrefab.transform.rotation);
        }

        // Movement stays frozen during the death animation, then the object is deactivated; Reset
        // re-enables it, and a Reset within the death time keeps it.
        yield return new WaitForSeconds(deathTime);

        movement.FreezeMovement(false);

        if (health <= 0f)
        {
            gameObject.SetActive(false);
        }
    }

    public void BossAttack()
    {
        // _attackTimer is an absolute deadline, and each attack pushes it forward by that attack's
        // animation time. A dying boss starts no attack.
        if (Time.time > _attackTimer && health > 0f)
        {
            // The int overload excludes its maximum, so this gives 0, 1 or 2.
            int attackType = Random.Range(0, 3);

            switch (attackType)
            {
                case 0:
                    StartCoroutine(AttackSweep());
                    break;
                case 1:
                    StartCoroutine(AttackStomp());
                    break;
                case 2:
                    StartCoroutine(AttackToss());
                    break;
            }
        }
    }

    public IEnumerator AttackSweep()
    {
        movement.FreezeMovement(true);

        _attackTimer = Time.time + sweepTime;

        _animator.SetTrigger("AttackSweep");

        _audioSource.PlayOneShot(sawSound);

        yield return new WaitForSeconds(sweepTime);

        movement.FreezeMovement(false);
    }

    public IEnumerator AttackStomp()
    {
        movement.FreezeMovement(true);

        _attackTimer = Time.time + stompAnimTime;

        _animator.SetTrigger("AttackStomp");

        // The sound and particle effect wait for the animation to reach its impact frame.
        yield return new WaitForSeconds(stompTime);

        _audioSource.PlayOneShot(stompSound);

        stompEffect.Play();

        movement.FreezeMovement(false);
    }

    public IEnumerator AttackToss()
    {
        movement.FreezeMovement(true);

        _attackTimer = Time.time + tossAnimTime;

        _animator.SetTrigger("AttackToss");

        yield return new WaitForSeconds(tossTime);

        _audioSource.PlayOneShot(throwSound);

        // The three bombs are thrown at -25, 0 and +25 degrees from the rotation of bombPosition.
        var bombAngle = bombPosition.rotation.eulerAngles.z - 25;

        for (var i = 0; i < 3; i++)
        {
            var bomb = Instantiate(bombPrefab, bombPosition.position, bombPosition.rotation)
                .GetComponent<Bomb>();

            var bombVelocity = bombSpeed * (Quaternion.AngleAxis(bombAngle, Vector3.forward) * Vector3.up);

            // Mirrors x while the boss faces right, because the sprite is flipped there through a
            // negative scale.
            bombVelocity.Scale(new Vector2(movement.IsFacingRight() ? -1f : 1f, 1f));

            bomb.Fire(bombVelocity);

            bombAngle += 25;
        }

        movement.FreezeMovement(false);
    }

    public void Reset()
    {
        movement.Reset();
        health = maxHealth;
        UpdateHealthBar();
        gameObject.SetActive(true);
    }

    public void UpdateHealthBar()
    {
        if (healthBar)
        {
            // Width is proportional to health over maxHealth, so 50 of 100 gives half the starting
            // width.
            healthBar.localScale = new Vector3(
                _initialHealthScale.x * health / maxHealth,
                _initialHealthScale.y,
                _initialHealthScale.z);
        }
    }
}
