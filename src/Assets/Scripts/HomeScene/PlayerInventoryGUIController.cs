/*
 * Inventory GUI bound on Start to the player singleton's inventory item list, then redrawn, with
 * at-home stacking turned off.
 */
using Zenvarex.Entites.Player;
using UnityEngine;

public class PlayerInventoryGUIController : InventoryGUIController
{
    protected override bool UseAtHomeStacking => false;

    protected override void Start()
    {
        SetItemsListReference(PlayerController.Instance.InventoryController.InventoryItems);
        RefreshGUI();
    }
}
