using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A basic enemy with health, a timed attack, death handling and reset to spawn.
/// </summary>
public class Enemy : MonoBehaviour
{
    public float health = 10f;
    public float maxHealth = 10f;
    public float deathTime;
    public float attackTime = (float) 10 / 30; // hacky, but it works
    public EnemyMovement movement;
    public GameObject deathPrefab;
    public Transform healthBar;

    private float _attackTimer;

    private Transform _transform;
    private Animator _animator;
    private Vector3 _initialHealthScale;


    private void Awake()
    {
        _transform = GetComponent<Transform>();
        _animator = GetComponent<Animator>();
    }

    public void Start()
    {
        if (healthBar)
        {
            _initialHealthScale = healthBar.localScale;
        }

        // Caps a starting health set in the inspector at maxHealth so the health bar never starts
        // wider than full.
        if (health > maxHealth)
        {
            health = maxHealth;
        }
    }

    private void Update()
    {
    }

    public void DamageEnemy(float amount)
    {
        // An enemy at zero is already dying, so later hits are ignored and KillEnemy runs once.
        if (health <= 0f)
        {
            return;
        }

        // Clamped at zero, so the health bar scale never goes negative.
        health = Mathf.Max(health - amount, 0f);

        UpdateHealthBar();

        if (health <= 0f)
        {
            StartCoroutine(KillEnemy());
        }
    }

    public IEnumerator KillEnemy()
    {
        movement.FreezeMovement(true);

        Instantiate(deathPrefab, _transform.position, _transform.rotation);

        yield return new WaitForSeconds(deathTime);

        movement.FreezeMovement(false);
        
        // A Reset within the death time has brought the enemy back, so it stays.
        if (health <= 0f)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// This attack has no cooldown check, so overlapping calls each freeze and later unfreeze
    /// movement.
    /// </summary>
    public IEnumerator EnemyAttack()
    {
        movement.FreezeMovement(true);

        _attackTimer = Time.time + attackTime;
        _animator.SetTrigger("Attack");

        yield return new WaitForSeconds(attackTime);

        movement.FreezeMovement(false);
    }

    /// <summary>
    /// Reset moves the enemy back and restores its health.
    /// </summary>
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
            healthBar.localScale = new Vector3(
                _initialHealthScale.x * health / maxHealth,
                _initialHealthScale.y,
                _initialHealthScale.z);
        }
    }
}
