/*
 * Two-way conversion between an inventory item and its primitive save form.
 */
namespace Zenvarex.Items.Interfaces
{
    public interface ISaveableItem
    {
        PrimitiveItem ToPrimitiveItem();
        InventoryItem GetInstanceUsingPrimitive(PrimitiveItem primitive);
    }
}
