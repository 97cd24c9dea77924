/*
 * Contract for items that receive a section-traversed notification.
 */
namespace Zenvarex.Items.Interfaces
{
    public interface ISpoilableItem
    {
        void OnSectionTraversed();
    }
}
