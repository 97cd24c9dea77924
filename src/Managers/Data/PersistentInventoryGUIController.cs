/// <summary>
/// Inventory GUI bound to the persistent data manager's inventory list, using home stacking rules.
/// </summary>
public class PersistentInventoryGUIController : InventoryGUIController
{
    protected override bool UseAtHomeStacking => true;
    
    protected override void Start()
    {
        SetItemsListReference(PersistentDataManager.InventoryController.InventoryItems);
        PersistentDataManager.Instance.SetGUIController(this);
        RefreshGUI();
    }
}
