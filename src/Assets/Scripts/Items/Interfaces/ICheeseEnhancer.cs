/*
 * Contract that exposes a read-only multiplier for cheese value.
 */
namespace Zenvarex.Items.Interfaces
{
    public interface ICheeseEnhancer
    {
        float CheeseValueMultiplier { get; }
    }
}
