/*
 * Extends saving so grouped items pack into one primitive and unpack into several instances,
 * grouped by a key string.
 */
using System.Collections.Generic;

namespace Zenvarex.Items.Interfaces
{
    public interface IOptimizedSaveableItem : ISaveableItem
    {
        PrimitiveItem ToPrimitiveItemOptimized(List<IOptimizedSaveableItem> toSave);
        List<InventoryItem> GetInstancesUsingOptimizedPrimitive(PrimitiveItem primitive);
        string GetSaveOptimizingGroupingKey();
    }
}
