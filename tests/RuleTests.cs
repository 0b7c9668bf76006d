/*
 * Checks single rules by building scenes with Play commands. Where that is quicker, the tests
 * write private fields with EngineHost.SetField (pan progress, base and enemy health) or call game
 * methods directly (DealDamage, AddStatusEffect, AddEnemyGroups). The damage numbers asserted
 * follow from base damages of carrot 10, meat 20 and mushroom 8. A cooked bonus of 15 is added to
 * the base and scaled down the further progress is from 1: by 4 per unit below 1 and 1.5 per unit
 * above, never below 0.3, rounded up.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on, related cases grouped.</summary>
public class RuleTests : SceneTest
{
    [Fact]
    public void CookingResults()
    {
        var carrot = Cook("-8", 0.74f);
        Assert.Equal(FoodData.State.Raw, carrot.food.GetState()); // below 0.75: uncooked
        // Raw food gets no bonus, only its base 10.
        Assert.Equal(10, carrot.food.Damage);
        Play("move -8 -3.8", "click");
        // At 0.9, which is 0.1 short of done, the bonus is 15 × 0.6 = 9, so 10 + 9 = 19.
        Cook("-8", 0.9f);
        Assert.Equal(FoodData.State.Cooked, carrot.food.GetState());
        Assert.Equal(19, carrot.food.Damage); // 15 * (1 - 4 * 0.1)
        Play("move -8 -3.8", "click");
        // Meat has base 20; an overcook of 0.2 leaves a bonus of 10.5, rounded up to 11, so 20 +
        // 11 = 31.
        Assert.Equal(31, Cook("-6.7", 1.2f).food.Damage); // 15 * (1 - 1.5 * 0.2), rounded up
        Play("move -6.7 -3.8", "click");
        // Mushroom has base 8; an overcook of 0.9 would leave 15 × (1 − 1.35) below zero, so the
        // floor 4.5 applies, rounded up to 5, giving 13.
        Assert.Equal(13, Cook("-5.4", 1.9f).food.Damage); // never under 0.3 of 15
        Play("move -5.4 -3.8", "click", "key F", "move -1.2 3.8", "click", "move -4.1 -3.8", "click");
        // A fresh carrot from key F is placed in the slot at -4.1 and cooked to 2, so it burns.
        var burnt = Cook("-4.1", 2);
        Assert.Equal(FoodData.State.Burnt, burnt.food.GetState());
        // Burnt food keeps the floored bonus, 10 + 5 = 15, and gains a fire-rate effect of power
        // 2.
        Assert.Equal(15, burnt.food.Damage);
        Assert.Equal(2, Effect(burnt, Scene.FireRate));
        Assert.Equal(0, Get<float>(Scene.Pan, "progress"));
    }

    [Fact]
    public void StationCompatibility()
    {
        Play("move -6.7 -3.8", "click");
        foreach (var refusing in new[] { "-3.5 -1.2", "4.5 2" }) // pot: vegetables; turret: cooked or burnt
        {
            Play("move " + refusing, "click");
            Assert.Same(MeatFood, Held);
        }
        Play("move -6.5 -1.2", "click", "move -5.4 -3.8", "click", "move -3.5 -1.2", "click");
        Assert.Same(Scene.Pan, At(MeatFood));
        Assert.Same(Scene.Pot, At(MushroomFood));
        EngineHost.SetField(Scene.Pan, "progress", 1f);
        // With pan progress forced to 1, the first click takes out the cooked meat and the second
        // click finds the pan refusing it.
        Play("move -6.5 -1.2", "click", "click");
        Assert.Same(MeatFood, Held); // the pan takes raw food only
        // The cooked meat fits the turret; the raw carrot held next does not.
        Play("move 4.5 2", "click", "move -8 -3.8", "click", "move 4.5 2", "click");
        Assert.Same(Scene.TurretStation, At(MeatFood));
        Assert.Same(CarrotFood, Held); // no swap with a station the held item does not fit
    }

    [Fact]
    public void SwapsAndRemovals()
    {
        Play("move -3.4 3.1", "click");
        Assert.Null(Scene.Mouse.CurrentGrabbable); // the board is empty
        Play("move -6.7 -3.8", "click", "move -6 2", "click", "move -3.4 3.1", "click");
        Assert.Null(Scene.Mouse.CurrentGrabbable); // the knife does not fit meat
        Assert.Same(Scene.Utensils, At(Scene.Knife));
        Play("move -3.8 2.1", "click");
        Assert.Same(Scene.Salt, Scene.Mouse.CurrentGrabbable); // the rule is the knife's only
        // The salt goes back, and the carrot placed on the board swaps the meat out.
        Play("move -3.4 2.5", "click", "move -8 -3.8", "click", "move -6 2", "click");
        Assert.Same(Scene.Board, At(CarrotFood));
        Assert.Same(MeatFood, Held);
        // With the carrot on the board, the knife can now be taken.
        Play("move -6.5 -1.2", "click", "move -3.4 3.1", "click");
        Assert.Same(Scene.Knife, Scene.Mouse.CurrentGrabbable);
        Play("move -3.4 2.5", "click");
        EngineHost.SetField(Scene.Pan, "progress", 1f);
        Play("move -5.4 -3.8", "click", "move -6.5 -1.2", "click");
        Assert.Same(MeatFood, Held); // swapped out of the pan: cooked
        // Cooked meat is 20 + 15.
        Assert.Equal(35, MeatFood.food.Damage);
        Assert.Same(Scene.Pan, At(MushroomFood));
        // The pan restarts for the mushroom that was swapped in.
        Assert.True(Get<float>(Scene.Pan, "progress") < 0.01f);
        // The meat swaps back onto the board and the carrot goes to the first slot, so the board
        // holds meat again.
        Play("move -6 1", "click", "move -8 -3.8", "click", "move -3.4 3.1", "click");
        Assert.Same(Scene.Board, At(MeatFood));
        Assert.Null(Scene.Mouse.CurrentGrabbable); // the knife stays, and no other utensil comes instead
    }

    [Fact]
    public void AmmoAndSpentFood()
    {
        var carrot = Cook("-8", 1);
        Play("move 4.5 2", "click");
        var enemy = Enemy(5.5f, 0.5f);
        EngineHost.SetField(enemy, "health", 1000);
        var bullets = new HashSet<Bullet>();
        // A set gathers every bullet seen over 3 s, so while the carrot exists its ammo must equal
        // 3 minus the shots fired so far.
        for (int i = 0; i < 150; i++)
        {
            Play("wait 0.02");
            bullets.UnionWith(Live<Bullet>());
            if (carrot != null)
                Assert.Equal(3 - bullets.Count, carrot.food.Ammo);
        }
        Assert.Equal(3, bullets.Count);
        // Three cooked-carrot hits of 25 each: 1000 − 75 = 925.
        Assert.Equal(925, Health(enemy));
        Assert.True(carrot == null);
        Assert.Empty(Scene.TurretStation.MouseGrabbables);
        Assert.DoesNotContain(carrot, Scene.FoodSpawner.foodsInPlay);
        // The station emptied by the spent food raises its indicator.
        Assert.True(Get<Animator>(Scene.TurretStation, "indicatorAnimator").GetBool("Show"));
    }

    [Fact]
    public void EffectStackingAndSeasoningLimit()
    {
        Play("move -8 -3.8", "click", "move -6 2", "click", "move -3 2.1", "click");
        // Twelve sweeps over the carrot; fire is expected to stop at 3.
        for (int i = 0; i < 6; i++)
            Play("move -6.6 2", "move -5.4 2");
        Play("move -3.4 2.5", "click");
        Assert.Equal(3, Effect(CarrotFood, Scene.Fire)); // the food's own copy stacks
        Assert.Equal(1, Get<StatusEffect>(Scene.Pepper.GetComponent<Seasoning>(), "seasoningEffect").Power);
        Assert.False(CarrotFood.CanSeason);
        Assert.Contains("max\nseasoning\nreached!", Popups);
        // Shaking the salt after the cap is reached adds no range effect.
        Play("move -3.8 2.1", "click", "move -6.6 2", "move -5.4 2", "move -6.6 2", "move -5.4 2", "move -6.6 2", "move -3.4 2.5", "click");
        Assert.Equal(0, Effect(CarrotFood, Scene.Range));
    }

    [Fact]
    public void StatusEffectReplaceAndExpiry()
    {
        var e = Enemy(6, -3);
        Hit(e, new StatusEffect(Scene.Poison, 2));
        // Timeline: poison 2 at t = 0 and a weaker 1 at t = 1; power is still 2 at t = 2 and gone
        // by t = 4.1.
        Play("wait 1");
        Hit(e, new StatusEffect(Scene.Poison, 1));
        Play("wait 1");
        Assert.Equal(2, Power(e, Scene.Poison)); // a weaker hit does not replace
        Play("wait 2.1");
        Assert.Equal(0, Power(e, Scene.Poison)); // nor refresh: 4 s from the first
        Hit(e, new StatusEffect(Scene.Poison, 1));
        Play("wait 0.5");
        // Poison 1 lands at about t = 4.1 and poison 3 at t = 4.6; power is still 3 at t = 9.4 and
        // gone at t = 9.8.
        Hit(e, new StatusEffect(Scene.Poison, 3));
        Play("wait 4.8");
        Assert.Equal(3, Power(e, Scene.Poison)); // the stronger one replaced it, 5 s from the last element
        Play("wait 0.4");
        Assert.Equal(0, Power(e, Scene.Poison));
    }

    [Fact]
    public void TargetingOrder()
    {
        Cook("-5.4", 1);
        Play("move 4.5 2", "click");
        Unit near = Enemy(3.5f, 0.5f), far = Enemy(6.2f, 1.5f); // near the base; nearer the turret
        var range = Scene.Turret.GetComponentInChildren<UnitFireRange>();
        Play("wait 0.02");
        Assert.Same(near, range.UnitsInSight[0]);
        Play("wait 0.3");
        Assert.Same(far, range.UnitsInSight[0]); // near is poisoned: far lacks more of the food's effects
        Play("wait 1");
        // Once both are poisoned, the enemy nearer the base leads again.
        Assert.Same(near, range.UnitsInSight[0]);
        // near took two cooked-mushroom hits, 100 − 2 × 23 = 54, and far took one, 77.
        Assert.Equal(54, Health(near));
        Assert.Equal(77, Health(far));
    }

    [Fact]
    public void SpawnerCapPoolAndWarning()
    {
        var warning = Get<SpriteRenderer>(Scene.Spawner, "warningRenderer");
        int changes = 0;
        // 110 steps of 0.02 s cover 2.2 s.
        for (int i = 0; i < 110; i++)
        {
            bool was = warning.enabled;
            Play("wait 0.02");
            changes += was != warning.enabled ? 1 : 0;
        }
        Assert.Equal(3, changes); // on from 0.5 s, off at 1 s, on at 1.5 s
        EngineHost.SetField(Scene.Base, "health", 1e5f);
        // Base health is set high so the base outlasts every wave.
        Scene.Spawner.AddEnemyGroups(new[] { new EnemySpawner.EnemyGroup(Scene.Spawner.enemyGroups[0].EnemyPrefab, 2) });
        Play("key Space");
        var enemies = new HashSet<Unit>();
        int most = 0;
        while (Scene.Spawner.gameObject.activeSelf && Time.time < 100)
        {
            Play("wait 0.02");
            var alive = Live<Unit>().Where(u => u.UnitType == Unit.Type.Enemy && !u.IsDead).ToList();
            enemies.UnionWith(alive);
            // Tracks the most enemies alive at once, which the spawner is expected to hold to 3.
            most = System.Math.Max(most, alive.Count);
            Assert.False(warning.enabled);
        }
        Assert.Equal(3, most);
        Assert.Equal(8, enemies.Count); // the 6 waiting plus the 2 added
        Assert.False(Scene.Combat.IsInCombat);
    }

    [Fact]
    public void KillCountingForFood()
    {
        var e = new[] { Enemy(6, -3), Enemy(6.5f, -3), Enemy(7, -3), Enemy(7.5f, -3) };
        Play("wait 0.1");
        // Starting from 3 kills to go, a self-kill counts 1 and a normal kill 2: 3 → 2 → 1, then
        // e[2]'s kill passes zero and drops a fourth food.
        e[0].DealDamage(100, true);
        e[1].DealDamage(100, true);
        Play("wait 0.1");
        Assert.Equal(3, Live<FoodController>().Count()); // self-kills count 1 each: 3 -> 1
        e[2].DealDamage(100);
        Play("wait 0.1");
        Assert.Equal(4, Live<FoodController>().Count());
        // Trashing the carrot and the meat leaves two foods in play.
        Play("move -8 -3.8", "click", "move -1.2 1.2", "click", "move -6.7 -3.8", "click", "move -1.2 1.2", "click");
        e[3].DealDamage(100, true);
        Play("wait 0.1");
        Assert.Equal(3, Live<FoodController>().Count()); // too little food: every kill drops one
    }

    [Fact]
    public void UnitDamageDeathAndFriendlyFire()
    {
        Unit e = Enemy(6, -3), other = Enemy(7, -2), turret = Scene.Turret.GetComponent<Unit>();
        // The asserts expect e to lose 10 to the carrot hit and the turret to lose 5 to a bullet
        // with no food. The two same-side bullets stay alive.
        Hit(e);
        Shoot(e, other, null);
        Shoot(turret, other, null);
        Shoot(turret, turret, null);
        Play("wait 0.05");
        Assert.Equal(90, Health(e)); // carrot: 10
        Assert.Equal(95, Health(turret)); // default: 5
        Assert.Equal(2, Live<Bullet>().Count()); // no one is hit by its own side
        e.DealDamage(90);
        Assert.True(e.IsDead);
        // Damage dealt to a unit that is already dead counts no second kill. The single kill moves
        // the counter from 3 to 1 and drops nothing.
        e.DealDamage(50);
        Play("wait 0.1");
        Assert.Equal(3, Live<FoodController>().Count()); // one death, one kill counted
        Play("wait 3");
        // The dead unit is destroyed within 3 s.
        Assert.True(e == null);
    }

    [Fact]
    public void BaseGameOverOnce()
    {
        EngineHost.SetField(Scene.Base, "health", 30f);
        Play("key Space");
        Assert.True(Scene.Combat.IsInCombat);
        // The enemy is placed near the base so its hits take the 30 health in under 2 s.
        Enemy(2.8f, 0);
        Play("wait 2");
        Assert.Equal(0, Get<float>(Scene.Base, "health"));
        Assert.True(Get<GameObject>(Scene.Combat, "gameOverObject").activeSelf);
        Assert.False(Scene.Combat.IsInCombat);
        Assert.Equal(0, Time.timeScale);
        // Time is restarted by hand; after that, Space no longer starts combat and further base
        // damage does not stop time again.
        Time.timeScale = 1;
        Play("key Space");
        Assert.False(Scene.Combat.IsInCombat);
        Scene.Base.DealDamage(10);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void CutLevels()
    {
        Play("move -8 -3.8", "click", "move -6 2", "click", "move -3.4 3.1", "click");
        // The strokes cut across at y 2, then down at x -6, then across the upper half at 2.64,
        // the lower half at 1.36, and that last line once more.
        var cuts = new[] { "-7.4 2|-4.6 2", "-6 3.5|-6 0.5", "-7.4 2.64|-4.6 2.64", "-7.4 1.36|-4.6 1.36", "-7.4 1.36|-4.6 1.36" };
        var seen = new List<string>();
        // The whole carrot has level 3, its halves 2, quarters 1 and eighths 0, and each split
        // adds 1 ammo. Results: 2 pieces at 4 ammo, then 4 at 6, then 6 with only the two lower
        // quarters still cuttable at 8, then 8 with none at 10, then nothing more.
        foreach (var cut in cuts.Select(c => c.Split('|')))
        {
            Play("move " + cut[0], "down", "move " + cut[1], "up", "wait 0.5");
            var pieces = CarrotFood.GetComponentsInChildren<Cuttable>();
            seen.Add($"{pieces.Length} {pieces.Count(p => p.CanBeCut)} {CarrotFood.food.Ammo}");
        }
        // carrot: default level 2 + 1 for its cut buff; each copy one level less
        Assert.Equal(new[] { "2 2 4", "4 4 6", "6 2 8", "8 0 10", "8 0 10" }, seen);
    }

    [Fact]
    public void BubbleStatLinesAndList()
    {
        Play("key F", "move -1.2 3.8", "wait 0.1");
        var food = Live<FoodController>().Last();
        var stats = Get<TextMeshProUGUI[]>(food.GetComponentInChildren<TextBubblePlayer>(), "statTmpComponents");
        Assert.Equal(new[] { "10 damage\n+1 cut", "3/3 ammo" }, stats.Select(t => t.text));
        food.food.AddStatusEffect(new StatusEffect(Scene.Fire, 1));
        food.food.AddStatusEffect(new StatusEffect(Scene.Range, 2));
        Play("wait 0.02");
        // Each added effect joins a stat line: range under damage, fire under ammo.
        Assert.Equal(new[] { "10 damage\n+1 cut\n+2 range", "3/3 ammo\n+1 fire" }, stats.Select(t => t.text));
        Play("move -8 -3.8", "click", "move -6 2");
        Assert.True(Get<TextBubblePlayer>(Scene.Board, "bubblePlayer").Shown);
        Play("key F");
        // With the board's bubble shown, a new food's bubble finds another bubble showing.
        Assert.True(TextBubblePlayer.IsAnyOtherTextBubbleShowing(Live<FoodController>().Last().GetComponentInChildren<TextBubblePlayer>()));
    }

    [Fact]
    public void CutLeavesOutPiecesUnderCursor()
    {
        Play("move -8 -3.8", "click", "move -6 2", "click", "move -3.4 3.1", "click");
        Play("move -6 2", "down", "move -4.6 2", "up", "wait 0.6"); // pressed on the carrot
        Play("move -7.4 2", "down", "move -6 2", "up", "wait 0.6"); // released on it
        // Neither stroke cut, so the carrot keeps 3 ammo and one piece.
        Assert.Equal(3, CarrotFood.food.Ammo);
        Assert.Single(CarrotFood.GetComponentsInChildren<Cuttable>());
        // A stroke that starts and ends off the carrot cuts it.
        Play("move -7.4 2", "down", "move -4.6 2", "up", "wait 0.6");
        Assert.Equal(4, CarrotFood.food.Ammo);
    }
}
