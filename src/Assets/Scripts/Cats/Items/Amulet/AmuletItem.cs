/*
 * A scriptable inventory item that saves as a primitive holding only its ID and type, restores as
 * an instance of this same asset, and renders with its stack count and an extended tooltip.
 */
using Zenvarex.Items.Interfaces;
using UnityEngine;

[CreateAssetMenu(menuName = "Zenvarex/Items/Amulet")]
public class AmuletItem : InventoryItem, ISaveableItem
{
    public InventoryItem GetInstanceUsingPrimitive(PrimitiveItem primitive)
    {
        // The primitive's stored data is not read; restoring always yields an instance of this
        // asset.
        return this.GetInstance();
    }

    public PrimitiveItem ToPrimitiveItem()
    {
        return new PrimitiveItem(this.ItemID, this.GetType());
    }


    public override ItemRenderData GetRenderData(int stackSize)
    {
        var baseRenderData = base.GetRenderData(stackSize);
        // The base tooltip delegate is captured before being replaced, so the new one appends to
        // it instead of calling itself.
        var baseTooltip = baseRenderData.DynamicTooltip;

        baseRenderData.RenderOrder = (int)ItemRenderOrders.SecondChanceAmulet;
        baseRenderData.Number = stackSize.ToString();
        baseRenderData.DynamicTooltip = new DynamicTooltip(
            () => {
                return baseTooltip.Invoke()
                    + "\nWill protect you from death";
            }
        );
        return baseRenderData;
    }
}
