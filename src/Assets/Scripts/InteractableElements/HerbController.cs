/*
 * One-time pickup that tries to add the herb item to the player's inventory on interaction, and
 * once that succeeds the element reports itself inactive. Players whose inventory cannot take the
 * item are rejected by the search condition. The GUI is refreshed after every attempt.
 */
using Zenvarex.Entites.Player;
using UnityEngine;

public class HerbController : InteractableElement
{
    [Header("Herb")]
    [SerializeField] private string herbItem;
    private bool isUsed;

    protected override bool ElementActiveCondition()
    {
        if (!base.ElementActiveCondition())
        {
            return false;
        }

        if (isUsed)
        {
            return false;
        }

        return true;
    }
    protected override void OnInteraction(PlayerController player)
    {
        if (player.InventoryController.AddItem(ItemPresetsGallery.GetItem(herbItem)))
        {
            // Set only when AddItem succeeds, so a failed add leaves the herb available for
            // another try.
            isUsed = true;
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

        if (!player.InventoryController.CanAddItem(ItemPresetsGallery.GetItemExample(herbItem)))
        {
            return false;
        }

        return true;
    }
}
