/*
 * Contract for items that report whether they can become cheese and produce that cheese.
 */
namespace Zenvarex.Items.Interfaces
{
    public interface ICheeseTransformable
    {
        CheeseItem GetCheese();

        bool CanBeTransformedIntoCheese { get; }
    }
}
