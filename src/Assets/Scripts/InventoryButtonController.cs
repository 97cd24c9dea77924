/*
 * Toggles the inventory window that matches the game state: the player inventory during a
 * Dadventure and the persistent one otherwise. It also makes sure both windows start closed.
 */
using Zenvarex.Entites.Player;
using UnityEngine;

public class InventoryButtonController : MonoBehaviour
{
    [SerializeField] private InventoryGUIController playerGUIInventory;
    [SerializeField] private InventoryGUIController persistentGUIInventory;

    [SerializeField] private bool turnOffAtStart;

    private bool dadventureInitialised;
    
    
    public static InventoryButtonController Instance { get; private set; }


    private void Awake()
    {
        Instance = this;
        // Deactivating the object here also skips Start and Update until the object is enabled
        // again.
        if (turnOffAtStart) gameObject.SetActive(false);
    }


    private void Start()
    {
        playerGUIInventory.Close();
        persistentGUIInventory.Close();
    }


    private void Update()
    {
        // Runs once, on the first frame the player is mid-Dadventure, and closes both windows so
        // neither stays open across the switch.
        if (dadventureInitialised) return;
        if (!PlayerController.Instance.IsMidDadventure) return;
        dadventureInitialised = true;
        persistentGUIInventory.Close();
        playerGUIInventory.Close();
    }


    public void OnClick()
    {
        InventoryGUIController gui = PlayerController.Instance.IsMidDadventure
            ? playerGUIInventory
            : persistentGUIInventory;
            
        if (gui.IsInventoryOpen) {
            gui.Close();
            return;
        }
        
        gui.Open();
    }
}
