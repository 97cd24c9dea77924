/*
 * Keeps one persistent instance that maps each configured preset's ItemID to that preset, so other
 * code can fetch items by ID through static calls.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ItemPresetsGallery : MonoBehaviour
{
    private static ItemPresetsGallery instance;

    [SerializeReference] private InventoryItem[] items;

    private Dictionary<string, InventoryItem> idDictionary;


    private void Awake()
    {
        if (instance != null && instance != this) {
            Destroy(this.gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(this.gameObject);

        // Duplicate IDs make ToDictionary throw, and an unknown ID passed later makes the lookups
        // throw.
        idDictionary = items.ToDictionary(
            item => item.ItemID,
            item => item
        );
    }


    public static InventoryItem GetItem(string itemID)
    {
        return instance.idDictionary[itemID].GetInstance();
    }
    
    
    /// <summary>
    /// Returns the shared preset itself rather than a copy.
    /// </summary>
    public static InventoryItem GetItemExample(string itemID)
    {
        return instance.idDictionary[itemID];
    }
}
