/*
 * Runs an item's use action only when its matching condition holds for the player, with separate
 * condition and action pairs for home and Dadventure.
 */
using Zenvarex.Entites.Player;

namespace Zenvarex.Items.Interfaces
{
    public interface IUsableItem
    {
        protected bool ItemAtDadventureUseCondition(PlayerController player);
        protected void ItemAtDadventureOnUse(PlayerController player);

        protected bool ItemAtHomeUseCondition(PlayerController player);
        protected void ItemAtHomeOnUse(PlayerController player);
        /// <summary>
        /// Implementers supply the protected hooks, and callers reach these default methods through
        /// an IUsableItem reference.
        /// </summary>
        public void UseItemAtDadventure(PlayerController player)
        {
            if (ItemAtDadventureUseCondition(player))
            {
                ItemAtDadventureOnUse(player);
            }
        }

        public void UseItemAtHome(PlayerController player)
        {
            if (ItemAtHomeUseCondition(player))
            {
                ItemAtHomeOnUse(player);
            }
        }
    }
}
