/*
 * Animal that gives the player one milk item per successful interaction and turns inactive once it
 * has been milked maxMilkCount times. It is offered only to players whose inventory can take the
 * milk item. The inventory GUI is refreshed after every attempt, whether the item was added or
 * not.
 */
using Zenvarex.Entites.Player;
using UnityEngine;

public class CattleController : InteractableElement
{
    [Header("Cattle")]
    [SerializeField] private int maxMilkCount;
    [SerializeField] private string milkItem;
    /// <summary>
    /// Counts only interactions where AddItem succeeded, and with maxMilkCount 0 the element is
    /// never active.
    /// </summary>
    private int timesMilked;

    protected override bool ElementActiveCondition()
    {
        if (!base.ElementActiveCondition())
        {
            return false;
        }

        if (timesMilked >= maxMilkCount)
        {
            return false;
        }

        return true;
    }
    protected override void OnInteraction(PlayerController player)
    {
        // A failed add leaves the count unchanged, so a full inventory uses up no milkings.
        if (player.InventoryController.AddItem(ItemPresetsGallery.GetItem(milkItem)))
        {
            timesMilked++;
        }

        player.InventoryGUIController.RefreshGUI();
    }
    
    protected override bool ProcessedPlayerCondition(PlayerController player)
    {
        if (!base.ProcessedPlayerCondition(player))
        {
            return false;
        }

        return true;
    }
    protected override bool SearchPlayerCondition(PlayerController player)
    {
        if (!base.SearchPlayerCondition(player))
        {
            return false;
        }

        if (!player.InventoryController.CanAddItem(ItemPresetsGallery.GetItemExample(milkItem)))
        {
            return false;
        }

        return true;
    }
}
