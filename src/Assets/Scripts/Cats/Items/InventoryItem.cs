/*
 * Describes an item type as a ScriptableObject asset that holds its ID, name, sprite and
 * per-inventory limit. It produces the display data for the item and per-use copies of it.
 */
using UnityEngine;

public abstract class InventoryItem : ScriptableObject
{
    [Header("Properties")]
    [SerializeField] private string itemID;
    [SerializeField] private string itemName;
    [SerializeField] private Sprite sprite;

    [Header("Options")]
    [SerializeField] private int maxItemAmount;


    public string ItemID => itemID;
	public string ItemName => itemName;
    public int MaxItemAmount => maxItemAmount;
    public Sprite Sprite => sprite;


    protected InventoryController InventoryController { get; private set; }


	/// <summary>
	/// The number text is blank for a stack of one or less, so 1 shows a space and 5 shows "5". The
	/// tooltip is the item name in bold and enlarged.
	/// </summary>
	public virtual ItemRenderData GetRenderData(int stackSize)
	{
		return new ItemRenderData()
		{
			Sprite = sprite,
			Number = stackSize <= 1 ? " " : stackSize.ToString(),
			DynamicTooltip = new DynamicTooltip(() => {
                return $"<b><size=140%>{itemName}</size></b>";
            }),
		};
	}

    public virtual InventoryItem GetInstance()
    {
        // Creates an instance of the runtime subclass type, but only the four fields declared here
        // are copied.
        var instance = ScriptableObject.CreateInstance(this.GetType()) as InventoryItem;
        instance.itemID = itemID;
        instance.itemName = itemName;
        instance.sprite = sprite;
        instance.maxItemAmount = maxItemAmount;

        return instance;
    }


    public void SetOwnership(InventoryController controller)
    {
        this.InventoryController = controller;
    }
}
