/// <summary>
/// Named ordering categories for item rendering, valued 0 to 3 in declaration order.
/// </summary>
public enum ItemRenderOrders
{
    Default,
    UpgradeItems,
    SecondChanceAmulet,
    Money
}
