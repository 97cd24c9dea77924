/*
 * Items supply stacking and ordering keys, which may differ at home.
 */
namespace Zenvarex.Items.Interfaces
{
    public interface IStackableItem
    {
        string GetItemStackingKey(bool atHome);
        int[] GetItemOrderingKey(bool atHome);
    }
}
