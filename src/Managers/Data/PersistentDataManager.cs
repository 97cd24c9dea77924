/*
 * A singleton kept across scene loads that owns the home inventory and its save file. On Start it
 * loads the JSON save and loads scene 1 if the tutorial is unfinished and this is not the tutorial
 * level. It then adds one of each listed starting item that is missing, and saves on application
 * quit. Saving writes one record per ordinary saveable item and one counted record per group of
 * optimized items; loading clears the inventory and rebuilds it from those records.
 */
using System;
using System.IO;
using System.Linq;
using Zenvarex.Items.Interfaces;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PersistentDataManager : MonoBehaviour
{
    public static PersistentDataManager Instance { get; private set; }

    public bool JsonPrettyPrint => jsonPrettyPrint;

    [Header("References")]
    [SerializeField] private InventoryController inventoryController;
    /// <summary>
    /// Not serialized; it is provided through SetGUIController and used by Start and Load to
    /// refresh the display, so it must be set before Start runs.
    /// </summary>
    private InventoryGUIController inventoryGUIController;
    [Header("Options")]
    [SerializeField] private string[] atLeastOneAtStartItems;
    [Header("Saving")]
    [SerializeField] private bool jsonPrettyPrint = true;
    [SerializeField] private string saveFileRelativePath = "save.oomsave";
    public bool TutorialDone;

    public static InventoryController InventoryController => Instance.inventoryController;
    public static InventoryGUIController InventoryGUIController => Instance.inventoryGUIController;
    
    private string saveFilePath => Path.Combine(Application.persistentDataPath, saveFileRelativePath);

    private void Awake()
    {
        // A second copy destroys itself, so the first instance, kept across scene loads, stays the
        // one Instance refers to.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        Load();
        if (!TutorialDone && !LevelManager.Instance.IsTutorial)
            SceneManager.LoadScene(1);

        foreach (string itemID in atLeastOneAtStartItems)
        {
            if (inventoryController.GetItemsWithID(itemID).Count() == 0)
                inventoryController.AddItem(ItemPresetsGallery.GetItem(itemID));
            inventoryGUIController.RefreshGUI();
        }
    }

    private void OnApplicationQuit()
    {
        Save();
    }

    [ContextMenu("Save")]
    public void Save()
    {
        SaveData saveData = new SaveData();

        // Items that implement both interfaces are left out here and saved only through the
        // grouped path below; items that implement neither are not saved.
        var saveableItems = InventoryController.InventoryItems.Where(item => item is ISaveableItem and not IOptimizedSaveableItem);
        var saveableData = saveableItems.Select(item => ((ISaveableItem) item).ToPrimitiveItem());
        // Each group of optimized items with the same key becomes one record built by its first
        // member; for example, 250 coins become one record with count 250.
        saveableData = saveableData.Concat(
            InventoryController.InventoryItems.Where(item => item is IOptimizedSaveableItem).Select(item => (IOptimizedSaveableItem) item)
                               .GroupBy(saveable => saveable.GetSaveOptimizingGroupingKey(),
                                        saveable => saveable,
                                        (_, saveables) => saveables.First().ToPrimitiveItemOptimized(saveables.ToList()))
                               .ToList());
        saveData.Items = saveableData.ToArray();
        saveData.tutorialDone = TutorialDone;
        
        SaveToFile(saveData, saveFilePath);
    }

    [ContextMenu("Load")]
    public void Load()
    {
        var saveData = GetSaveData(saveFilePath);
        // A missing or unreadable file leaves the current inventory and the tutorial flag
        // untouched.
        if (saveData == null)
            return;

        SaveData loadedSaveData = saveData.Value;
        TutorialDone = loadedSaveData.tutorialDone;

        // Cleared first so the loaded items replace the existing ones instead of joining them.
        InventoryController.DeleteAllItems();

        // Each record is turned back into items by the preset gallery's example for its ID;
        // optimized records expand into "count" items each.
        var deserializedItems = loadedSaveData.Items.Where(primitive => primitive.IsOptimizedSave == false)
                                              .Select(primitive =>
                                                          ((ISaveableItem)
                                                              ItemPresetsGallery.GetItemExample(primitive.ItemID))
                                                          .GetInstanceUsingPrimitive(primitive));
        deserializedItems = deserializedItems.Concat(
            loadedSaveData.Items.Where(primitive => primitive.IsOptimizedSave)
                          .Select(primitive =>
                                      ((IOptimizedSaveableItem)
                                          ItemPresetsGallery.GetItemExample(primitive.ItemID))
                                      .GetInstancesUsingOptimizedPrimitive(primitive))
                          .SelectMany(x => x));
        // ToList evaluates the deferred queries fully before any item is added.
        deserializedItems.ToList().ForEach(item => InventoryController.ForceAddItem(item));

        inventoryGUIController.RefreshGUI();
    }

    /// <summary>
    /// Returns null for a missing file or a deserialization error, logging each case instead of
    /// throwing.
    /// </summary>
    private SaveData? GetSaveData(string path)
    {
        if (!File.Exists(path))
        {
            Debug.LogWarning($"File not found at path {path}");
            return null;
        }

        try
        {
            return JsonUtility.FromJson<SaveData>(File.ReadAllText(path));
        }
        catch (Exception ex)
        {
            Debug.LogError($"Error deserializing file at path {path}: {ex}");
            return null;
        }
    }

    /// <summary>
    /// Overwrites the file with the whole save; on any write error it logs and returns false.
    /// </summary>
    private bool SaveToFile(SaveData saveData, string path)
    {
        try
        {
            File.WriteAllText(path, JsonUtility.ToJson(saveData, jsonPrettyPrint));
            return true;
        }
        catch (Exception ex)
        {
            Debug.LogError($"Failed to save to {path} : {ex}");
            return false;
        }
    }

    public void SetGUIController(InventoryGUIController controller)
    {
        inventoryGUIController = controller;
    }
}
