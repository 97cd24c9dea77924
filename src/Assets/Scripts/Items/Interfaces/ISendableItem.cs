/*
 * Declares flags and try-methods for sending an item home, normally or on death.
 */
namespace Zenvarex.Items.Interfaces
{
    public interface ISendableItem
    {
        bool CanSendToHome { get; }
        bool CanSendToHomeOnDeath { get; }
        public bool TrySendToHome();

        public bool TrySendToHomeOnDeath();
    }
}
