/*
 * Holds a list of item instances and routes additions and removals through overridable checks.
 * AddItem and DeleteItem call the Can- check first and then the Force- method, so subclasses can
 * change the rules or the storage separately. Adding also records this controller as the item's
 * owner.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class InventoryController: MonoBehaviour
{
    protected List<InventoryItem> inventoryItems = new List<InventoryItem>();


    public IReadOnlyList<InventoryItem> InventoryItems => inventoryItems;

    public virtual bool AddItem(InventoryItem addedItem)
    {
        if (CanAddItem(addedItem)) {
            ForceAddItem(addedItem);
            return true;
        }
        return false;
    }

    public virtual void ForceAddItem(InventoryItem addedItem)
    {
        inventoryItems.Add(addedItem);
        addedItem.SetOwnership(this);
    }


    /// <summary>
    /// Limits the number of copies per ItemID. With MaxItemAmount 3 and three items of that ID
    /// already held, a fourth is refused, and a value of zero or below means there is no limit.
    /// </summary>
    public virtual bool CanAddItem(InventoryItem addedItem)
    {
        int count = inventoryItems.Count(item => item.ItemID == addedItem.ItemID);
        if (addedItem.MaxItemAmount > 0 && count >= addedItem.MaxItemAmount) return false;
        return true;
    }


    public virtual bool CanDeleteItem(InventoryItem deletedItem)
    {
        // Matches by instance, so another item with the same ID does not count.
        if (!inventoryItems.Contains(deletedItem)) return false;

        return true;
    }


    public virtual bool DeleteItem(InventoryItem deletedItem)
    {
        if (!CanDeleteItem(deletedItem)) return false;

        ForceDeleteItem(deletedItem);
        return true;
    }

    public virtual void ForceDeleteItem(InventoryItem deletedItem)
    {
        inventoryItems.Remove(deletedItem);
    }


    public void DeleteAllItems()
    {
        inventoryItems.Clear();
    }


    public List<InventoryItem> GetItemsWithID(string itemID)
    {
        return inventoryItems.Where(item => item.ItemID == itemID).ToList();
    }
}
