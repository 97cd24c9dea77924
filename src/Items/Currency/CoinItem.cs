/*
 * Coins stack by item ID with no ordering key and show abbreviated counts. They are saved as one
 * record per grouping key that stores how many coins to rebuild.
 */
using System;
using Zenvarex.Items.Interfaces;
using System.Collections.Generic;
using System.Linq;
using Zenvarex.Entites.Player;
using UnityEngine;

[CreateAssetMenu(menuName = "Zenvarex/Items/Coin")]
public class CoinItem : InventoryItem, IStackableItem, IOptimizedSaveableItem
{
    public string GetItemStackingKey(bool atHome) => ItemID;

    public int[] GetItemOrderingKey(bool atHome) => Array.Empty<int>();

    public override ItemRenderData GetRenderData(int stackSize)
    {
        var data = base.GetRenderData(stackSize);
        data.RenderOrder = (int)ItemRenderOrders.Money;
        // A million or more becomes a short decimal with "M", a thousand or more one with "K". For
        // example, 1500 → "1.5K", 12345 → "12." trimmed to "12K", and 2000000 → "2M". Smaller
        // counts keep the base number.
        if (stackSize >= 1000000)
        {
            var number = (stackSize / 1000000f).ToString();
            data.Number = number[..Mathf.Min(3, number.Length)].TrimEnd('.', ',') + "M";
        }
        else if (stackSize >= 1000)
        {
            var number = (stackSize / 1000f).ToString();
            data.Number = number[..Mathf.Min(3, number.Length)].TrimEnd('.', ',') + "K";
        }
        
        return data;
    }
    
    public PrimitiveItem ToPrimitiveItem()
    {
        return new PrimitiveItem(ItemID, GetType());
    }
    public InventoryItem GetInstanceUsingPrimitive(PrimitiveItem primitive)
    {
        return GetInstance();
    }

    /// <summary>
    /// Takes the first coin's record and adds the group size under "count"; toSave must be
    /// non-empty, since First throws otherwise.
    /// </summary>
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
        // Expands the record back into "count" separate coin instances cloned from one preset.
        return Enumerable.Range(0, (int) primitive["count"]).Select(_ => preset.GetInstance()).ToList();
    }

    public string GetSaveOptimizingGroupingKey()
    {
        return ItemID;
    }
}
