/*
 * A stackable herb that carries a configured cheese value multiplier, copies it into each instance
 * and shows it in its tooltip.
 */
using Zenvarex.Items.Interfaces;
using UnityEngine;

[CreateAssetMenu(menuName = "Zenvarex/Items/Herb")]
public class HerbItem : InventoryItem, ICheeseEnhancer, IStackableItem
{ 
    public float CheeseValueMultiplier => cheeseValueMultiplier;
    
    [SerializeField] private float cheeseValueMultiplier;

    /// <summary>
    /// Copies the multiplier so each instance keeps the preset's value.
    /// </summary>
    public override InventoryItem GetInstance()
    {
        var instance = base.GetInstance() as HerbItem;
        instance.cheeseValueMultiplier = cheeseValueMultiplier;
        return instance;
    }

    public string GetItemStackingKey(bool atHome) => ItemID;

    public int[] GetItemOrderingKey(bool atHome) => System.Array.Empty<int>();
    
    public override ItemRenderData GetRenderData(int stackSize)
    {
        var data = base.GetRenderData(stackSize);

        var basicTooltip = data.DynamicTooltip;
        data.DynamicTooltip = () =>
        {
            // Displays the stored multiplier plus 1, so a stored 0.5 reads as 1.5.
            return basicTooltip() + $"\nCheese value multiplier: <color={TooltipScript.AccentColor}>{cheeseValueMultiplier + 1f}</color>";
        };
        
        return data;
    }
}
