/*
 * Holds the base's health, set to maxHealth in Awake, and redraws its bar every frame as health
 * over maxHealth. When damage brings health to zero it clamps health, ends the game through
 * CombatController and disables the component.
 */
using UnityEngine;

public class Base : MonoBehaviour
{
    public static Base instance;
    [SerializeField]
    private float maxHealth = 100f;
    [SerializeField]
    private ProgressBar healthBar;
    private float health;

    private void Awake()
    {
        instance = this;
        health = maxHealth;
    }

    private void Update()
    {
        UpdateHealthBar();
    }

    private void UpdateHealthBar()
    {
        healthBar.Progress = health / maxHealth;
    }

    public void DealDamage(float damage)
    {
        // Once health has reached zero, further hits are ignored, so GameOver runs only once.
        if (health <= 0)
            return;
        health -= damage;
        if (health <= 0)
        {
            health = 0;
            UpdateHealthBar();

            CombatController.instance.GameOver();
            enabled = false;
        }
    }
}
