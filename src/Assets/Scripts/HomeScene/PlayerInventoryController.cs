/*
 * Adds game-event reactions to the inventory. At a campfire, convertible items become cheese
 * items, boosted by consumed enhancer items. On death, qualifying items are sent home and the game
 * is saved. After each section, spoilable items are updated. Every forced add spawns a pickup
 * marker, so new cheeses show one too.
 */
using Zenvarex.Entites.Player;
using Zenvarex.Items.Interfaces;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerInventoryController : InventoryController
{
    [Header("Item pickup marker text")]
    [SerializeField] private Transform markerTextRoot;
    [SerializeField] private GameObject markerTextPrefab;
    public void OnCampfireUse()
    {
        // The query is lazy. It is turned into lists before cheeses are made and again before
        // deleting, so DeleteItem never runs while inventoryItems is being walked.
        var milks = inventoryItems.Where((item) => item is ICheeseTransformable milk && milk.CanBeTransformedIntoCheese).Select((item) => (ICheeseTransformable)item);
        List<CheeseItem> cheeses = milks.Select((milk) => milk.GetCheese()).ToList();
        milks.ToList().ForEach((milk) => DeleteItem((InventoryItem)milk));

        // Starts at 1, and each enhancer adds its bonus: two herbs of 0.5 give 2.0. Enhancers are
        // used up only if at least one cheese was made, and every cheese from this use gets the
        // same multiplier.
        float cheeseValueMultiplier = 1f;
        if(cheeses.Count > 0)
        {
            var herbs = inventoryItems.Where((item) => item is ICheeseEnhancer);
            herbs.ToList().ForEach((herb) => cheeseValueMultiplier += ((ICheeseEnhancer)herb).CheeseValueMultiplier);
            herbs.ToList().ForEach((herb) => DeleteItem(herb));
        }
        
        cheeses.ForEach((cheese) =>
        {
            cheese.ValueMultiplier = cheeseValueMultiplier;
            ForceAddItem(cheese);
        });

        PlayerController.Instance.InventoryGUIController.RefreshGUI();
    }

    public void OnPlayerDeath()
    {
        inventoryItems
            .Where((item) => item is ISendableItem sendableItem && sendableItem.CanSendToHomeOnDeath)
            .Select((item) => item as ISendableItem)
            .ToList()
            .ForEach((sendableItem) => sendableItem.TrySendToHomeOnDeath());

        PersistentDataManager.Instance.Save();
    }
    public void OnSectionTraversed()
    {
        inventoryItems
            .Where((item) => item is ISpoilableItem)
            .Select((item) => item as ISpoilableItem)
            .ToList()
            .ForEach((spoilableItem) => spoilableItem.OnSectionTraversed());

        PlayerController.Instance.InventoryGUIController.RefreshGUI();
    }

    public override void ForceAddItem(InventoryItem item)
    {
        base.ForceAddItem(item);
        ItemPickupMarkerText.Spawn(item.ItemName, markerTextPrefab, markerTextRoot);
    }
}
