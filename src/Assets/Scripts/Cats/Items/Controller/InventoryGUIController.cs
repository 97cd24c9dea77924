/*
 * Draws an inventory list, held by reference, into a pool of slot objects with one slot per stack.
 * SetItemsListReference must be called before RefreshGUI. RefreshGUI groups items by stacking key
 * and picks the top item of each group by descending ordering key. It then sorts the stacks by
 * render order, grows or shrinks the slot pool to match, and hands each slot its item and count.
 * Open and Close toggle the slot root and the button icon, and Close notifies every slot first.
 */
using System.Collections.Generic;
using System.Linq;
using Zenvarex.Items.Interfaces;
using UnityEngine;
using UnityEngine.UI;

public abstract class InventoryGUIController : MonoBehaviour
{
    [Header("Inventory button icon")]
    [SerializeField] protected Image inventoryButtonImage;
    [SerializeField] protected Sprite inventoryOpenIconSprite;
    [SerializeField] protected Sprite inventoryClosedIconSprite;

    [Header("Inventory slots")]
    [SerializeField] protected Transform inventoryRootTransform;
    [SerializeField] protected GameObject slotPrefab;

    private List<GameObject> slots = new List<GameObject>();
    /// <summary>
    /// Only the reference is stored, so RefreshGUI sees whatever the list holds at the time it is
    /// called.
    /// </summary>
    private IReadOnlyList<InventoryItem> items;

    
    protected abstract bool UseAtHomeStacking { get; }
    protected abstract void Start();
    
    public bool IsInventoryOpen { get; private set; }


    [ContextMenu("RefreshGUI")]
    public void RefreshGUI()
    {
        List<(InventoryItem, int)> stackedItems = items
            .GroupBy(
                item => {
                    // Unity instance IDs are unique per object, so each non-stackable item forms
                    // its own group of one.
                    if (item is not IStackableItem stackableItem) return item.GetInstanceID().ToString();
                    return stackableItem.GetItemStackingKey(UseAtHomeStacking);
                },
                item => item,
                (key, groupedItems) => {
                    IOrderedEnumerable<InventoryItem> ordered = groupedItems
                        .OrderByDescending(item => {
                            if (item is not IStackableItem stackableItem) return 0;
                            // The first element of the ordering key is the primary sort; an empty
                            // key gives the default value.
                            return stackableItem.GetItemOrderingKey(UseAtHomeStacking).FirstOrDefault();
                        });
                    
                    IEnumerable<InventoryItem> stackablesOnly = groupedItems
                        .Where(item => item is IStackableItem);

                    // This is the number of key positions to compare, taken from the longest key
                    // among the group's stackables. For example, keys [3,1] and [3] give 2, so one
                    // tiebreak on index 1 is added.
                    int iterLength = stackablesOnly.Count() == 0
                        ? 0
                        : stackablesOnly.Max(item => (item as IStackableItem).GetItemOrderingKey(UseAtHomeStacking).Length);
                    for (int i = 1; i < iterLength; i++) {
                        // Each lambda must capture its own copy of the index, because the query
                        // runs only after the loop has finished.
                        int index = i;
                        ordered = ordered
                            .ThenByDescending(item => {
                                if (item is not IStackableItem stackableItem) return 0;
                                return stackableItem.GetItemOrderingKey(UseAtHomeStacking).ElementAtOrDefault(index);
                            });
                    }
                    // The highest-ordered item represents the stack, and the group size becomes
                    // its displayed count.
                    return (
                        ordered.First(),
                        groupedItems.Count()
                    );
                }
            )
            .OrderByDescending(
                pair => pair.Item1.GetRenderData(pair.Item2).RenderOrder
            )
            .ToList();

        // Slots past the stack count are destroyed. ToList snapshots them first, so removing from
        // slots inside ForEach is allowed.
        slots.Skip(stackedItems.Count())
            .ToList()
            .ForEach(slot => {
                Destroy(slot);
                slots.Remove(slot);
            });


        // After the trim above, slots.Count never exceeds the stack count, so the range is never
        // negative and only the missing slots are added.
        slots.AddRange(
            Enumerable.Range(0, stackedItems.Count - slots.Count)
                .Select(
                    item => Instantiate(slotPrefab, inventoryRootTransform, false)
                )
        );

        // Both lists now have equal length, so Zip pairs every stack with exactly one slot, in
        // sorted order.
        stackedItems.Zip(slots,
                (stackedItem, slot) => {
                    return (stackedItem.Item1, stackedItem.Item2, slot);
                }
            )
            .ToList()
            .ForEach(stack => {
                var slotController = stack.Item3.GetComponent<ItemSlotController>();
                slotController.SetCorrespondingItem(stack.Item1);
                slotController.SetDisplayedNumber(stack.Item2);
                slotController.RefreshGUI();
            });
    }


    public void SetItemsListReference(IReadOnlyList<InventoryItem> items)
    {
        this.items = items;
    }


    public void Close()
    {
        // Slots are told the inventory closed before the root object is hidden.
        slots.Select(slot => slot.GetComponent<ItemSlotController>())
            .ToList()
            .ForEach(
                slot => { slot.OnInventoryClosed(); }
            );

        IsInventoryOpen = false;
        inventoryButtonImage.sprite = inventoryClosedIconSprite;
        inventoryRootTransform.gameObject.SetActive(false);
    }


    public void Open()
    {
        IsInventoryOpen = true;
        inventoryButtonImage.sprite = inventoryOpenIconSprite;
        inventoryRootTransform.gameObject.SetActive(true);
    }
}
