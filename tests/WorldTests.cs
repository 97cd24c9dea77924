/*
 * Plays the world's systems in the levels the example builds: the walker enemy, interactables,
 * campfire, tent and sleep, day-night lighting, level spawning and its constraints, actions on
 * entering and leaving levels, the tutorial, parallax and the hook point's material. The cat is
 * placed relative to a level's start with Visit or Put, and held input comes from host commands or
 * from Hold. Private fields and the constraint filter are reached by name through Host.Get and
 * reflection, so those names must match LevelManager's members.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using Xunit;
using Zenvarex.Entities.Enemies;

// J10 and J12-J20: the world's jobs, played through the scenes that example/ builds.
public class WorldTests
{
    /// <summary>
    /// Spawned levels carry the "(Clone)" suffix; removing it allows comparison with prefab names.
    /// </summary>
    static string Name(LevelScript level) => level.name.Replace("(Clone)", "");

    static T Named<T>(LevelScript level, string name) where T : Component => level.Find(name).GetComponent<T>();

    static int Count(string id) => Play.Cat.InventoryController.GetItemsWithID(id).Count;

    /// <summary>
    /// Started with 1 begins holding interact; Canceled with 0 releases it.
    /// </summary>
    static void Hold(bool interact) => Play.Cat.InputController.SetInteractionInput(
        new InputAction.CallbackContext(interact ? InputActionPhase.Started : InputActionPhase.Canceled, interact ? 1 : 0));

    /// <summary>
    /// Uses the same height above the start, 1.4, as Visit's default.
    /// </summary>
    static void Put(LevelScript level, float x) => Play.Cat.RigidBody.position = level.GetStartPosition() + new Vector2(x, 1.4f);

    static LightLevels Lights() => new LightLevels(LevelManager.Instance);

    /// <summary>
    /// A record compares all three intensities, so two readings can be checked for equality in one
    /// step.
    /// </summary>
    record LightLevels(float Global, float Background, float Entities)
    {
        public LightLevels(LevelManager m) : this(Host.Get<Light2D>(m, "globalLight").intensity,
            Host.Get<Light2D>(m, "backgroundLight").intensity, Host.Get<Light2D>(m, "entitesLight").intensity) { }
    }

    // Lights the camp's fire (local x 5), then holds interact by its tent (local x 10) until the cat sleeps.
    static void LightAndSleep(Host host, LevelScript camp)
    {
        Put(camp, 5);
        host.Do("interact 60");
        Put(camp, 10);
        host.Do("interact 55");
    }

    [Fact]
    public void J10_Walker()
    {
        var host = Play.Start();
        var level = host.Visit("fight");
        var walker = Named<WalkerController>(level, "Walker");
        // Position relative to the level's origin, so the bounds below hold wherever the level
        // spawned.
        float X() => walker.RigidBody.position.x - level.transform.position.x;
        float min = 99, max = -99;
        int paused = 0;
        // The frame advances after each sample, so 400 samples cover 400 frames.
        for (int i = 0; i < 400; i++, host.Frame())
        {
            (min, max) = (Math.Min(min, X()), Math.Max(max, X()));
            if (walker.RigidBody.velocity.x == 0) paused++;
        }
        // The walker patrols between about local x 8 and 16 and stands still for 40 to 200 of the
        // 400 frames.
        Assert.InRange(min, 7.7f, 8.3f);
        Assert.InRange(max, 15.7f, 16.3f);
        Assert.InRange(paused, 40, 200);

        // Places the cat 0.9 in front of the walker, on its facing side and slightly lower, which
        // is close enough to trigger an attack.
        Play.Cat.RigidBody.position = walker.RigidBody.position + new Vector2(walker.FacingDirection * 0.9f, -0.05f);
        host.Frame();
        Assert.Equal(0, walker.RigidBody.velocity.x);
        Assert.True(walker.Animator.GetBool("Attack"));
        host.Frames(12);
        Assert.Equal(100, Play.Cat.CurrentHealth);
        // The hit lands between 13 and 17 frames after the attack starts and deals 15.
        host.Frames(5);
        Assert.Equal(85, Play.Cat.CurrentHealth);

        // After it dies the walker stays put and no longer attacks, so health stays at 85.
        walker.TakeDamage(1000, "x");
        walker.Animator.ResetTrigger("Attack");
        var at = walker.RigidBody.position;
        host.Frames(100);
        Assert.Equal(at, walker.RigidBody.position);
        Assert.False(walker.Animator.GetBool("Attack"));
        Assert.Equal(85, Play.Cat.CurrentHealth);
    }

    [Fact]
    public void J12_Interaction()
    {
        var host = Play.Start();
        var meadow = host.Visit("meadow", 6);
        var bar = meadow.Find("Cow").transform.Find("Progress Bar");
        // While interact is held the cow's progress bar shows, and it hides 2 frames after
        // release.
        host.Do("interact 40");
        Assert.True(bar.activeSelf);
        host.Frames(2);
        Assert.False(bar.activeSelf);
        // This hold is taken damage partway through, and it gives no milk.
        Hold(true);
        host.Frames(30);
        Play.Cat.TakeDamage(5, "enemy");
        host.Frames(40);
        Hold(false);
        Assert.Equal(0, Count("cowMilk"));
        // An uninterrupted 160-frame hold gives 2 milk.
        host.Do("interact 160");
        Assert.Equal(2, Count("cowMilk"));

        Put(meadow, 11);
        host.Do("interact 30");
        Assert.Equal(1, Count("herb"));

        Put(meadow, 15);
        var hunger = Play.Cat.CurrentHunger;
        Assert.True(hunger < Play.Cat.MaxHunger);
        // Using the thing at local x 15 raises hunger, which has dropped below its maximum by now.
        host.Do("interact 20");
        Assert.True(Play.Cat.CurrentHunger > hunger);

        // Exactly one child whose name contains Other Herb or Shed is expected.
        Assert.Single(meadow.transform.Cast<Transform>(), t => t.name.Contains("Other Herb") || t.name.Contains("Shed"));
    }

    [Fact]
    public void J13_Campfire()
    {
        var host = Play.Start();
        host.Visit("camp", 5);
        Play.Give("cowMilk");
        Play.Give("cowMilk");
        Play.Give("herb");
        host.Do("interact 60");
        var cheeses = Play.Cat.InventoryController.GetItemsWithID("cowCheese").Cast<CheeseItem>().ToList();
        // Two milks and a herb make two cheeses at a 1.5 value multiplier and use all three up.
        Assert.Equal(new[] { 1.5f, 1.5f }, cheeses.Select(c => c.ValueMultiplier));
        Assert.Equal((0, 0), (Count("cowMilk"), Count("herb")));

        // A single milk on its own is not turned into cheese.
        Play.Give("cowMilk");
        host.Do("interact 60");
        Assert.Equal((1, 2), (Count("cowMilk"), Count("cowCheese")));
    }

    [Fact]
    public void J14_TentAndSleep()
    {
        var host = Play.Start();
        var camp = host.Visit("camp");
        // 80 damage leaves 20 health before sleeping.
        Play.Cat.TakeDamage(80, "x");
        LightAndSleep(host, camp);
        Assert.IsType<PlayerSleepingState>(Play.Cat.CurrentState);
        host.Frames(140);
        Assert.IsType<PlayerSleepingState>(Play.Cat.CurrentState);
        host.Frames(20);
        // The cat is still asleep at 140 frames and awake by 160.
        Assert.IsType<PlayerIdleState>(Play.Cat.CurrentState);
        // Sleep restores 30: 20 + 30 = 50; it also puts out the fire and lowers the barrier.
        Assert.Equal(50, Play.Cat.CurrentHealth, 1);
        Assert.False(Named<CampfireController>(camp, "Campfire").IsFired);
        Assert.False(camp.Find("Barrier").activeSelf);
    }

    [Fact]
    public void J15_DayCycle()
    {
        var host = Play.Start();
        host.Visit("meadow");
        var day = Lights();
        // 100 frames of adventure dim all three lights.
        host.Frames(100);
        var dusk = Lights();
        Assert.True(dusk.Global < day.Global && dusk.Background < day.Background && dusk.Entities < day.Entities);
        // Refilling hunger does not change the lighting on the next frame.
        Play.Cat.AddHunger(100);
        host.Frame();
        Assert.Equal(dusk, Lights());

        LightAndSleep(host, host.Visit("camp"));
        string status = "";
        // Advances up to 300 frames until the status reports that the crossfade has ended.
        for (int i = 0; i < 300 && !(status = host.Status()).Contains("crossfade End"); i++) host.Frame();
        // After sleeping the lights return to 0.9 global and full background and entity light.
        Assert.Contains("light 0.90", status);
        Assert.Equal(new LightLevels(0.9f, 1, 1), Lights());
    }

    [Fact]
    public void J16_LevelGeneration()
    {
        var host = Play.Start();
        var levels = LevelManager.Instance.InstantiatedLevels;
        // A game starts with the home level followed by a connector.
        Assert.Equal(new[] { "home", "connector" }, levels.Take(2).Select(Name));
        var meadow = host.Visit("meadow");
        var (first, end) = (levels[0], levels[^1].GetEndPosition().x);
        var boundaries = meadow.Find("Boundaries");
        Assert.False(boundaries.activeSelf);
        host.Do("right 300");
        // Walking far enough removes the oldest level, extends the end and turns on the meadow's
        // boundaries.
        Assert.NotEqual(first, levels[0]);
        Assert.True(levels[^1].GetEndPosition().x > end);
        Assert.True(boundaries.activeSelf);

        // Spawns 100 more levels, then checks each one against the level before it.
        int from = levels.Count, camps = 0;
        for (int i = 0; i < 100; i++) LevelManager.Instance.SpawnLevel();
        // Stays null until the first camp, and null + time stays null, so levels before the first
        // camp are not checked.
        float? sinceCamp = null;
        for (int i = from; i < levels.Count; i++)
        {
            var (before, level) = (levels[i - 1], levels[i]);
            Assert.NotEqual(LevelType.Home, level.LevelType);
            Assert.Equal(before.SpawnConnectorOnNextLevel, level.LevelType == LevelType.Connector);
            // Once 25 or more expected seconds have passed since the last camp and no connector is
            // due, the next level must be a camp.
            if (sinceCamp >= 25 && !before.SpawnConnectorOnNextLevel)
            {
                Assert.Equal(LevelType.Camp, level.LevelType);
                camps++;
            }
            sinceCamp = level.LevelType == LevelType.Camp ? 0 : sinceCamp + level.ExpectedCompletionTime;
        }
        // 100 levels must include more than five forced camps.
        Assert.True(camps > 5);
    }

    [Fact]
    public void J17_LevelActions()
    {
        var host = Play.Start();
        // At home, hunger is stopped at 100 and the cat is not on an adventure.
        host.Do("right 100");
        Assert.Equal((true, 100f, false), (Play.Cat.HungerStopped, Play.Cat.CurrentHunger, Play.Cat.IsMidDadventure));
        // Walking on into the connector starts hunger and the adventure.
        host.Do("right 60");
        Assert.Equal((false, true), (Play.Cat.HungerStopped, Play.Cat.IsMidDadventure));

        var cheese = Play.Give("cowCheese");
        var camp = host.Visit("camp");
        Assert.Equal((true, true), (Play.Cat.HungerStopped, Play.Cat.IsAtCamp));
        // The cheese carried in shows as mouldy after the cat reaches camp.
        Assert.Contains("Moldy", cheese.GetRenderData(1).DynamicTooltip());

        var levels = LevelManager.Instance.InstantiatedLevels;
        // Deleting the save first proves that leaving the camp writes it again.
        File.Delete(Play.SaveFile);
        // Puts the cat past the end of the level after the camp, so it counts as having left.
        Play.Cat.RigidBody.position = levels[levels.IndexOf(camp) + 1].GetEndPosition() + new Vector2(1.5f, 1.4f);
        host.Frames(2);
        Assert.Equal((false, false), (Play.Cat.HungerStopped, Play.Cat.IsAtCamp));
        Assert.True(File.Exists(Play.SaveFile));
    }

    [Fact]
    public void J18_Tutorial()
    {
        var host = Play.Start(tutorialDone: false);
        // Scene 1 is the tutorial scene.
        Assert.Equal(1, SceneManager.activeSceneIndex);
        var levels = LevelManager.Instance.InstantiatedLevels;
        var guide = levels[0].Find("Guide").transform;
        var at = guide.position;
        host.Do("right 145");
        // Walking through spawns the four tutorial levels in order, and the guide has moved.
        Assert.Equal(new[] { "tutorial start", "tutorial cow", "tutorial camp", "tutorial end" }, levels.Select(Name));
        Assert.NotEqual(at, guide.position);
        var (cowStairs, campStairs) = (levels[1].Find("Stairs"), levels[2].Find("Stairs"));
        var says = levels[2].Find("Guide").transform.Find("Says").GetComponent<TextMeshProUGUI>();
        var text = says.text;
        // Milking the cow alone does not show the stairs; walking on does.
        host.Do("interact 60");
        Assert.False(cowStairs.activeSelf);
        host.Do("right 35");
        Assert.True(cowStairs.activeSelf);

        // Jumps, milking and cheese-making on the way to the camp.
        foreach (var command in new[] { "right jump 30", "right 5", "right jump 30", "right jump 30", "right 40", "interact 60", "right 30", "interact 60" })
            host.Do(command);
        Assert.False(campStairs.activeSelf);
        // After waiting, the camp's stairs, the inventory button and the camp state are active,
        // and the guide's text has changed.
        host.Do("wait 200");
        Assert.True(campStairs.activeSelf && InventoryButtonController.Instance.gameObject.activeSelf && Play.Cat.IsAtCamp);
        Assert.NotEqual(text, says.text);
        foreach (var command in new[] { "right 20", "right jump 30", "right jump 30", "right jump 30" })
            host.Do(command);
        Assert.False(Play.Cat.IsAtCamp);
        // Finishing the tutorial marks it done and returns to scene 0.
        host.Do("right 100");
        Assert.True(PersistentDataManager.Instance.TutorialDone);
        Assert.Equal(0, SceneManager.activeSceneIndex);
    }

    [Fact]
    public void J19_Parallax()
    {
        var host = Play.Start();
        // Sorted by name so that each layer lines up with its factor in the check below.
        var layers = UnityEngine.Object.FindObjectsOfType<ParallaxBackground>().OrderBy(l => l.name).ToArray();
        var camera = UnityEngine.Object.FindObjectsOfType<Camera>()[0].transform;
        float[] X() => layers.Select(l => l.transform.position.x).ToArray();
        var (before, from) = (X(), camera.position.x);
        host.Do("right 20");
        var moved = camera.position.x - from;
        Assert.True(moved > 1);
        var after = X();
        // Each layer moves against the camera by its factor (0.2, 0.5 or 0.8) of the camera's
        // movement.
        for (int i = 0; i < 3; i++) Assert.Equal(before[i] - new[] { 0.2f, 0.5f, 0.8f }[i] * moved, after[i], 3);
        host.Visit("fight");
        // After teleporting to another level, every layer is recentred on the camera.
        Assert.All(X(), x => Assert.Equal(camera.position.x, x, 4));

        // 640 by 360 pixels at 16 pixels per unit makes a sprite of 40 by 22.5 units.
        var wide = Sprite.Create(new Texture2D(640, 360), new Rect(0, 0, 640, 360), new Vector2(0.5f, 0.5f), 16);
        layers[0].With(("backgroundWidth", 60f)).ChangeSprite(wide);
        var renderer = layers[0].GetComponent<SpriteRenderer>();
        // The width comes from backgroundWidth (60) and the height from the sprite (360 / 16 =
        // 22.5).
        Assert.Equal((wide, new Vector2(60, 22.5f)), (renderer.sprite, renderer.size));
    }

    [Fact]
    public void J20_HookPointLook()
    {
        var host = Play.Start();
        var material = Named<SpriteRenderer>(host.Visit("gap"), "Hook Point").material;
        // Expected radius is 5 / 20 - 0.02.
        Assert.Equal(5 / 20f - 0.02f, material.GetFloat("_Radius"), 5);
        host.Do("right 10");
        // The material follows the cat's current position.
        Assert.Equal(Play.Cat.RigidBody.position, (Vector2)material.GetVector("_PlayerPosition"));
    }

    [Fact]
    public void LevelConstraintsFilterTheNextLevel()
    {
        Play.Start();
        var manager = LevelManager.Instance;
        var presets = Host.Get<LevelPreset[]>(manager, "levelPresetsArray");
        var flags = BindingFlags.Instance | BindingFlags.NonPublic;
        LevelPreset Preset(string name) => presets.First(p => p.Prefab.name == name);
        var filter = typeof(LevelManager).GetMethod("GetLevelsWithContraints", flags);
        string[] Pass(params string[] rules) => ((LevelPreset[])filter.Invoke(manager,
            new object[] { rules.Select(r => Host.Get<LevelConstraint>(manager, r)).ToArray() })).Select(p => p.Prefab.name).OrderBy(n => n).ToArray();
        string[] All(params string[] except) => presets.Select(p => p.Prefab.name).Except(except).OrderBy(n => n).ToArray();

        // The start check lets through every level except home.
        Assert.Equal(All("home"), Pass("notStartCheck"));

        // After a camp only a connector may follow; after a meadow, anything but a connector.
        manager.SpawnLevel(Preset("camp"));
        Assert.Equal(new[] { "connector" }, Pass("connectorCheck"));
        manager.SpawnLevel(Preset("meadow"));
        Assert.Equal(All("connector"), Pass("connectorCheck"));

        // 10 expected seconds since the camp: no camp yet; 20: only levels that stay under 25; 28: only a camp.
        Assert.Equal(All("camp"), Pass("campCheck"));
        manager.SpawnLevel(Preset("ridge"));
        Assert.Equal(new[] { "connector", "home" }, Pass("campCheck"));
        manager.SpawnLevel(Preset("fight"));
        Assert.Equal(new[] { "camp" }, Pass("campCheck"));

        // Overriding the targeted height tests the vertical filter without a long run of levels.
        var height = typeof(LevelManager).GetField("targetedHeightOverride", flags);
        height.SetValue(manager, manager.InstantiatedLevels[^1].GetEndPosition().y + 10);
        // A target 10 above the last end excludes the cliff; 10 below excludes the ridge.
        Assert.Equal(All("cliff"), Pass("yLevelCheck"));
        height.SetValue(manager, manager.InstantiatedLevels[^1].GetEndPosition().y - 10);
        Assert.Equal(All("ridge"), Pass("yLevelCheck"));

        // Every level was used 10 levels ago and the camp 9, so the break check removes only the
        // camp.
        foreach (var preset in presets) preset.UsedAgoCounter = 10;
        Preset("camp").UsedAgoCounter = 9;
        Assert.Equal(All("camp"), Pass("levelBreakCheck"));
        // The break check would leave nothing after the camp check: it is skipped.
        Assert.Equal(new[] { "camp" }, Pass("campCheck", "levelBreakCheck"));
    }
}
