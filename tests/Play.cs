using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Zenvarex.Entites.Player;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as example/ does, in a temporary persistentDataPath, with a save whose tutorial is done unless told otherwise.</summary>
public static class Play
{
    /// <summary>
    /// Kept so each Start deletes the previous run's directory before making a new one.
    /// </summary>
    public static string DataPath { get; private set; }

    public static Host Start(bool tutorialDone = true, string save = null)
    {
        if (DataPath != null) Directory.Delete(DataPath, true);
        DataPath = Path.Combine(Path.GetTempPath(), "cheese-cat-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataPath);
        // The game reads its data path from CHEESE_CAT_DATA.
        Environment.SetEnvironmentVariable("CHEESE_CAT_DATA", DataPath);
        // A save is written only when one is given or the tutorial counts as done, so tutorialDone
        // false with no save leaves no file.
        if (save != null || tutorialDone) File.WriteAllText(SaveFile, save ?? "{\"tutorialDone\":true,\"Items\":[]}");
        return new Host();
    }

    public static string SaveFile => Path.Combine(DataPath, "save.oomsave");

    public static PlayerController Cat => PlayerController.Instance;

    /// <summary>Spawns the named trail level next and puts the cat on its start, (x, y) from the start cell's corner.</summary>
    public static LevelScript Visit(this Host host, string level, float x = 1.5f, float y = 1.4f)
    {
        var manager = LevelManager.Instance;
        // The preset is picked by prefab name. An unknown name makes First() throw.
        manager.SpawnLevel(Host.Get<LevelPreset[]>(manager, "levelPresetsArray").First(p => p.Prefab.name == level));
        // The level just spawned is the last in InstantiatedLevels.
        var script = manager.InstantiatedLevels[^1];
        Cat.RigidBody.position = script.GetStartPosition() + new Vector2(x, y);
        // Velocity is cleared so the placement carries no momentum, then two frames let it settle.
        Cat.RigidBody.velocity = Vector2.zero;
        host.Frames(2);
        return script;
    }

    /// <summary>A child object, by name.</summary>
    public static GameObject Find(this Component parent, string name) =>
        parent.transform.Cast<Transform>().First(t => t.name == name).gameObject;

    /// <summary>
    /// The bag GUI is refreshed so slot commands see the new item.
    /// </summary>
    public static InventoryItem Give(string itemID)
    {
        var item = ItemPresetsGallery.GetItem(itemID);
        Cat.InventoryController.ForceAddItem(item);
        Cat.InventoryGUIController.RefreshGUI();
        return item;
    }
}
