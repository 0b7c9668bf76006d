/*
 * Spawns enemies during combat from a pool built by expanding each group into Count copies of its
 * prefab. Every spawnTime seconds it picks one at random while fewer than maxEnemiesAtOnce are
 * alive. Dead or destroyed enemies are pruned each frame, and the GameObject deactivates once the
 * pool and the live list are both empty. Outside combat it blinks a warning sprite. If
 * AddEnemyGroups runs before Start, Start does not add the serialized groups to the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class EnemySpawner : MonoBehaviour
{
    [SerializeField]
    public EnemyGroup[] enemyGroups;
    [SerializeField]
    private int maxEnemiesAtOnce = 3;
    [SerializeField]
    private float spawnTime;
    [SerializeField]
    private float spawnRandomRadius;
    [SerializeField]
    private float warningBlinkTimer;
    [SerializeField]
    private SpriteRenderer warningRenderer;
    [SerializeField]
    private Transform spawnPoint;

    private List<EnemyController> EnemiesToSpawn;

    private List<Unit> enemiesInPlay;
    private float spawnTimer;

    void Start()
    {
        enemiesInPlay = new List<Unit>();
        // A random starting phase staggers the first spawn, e.g. spawnTime 4 gives a first spawn
        // within 0 to 4 seconds of combat time.
        spawnTimer = Random.Range(0f, spawnTime);
        if (EnemiesToSpawn == null)
            AddEnemyGroups(enemyGroups);
    }

    public void AddEnemyGroups(EnemyGroup[] enemyGroups)
    {
        // The stored groups grow, and the groups passed in join the enemies still waiting to spawn.
        this.enemyGroups = this.enemyGroups.Concat(enemyGroups).ToArray();
        // Each group contributes Count references, e.g. groups (A,2) and (B,1) add A, A, B; a zero
        // count adds none.
        EnemiesToSpawn = (EnemiesToSpawn ?? new List<EnemyController>())
            .Concat(enemyGroups.SelectMany(a => Enumerable.Repeat(a.EnemyPrefab, a.Count))).ToList();
    }

    void Update()
    {
        // Drops dead units and destroyed ones, which Unity compares equal to null, so they stop
        // counting toward the cap.
        enemiesInPlay = enemiesInPlay.Where(a => a != null && !a.IsDead).ToList();

        // The wave ends only when nothing is alive or queued; deactivating the GameObject stops
        // further Updates.
        if (!enemiesInPlay.Any() && !EnemiesToSpawn.Any())
        {
            gameObject.SetActive(false);
            return;
        }

        if (CombatController.instance.IsInCombat)
        {
            spawnTimer -= Time.deltaTime;

            if (spawnTimer < 0)
            {
                if (enemiesInPlay.Count < maxEnemiesAtOnce && EnemiesToSpawn.Any())
                {
                    SpawnEnemy();
                    // Adding keeps the interval even, e.g. -0.2 with a spawnTime of 3 becomes 2.8.
                    spawnTimer += spawnTime;
                }
                else
                {
                    // Holding the timer at zero lets the next spawn happen as soon as a slot
                    // frees, without a burst of catch-up spawns.
                    spawnTimer = 0;
                }
            }
        }

        // Blinks only outside combat: off for warningBlinkTimer, then on for as long.
        warningRenderer.enabled = !CombatController.instance.IsInCombat &&
            (Time.time % (warningBlinkTimer * 2)) > warningBlinkTimer;
    }

    private void SpawnEnemy()
    {
        // The integer Range excludes its upper bound, so every queued index can be chosen.
        int index = Random.Range(0, EnemiesToSpawn.Count());
        var enemy = EnemiesToSpawn[index];
        EnemiesToSpawn.RemoveAt(index);
        var enemyInstance = Instantiate(enemy, transform.position, Quaternion.identity);
        Vector3 pos = spawnPoint.transform.position;
        // Offsets spawnPoint by a random angle and a distance of up to spawnRandomRadius; z is
        // zeroed to keep the enemy on the 2D plane.
        pos += (Vector3)MathHelper.getVector2FromAngle(Random.Range(0f, 360f), Random.Range(0f, spawnRandomRadius));
        pos.z = 0;
        enemyInstance.transform.localPosition = pos;
        enemiesInPlay.Add(enemyInstance.GetComponent<Unit>());
    }

    /// <summary>
    /// A serializable prefab and count; AddCount changes the count but not enemies that
    /// AddEnemyGroups has already queued.
    /// </summary>
    [System.Serializable]
    public class EnemyGroup
    {
        [SerializeField]
        private EnemyController enemyPrefab;
        [SerializeField]
        private int count;

        public EnemyController EnemyPrefab => enemyPrefab;
        public int Count => count;

        public int AddCount(int amount) => count += amount;


        public EnemyGroup(EnemyController enemyPrefab, int count)
        {
            this.enemyPrefab = enemyPrefab;
            this.count = count;
        }
    }
}
