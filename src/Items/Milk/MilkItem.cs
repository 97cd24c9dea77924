/*
 * A milk inventory item asset that can be consumed during an adventure to restore hunger and
 * health, and may map to a cheese preset by ID. GetInstance copies each serialized setting onto
 * the copy returned by the base, so the copy keeps the asset's configuration. Using the item feeds
 * and heals the player, deletes the item from the inventory, then refreshes the inventory GUI.
 */
using Zenvarex.Entites.Player;
using Zenvarex.Items.Interfaces;
using UnityEngine;

[CreateAssetMenu(menuName = "Zenvarex/Items/Milk")]
public class MilkItem : InventoryItem, ICheeseTransformable, IStackableItem, IUsableItem
{
    public bool CanBeTransformedIntoCheese => canBeTransformedIntoCheese;

    /// <summary>
    /// Preset ID that GetCheese looks up in ItemPresetsGallery; if that preset is not a CheeseItem,
    /// GetCheese returns null.
    /// </summary>
    [SerializeField] private string cheeseMadeFromThis;
    [Header("Milk")]
    [SerializeField] private bool canBeTransformedIntoCheese = true;
    [SerializeField] private float restoresHunger;
    [SerializeField] private float restoresHealth;
    [SerializeField] private bool canUse = true;

    public override InventoryItem GetInstance()
    {
        // The base copy must be a MilkItem, or the cast yields null.
        var instance = base.GetInstance() as MilkItem;
        instance.canBeTransformedIntoCheese = canBeTransformedIntoCheese;
        instance.cheeseMadeFromThis = cheeseMadeFromThis;
        instance.restoresHunger = restoresHunger;
        instance.restoresHealth = restoresHealth;
        instance.canUse = canUse;

        return instance;
    }
    
    /// <returns><c>null</c>, if item can't be transformed into cheese</returns>
    public CheeseItem GetCheese()
    {
        if (canBeTransformedIntoCheese == false)
            return null;
        
        return ItemPresetsGallery.GetItem(cheeseMadeFromThis) as CheeseItem;
    }
    
    /// <summary>
    /// Stacks by ItemID alone, so milk with the same ID stacks both at home and on an adventure.
    /// </summary>
    public string GetItemStackingKey(bool atHome) => ItemID;

    public int[] GetItemOrderingKey(bool atHome) => System.Array.Empty<int>();
    
    
    #region Item Use Implementation
    bool IUsableItem.ItemAtDadventureUseCondition(PlayerController player)
    {
        // Blocked when the item is disabled or the player is in the death state.
        if (canUse == false || player.CurrentState is PlayerDeathState)
            return false;
        
        return true;
    }
    void IUsableItem.ItemAtDadventureOnUse(PlayerController player)
    {
        player.AddHunger(restoresHunger);
        player.ApplyHeal(restoresHealth);
        // The item is deleted only after both effects are applied.
        InventoryController.DeleteItem(this);
        PlayerController.Instance.InventoryGUIController.RefreshGUI();
    }
    /// <summary>
    /// Milk is never usable at home.
    /// </summary>
    bool IUsableItem.ItemAtHomeUseCondition(PlayerController player) => false;
    void IUsableItem.ItemAtHomeOnUse(PlayerController player)
    {
    }
    #endregion
    
    public override ItemRenderData GetRenderData(int stackSize)
    {
        var data = base.GetRenderData(stackSize);
        var baseTooltip = data.DynamicTooltip;
            
        // Wraps the base tooltip delegate and appends the restore values, for example
        // "...\nHealth: 5\nHunger: 10".
        data.DynamicTooltip = () =>
        {
            return $"{baseTooltip()}\nHealth: {restoresHealth}\nHunger: {restoresHunger}";
        };
        
        return data;
    }
}
