/// <summary>
/// An InventoryController subtype with no members of its own.
/// </summary>
public class PersistentInventoryController : InventoryController
{
}
