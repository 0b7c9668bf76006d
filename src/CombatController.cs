using System.Linq;
using UnityEngine;

/// <summary>
/// Space starts combat; it ends when every spawner has switched itself off, or when the base falls.
/// </summary>
public class CombatController : MonoBehaviour
{
    public static CombatController instance;

    [SerializeField]
    private EnemySpawner[] spawners;
    [SerializeField]
    private GameObject gameOverObject;

    public bool IsInCombat { get; private set; }

    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        if (!IsInCombat && !gameOverObject.activeSelf && Input.GetKeyDown(KeyCode.Space))
        {
            IsInCombat = true;
        }
        else if (IsInCombat && spawners.All(a => !a.gameObject.activeSelf))
        {
            IsInCombat = false;
        }
    }

    public void GameOver()
    {
        IsInCombat = false;
        gameOverObject.SetActive(true);
        Time.timeScale = 0;
    }
}
