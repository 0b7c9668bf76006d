/*
 * Drives whole play sessions through Play, whose string commands move the cursor to world
 * coordinates, press, release or click, right-click with "right", press keys and let game time
 * pass. After each session the tests check the scene: which station holds a food (At), what is
 * held (Held), ammo, damage, effect powers, unit health and popup texts. The coordinates are fixed
 * spots: inventory slots along y -3.8, the board near (-6, 2), the pan (-6.5, -1.2), the pot
 * (-3.5, -1.2) and the turret station (4.5, 2).
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>One short test a job of the game, played with the example's commands.</summary>
public class JobTests : SceneTest
{
    [Fact]
    public void GrabAndMove()
    {
        // With the carrot held over the board, right puts it back in the first inventory slot
        // instead of on the board.
        Play("move -8 -3.8", "click", "move -6 2", "right");
        Assert.Null(Scene.Mouse.CurrentGrabbable);
        Assert.Same(Scene.Inventory.Stations[0], At(CarrotFood));
        // The carrot goes on the board, then clicking the board while holding the meat swaps them,
        // so the carrot ends up held.
        Play("move -8 -3.8", "click", "move -6 2", "click", "move -6.7 -3.8", "click", "move -6 2", "click");
        Assert.Same(Scene.Board, At(MeatFood));
        Assert.Same(CarrotFood, Held);
        // The carrot is left in the empty slot at -4.1, the meat is taken off the board, and the
        // pot then refuses the meat.
        Play("move -4.1 -3.8", "click", "move -6 1", "click", "move -3.5 -1.2", "click");
        Assert.Same(MeatFood, Held);
        Assert.Empty(Scene.Pot.MouseGrabbables);
        // Right with the meat held returns it to the board it last sat on. Right over the board
        // with nothing held then sends the meat to the first slot.
        Play("right");
        Assert.Same(Scene.Board, At(MeatFood));
        Play("move -6 1", "right");
        Assert.Same(Scene.Inventory.Stations[0], At(MeatFood));
        Assert.Empty(Scene.Board.MouseGrabbables);
    }

    [Fact]
    public void Cut()
    {
        Play("move -8 -3.8", "click", "move -6 2", "click", "move -3.4 3.1", "click");
        Assert.Same(Scene.Knife, Scene.Mouse.CurrentGrabbable);
        // Of the three strokes only the full one across the carrot, from -7.4 to -4.6, cuts: ammo
        // goes from 3 to 4 and there are two pieces.
        Play("move -7.4 2", "down", "move -7.1 2", "up", "move -7.4 2", "down", "move -4.6 2", "up", "down", "move -7.4 2", "up", "wait 0.3");
        Assert.Equal(4, CarrotFood.food.Ammo);
        Assert.Equal(2, CarrotFood.GetComponentsInChildren<Cuttable>().Length);
        Assert.Contains("+1\nammo", Popups);
    }

    [Fact]
    public void CookAndStir()
    {
        Play("move -8 -3.8", "click", "move -6.5 -1.2", "click", "move -5.4 -3.8", "click", "move -3.5 -1.2", "click");
        Play("move -1.5 -1.2", "click", "move -3.5 -1.2", "down");
        float pan = Get<float>(Scene.Pan, "progress"), pot = Get<float>(Scene.Pot, "progress");
        // Each pass traces a circle of radius 0.6 around the pot with the spoon pressed.
        for (int i = 0; i < 4; i++)
            Play("move -2.9 -1.2", "move -3.5 -0.6", "move -4.1 -1.2", "move -3.5 -1.8");
        Assert.True(Scene.Pot.CookSpeedMult > 2);
        // The pot's gain must exceed 2.5 times the pan's gain over the same stirring.
        Assert.True(Get<float>(Scene.Pot, "progress") - pot > 2.5f * (Get<float>(Scene.Pan, "progress") - pan));
        Play("up", "move -1.5 -1.2", "right");
        Assert.Equal(1, Scene.Pot.CookSpeedMult);
        // Time.time caps the wait at 20 s in case the pan never reaches 1.
        while (Get<float>(Scene.Pan, "progress") < 1 && Time.time < 20)
            Play("wait 0.02");
        Play("move -6.5 -1.2", "click");
        Assert.Equal(FoodData.State.Cooked, CarrotFood.food.GetState());
        // 25 is the carrot's base 10 plus the full cooked bonus of 15 at progress 1.
        Assert.Equal(25, CarrotFood.food.Damage);
    }

    [Fact]
    public void Season()
    {
        Play("move -8 -3.8", "click", "move -6 2", "click", "move -3 2.1", "click");
        // Five sweeps over the carrot with the seasoning taken from (-3, 2.1) give one fire stack,
        // and the seasoning is then put back at (-3.4, 2.5).
        Play("move -6.6 2", "move -5.4 2", "move -6.6 2", "move -5.4 2", "move -6.6 2", "move -3.4 2.5", "click");
        Assert.Equal(1, Effect(CarrotFood, Scene.Fire));
        Assert.Contains("+1 fire", Popups);
    }

    [Fact]
    public void LoadAndFire()
    {
        Cook("-5.4", 1);
        Play("move 4.5 2", "click");
        Assert.Same(Scene.TurretStation, At(MushroomFood));
        var enemy = Enemy(5.5f, 0.5f);
        Play("wait 0.1");
        Assert.Single(Live<Bullet>());
        // One bullet has been fired, so one ammo is spent, leaving 2.
        Assert.Equal(2, MushroomFood.food.Ammo);
        Play("wait 0.3");
        Assert.Equal(77, Health(enemy)); // cooked mushroom: 8 + 15
        Assert.Equal(1, Power(enemy, Scene.Poison));
    }

    [Fact]
    public void WavesAndTheBase()
    {
        Play("move 4.5 1", "click", "move 4 1.2", "right");
        // The turret is lifted at (4.5, 1) and right-clicked at (4, 1.2), and is expected at
        // exactly (4, 2.2).
        Assert.True(Scene.Turret.transform.position == new Vector3(4, 2.2f, 0));
        Play("key Space", "move 4 1.2", "click");
        Assert.True(Scene.Combat.IsInCombat);
        // Once combat has started, clicking the turret does not pick it up.
        Assert.Null(Scene.Mouse.CurrentGrabbable);
        Play("wait 4");
        var first = Live<EnemyController>().First().GetComponent<Unit>();
        Assert.True(first.transform.position.x < 7);
        // Steps of 0.02 s until the first hit on the base, with a cap at 30 s; one hit takes the
        // base from 100 to 80.
        while (Get<float>(Scene.Base, "health") == 100 && Time.time < 30)
            Play("wait 0.02");
        Assert.Equal(80, Get<float>(Scene.Base, "health"));
        Assert.Equal(70, Health(first));
        Play("wait 15");
        // Fifteen more seconds end the game: the game-over object is shown and time stops.
        Assert.True(Get<GameObject>(Scene.Combat, "gameOverObject").activeSelf);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void StatusEffectsOnEnemies()
    {
        Unit a = Enemy(6, -3), b = Enemy(7.2f, -3);
        Hit(b, new StatusEffect(Scene.Freeze, 1));
        Play("wait 0.2");
        Assert.Single(Live<IceAttack>());
        a.transform.position += Vector3.left * 2;
        Play("wait 0.02");
        a.transform.position += Vector3.right * 2; // out of the ice and back: hurt once
        Play("wait 0.4");
        Assert.Equal(90, Health(a));
        // a, which moved out of the ice and back, lost 10 once, while the frozen b lost 20.
        Assert.Equal(80, Health(b));
        Hit(a, new StatusEffect(Scene.Fire, 1), new StatusEffect(Scene.Poison, 1));
        Play("wait 1.05");
        Assert.Equal(1, Power(a, Scene.Fire));
        Assert.Equal(1, Power(a, Scene.Poison));
        Assert.Equal(0.4f, a.GetComponent<EnemyController>().SpeedMult, 3);
        // From 90, fire and poison take another 20 within 1.05 s, and speed drops to 0.4.
        Assert.Equal(70, Health(a));
        b.transform.position = a.transform.position + new Vector3(0.5f, 0, 0);
        Play("wait 0.02");
        // Standing 0.5 right of the burning a for a single frame costs b 5.
        Assert.Equal(75, Health(b));
    }

    [Fact]
    public void FoodFromKills()
    {
        Play("key F", "wait 0.1");
        Assert.Equal(4, Live<FoodController>().Count());
        Assert.Contains(Live<FoodController>(), f => f.transform.position == new Vector3(-1.2f, 3.8f, 0));
        Unit a = Enemy(6, -3), b = Enemy(7, -2);
        Play("wait 0.1");
        a.DealDamage(100);
        Play("wait 0.1");
        // The first kill drops nothing, and the second drops a food where b died, at (7, -2).
        Assert.Equal(4, Live<FoodController>().Count());
        b.DealDamage(100);
        Play("wait 0.1");
        Assert.Contains(Live<FoodController>(), f => f.transform.position == new Vector3(7, -2, 0));
    }

    [Fact]
    public void Trash()
    {
        Play("move -8 -3.8", "click", "move -1.2 1.2", "click", "wait 0.1");
        Assert.True(CarrotFood == null);
        Assert.Null(Scene.Mouse.CurrentGrabbable);
        Assert.Empty(Scene.Trash.MouseGrabbables);
    }

    [Fact]
    public void Descriptions()
    {
        Play("move -8 -3.8", "wait 0.1");
        // A food hovered in its slot for only 0.1 s does not show its bubble yet.
        Assert.False(CarrotFood.GetComponentInChildren<TextBubblePlayer>().Shown);
        Play("key F", "move -1.2 3.8", "wait 0.3");
        var food = Live<FoodController>().Last();
        var bubble = food.GetComponentInChildren<TextBubblePlayer>();
        Assert.True(bubble.Shown);
        Assert.Equal("Carrot\nA crunchy vegetable: cut it for more ammo.", bubble.GetComponentInChildren<TextMeshProUGUI>().text);
        Assert.Equal(0.2f, Get<UnityEngine.UI.Image>(bubble, "sprite").color.a, 2);
        Play("click", "move -1.2 2.5");
        Assert.True(bubble.Shown);
        Play("move -3.5 -1.2");
        // Holding the food over the pot hides its bubble.
        Assert.False(bubble.Shown);
        var board = Get<TextBubblePlayer>(Scene.Board, "bubblePlayer");
        Assert.False(board.Shown);
        Play("move -6 2");
        // Hovering the board shows the board's own bubble.
        Assert.True(board.Shown);
    }
}
