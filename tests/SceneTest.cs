using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds the example's scene for each test and checks no game code threw by the end.</summary>
public abstract class SceneTest : System.IDisposable
{
    protected readonly GameScene Scene = GameScene.Build();
    protected FoodController CarrotFood => Scene.StartFoods[0];
    protected FoodController MeatFood => Scene.StartFoods[1];
    protected FoodController MushroomFood => Scene.StartFoods[2];

    public void Dispose() => Assert.Empty(EngineHost.Errors);

    protected void Play(params string[] commands)
    {
        foreach (var c in commands)
            Scene.Run(c);
    }

    protected FoodController Held => Scene.Mouse.CurrentGrabbable?.foodController;
    protected static FoodStation At(Component c) => c.GetComponent<MouseGrabbable>().CurrentStation;
    protected static IEnumerable<T> Live<T>() where T : Component => GameScene.Live<T>();
    protected static List<string> Popups => Live<DestroyAfterTime>().Select(d => d.GetComponent<TextMeshPro>()?.text).Where(t => t != null).ToList();
    protected static int Health(Unit u) => Get<int>(u, "health");
    protected static int Power(Unit u, StatusEffectData d) => u.StatusEffectManager.GetEffectLevel(d);
    protected static int Effect(FoodController f, StatusEffectData d) => f.food.StatusEffects.FirstOrDefault(e => e.Data == d)?.Power ?? 0;

    protected static T Get<T>(object target, string field) => GameScene.Get<T>(target, field);

    /// <summary>Takes the food in inventory slot x into the pan, sets its cooking progress and takes it out again (held).</summary>
    protected FoodController Cook(string x, float progress)
    {
        Play($"move {x} -3.8", "click", "move -6.5 -1.2", "click");
        EngineHost.SetField(Scene.Pan, "progress", progress);
        Play("click");
        return Held;
    }

    /// <summary>An enemy of the scene's prefab standing still at (x, y).</summary>
    protected Unit Enemy(float x, float y)
    {
        var u = Object.Instantiate(Scene.EnemyPrefab, new Vector3(x, y, 0), Quaternion.identity).GetComponent<Unit>();
        EngineHost.SetField(u.GetComponent<EnemyController>(), "speed", 0f);
        return u;
    }

    /// <summary>A bullet of the scene's prefab fired by `from` with `food` (null: its default damage), placed on `at`.</summary>
    protected Bullet Shoot(Component at, Unit from, Food food)
    {
        var b = Object.Instantiate(Scene.BulletPrefab.GetComponent<Bullet>(), at.transform.position, Quaternion.identity);
        b.Initiate(from, food);
        return b;
    }

    /// <summary>The turret's bullet on the enemy, carrying a raw carrot (10 damage) with the effects.</summary>
    protected void Hit(Unit enemy, params StatusEffect[] effects)
    {
        var food = new Food(Scene.Carrot);
        foreach (var e in effects)
            food.AddStatusEffect(e);
        Shoot(enemy, Scene.Turret.GetComponent<Unit>(), food);
    }
}
