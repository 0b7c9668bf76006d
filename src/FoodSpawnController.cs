/*
 * Spawns new food prefabs as enemies die, through one shared instance that FoodController
 * instances add themselves to. Each kill lowers a counter, and a spawn at the dead unit's position
 * happens once the counter reaches zero or while fewer foods than minFoodsInPlay are in play.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FoodSpawnController : MonoBehaviour
{
    public static FoodSpawnController instance;

    public List<FoodController> foodsInPlay { get; private set; }

    [SerializeField]
    private GameObject spawnPrefab;
    [SerializeField]
    private int minEnemiesToKill;
    [SerializeField]
    private int maxEnemiesToKill;

    [SerializeField]
    private int minFoodsInPlay = 3;

    [SerializeField]
    private int firstSpawnEnemiesToKill = 5;

    [SerializeField]
    private int killMult = 2;
    [SerializeField]
    private int selfKillMult = 1;

    [SerializeField]
    private float spawnZ;

    [SerializeField]
    private Vector3 debugSpawnPos;

    private int enemiesRemaining;

    void Awake()
    {
        instance = this;
        foodsInPlay = new List<FoodController>();
        this.enemiesRemaining = this.firstSpawnEnemiesToKill;
    }

    public void RegisterKill(Unit unit, bool wasKilledBySelf)
    {
        // Drops entries whose objects were destroyed, so the count below only sees live foods.
        this.foodsInPlay = this.foodsInPlay.Where(a=>a!=null).ToList();
        // With firstSpawnEnemiesToKill 5 and killMult 2, the third kill not made by the unit
        // itself takes the counter to -1 and spawns food.
        this.enemiesRemaining -= wasKilledBySelf ? selfKillMult : killMult;
        if (this.enemiesRemaining <= 0 || this.foodsInPlay.Count < this.minFoodsInPlay)
        {
            Vector3 position = unit.transform.position;
            position.z = this.spawnZ;
            SpawnFood(position);
            ResetEnemiesRemaining();
        }
    }

    private void Update()
    {
        if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.F)){
            SpawnFood(this.debugSpawnPos);
        }
    }

    private void SpawnFood(Vector3 position)
    {
        Instantiate(spawnPrefab, position, Quaternion.identity);
    }

    private void ResetEnemiesRemaining()
    {
        // The integer Random.Range excludes maxEnemiesToKill, so 3 and 6 give 3, 4 or 5.
        this.enemiesRemaining = Random.Range(this.minEnemiesToKill, this.maxEnemiesToKill);
    }
}
