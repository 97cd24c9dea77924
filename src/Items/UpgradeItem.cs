/*
 * An upgrade's level is the number of its copies in the owning inventory. Buying at home adds
 * another copy and removes coins from the persistent inventory, with the price indexed by the
 * current level. GetCurrentValue returns the value for the owned level. The item stacks by ID,
 * shows its count against MaxItemAmount, and saves as one counted record per ID.
 */
using System.Collections.Generic;
using System.Linq;
using Zenvarex.Entites.Player;
using Zenvarex.Items.Interfaces;
using UnityEngine;

[CreateAssetMenu(menuName = "Zenvarex/Items/Upgrade")]
public class UpgradeItem : InventoryItem, IStackableItem, IUsableItem, IOptimizedSaveableItem
{
    /// <summary>
    /// Parallel tables by level. With prices {10, 25} and values {1.2, 1.5}, owning one copy gives
    /// value 1.2 and the next copy costs 25; owning two offers no further upgrade.
    /// </summary>
    [SerializeField] private int[] prices;
    [SerializeField] private float[] values;
    [SerializeField, TextArea]
    private string description;

    public override InventoryItem GetInstance()
    {
        // The arrays are assigned by reference, so every instance shares one price table and one
        // value table.
        var instance = base.GetInstance() as UpgradeItem;
        instance.prices = prices;
        instance.values = values;
        instance.description = description;

        return instance;
    }

    #region Stackable Item Implementation
    public string GetItemStackingKey(bool atHome) => ItemID;
    public int[] GetItemOrderingKey(bool atHome) => System.Array.Empty<int>();

    public override ItemRenderData GetRenderData(int stackSize)
    {
        var data = base.GetRenderData(stackSize);
        var baseTooltip = data.DynamicTooltip;
        
        data.RenderOrder = (int)ItemRenderOrders.UpgradeItems;
        data.Number = $"{stackSize}/{MaxItemAmount}";
        
        data.DynamicTooltip = () =>
        {
            string tooltip = baseTooltip();
            if (description is not null && description.Length > 0)
                tooltip += '\n' + description;
            // The next price is shown only while the price table has an entry for the current
            // count.
            var count = InventoryController.GetItemsWithID(ItemID).Count();
            if (prices.Length > count)
                tooltip += $"\nClick to upgrade for <color={TooltipScript.AccentColor}>{prices[count]}</color> coins";
            return tooltip;
        };
        
        return data;
    }
    #endregion
    
    #region Item Use Implementation
    void IUsableItem.ItemAtDadventureOnUse(PlayerController player)
    {
    }

    bool IUsableItem.ItemAtDadventureUseCondition(PlayerController player) => false;


    /// <summary>
    /// Relies on ItemAtHomeUseCondition having passed. The coin list is captured before the new
    /// copy is added, and the first price coins in it are force-deleted from the persistent
    /// inventory.
    /// </summary>
    void IUsableItem.ItemAtHomeOnUse(PlayerController player)
    {
        var coins = InventoryController.GetItemsWithID("coin");
        var count = InventoryController.GetItemsWithID(ItemID).Count();
        var price = prices[count];
        InventoryController.AddItem(GetInstance());
        for (int i = 0; i < price; i++)
            PersistentDataManager.InventoryController.ForceDeleteItem(coins[i]);
        PersistentDataManager.InventoryGUIController.RefreshGUI();
    }

    bool IUsableItem.ItemAtHomeUseCondition(PlayerController player)
    {
        // Rejects when there is no inventory or it cannot take another copy, when every price
        // level is bought, or when fewer coins are held than the next price.
        if (InventoryController?.CanAddItem(ItemPresetsGallery.GetItemExample(ItemID)) != true)
            return false;
        var coins = InventoryController.GetItemsWithID("coin");
        var count = InventoryController.GetItemsWithID(ItemID).Count();
        if (prices.Length <= count)
            return false;
        var price = prices[count];
        if (coins.Count() < price)
            return false;
        return true;
    }
    #endregion

    /// <summary>
    /// Level n (n copies owned) maps to values[n - 1], so at least one copy must be present.
    /// </summary>
    public float GetCurrentValue()
    {
        var itemAmount = InventoryController.GetItemsWithID(ItemID).Count();
        return values[itemAmount - 1];
    }

    public PrimitiveItem ToPrimitiveItemOptimized(List<IOptimizedSaveableItem> toSave)
    {
        var item = toSave.First().ToPrimitiveItem();
        item.IsOptimizedSave = true;
        item["count"] = toSave.Count;
        return item;
    }

    public List<InventoryItem> GetInstancesUsingOptimizedPrimitive(PrimitiveItem primitive)
    {
        var preset = GetInstanceUsingPrimitive(primitive);
        return Enumerable.Range(0, (int) primitive["count"]).Select(_ => preset.GetInstance()).ToList();
    }

    public string GetSaveOptimizingGroupingKey()
    {
        return ItemID;
    }

    public InventoryItem GetInstanceUsingPrimitive(PrimitiveItem primitive)
    {
        return GetInstance();
    }

    public PrimitiveItem ToPrimitiveItem()
    {
        return new PrimitiveItem(ItemID, GetType());
    }
}
