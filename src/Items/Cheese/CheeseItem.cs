/*
 * Models a cheese that loses worth as the player crosses sections. Each OnSectionTraversed call
 * advances a counter. Reaching maxSectionsToMould or maxSectionsToSpoil scales down or zeroes its
 * value and restore amounts, and neither change is undone. CurrentValue drives the sell price at
 * home, the coin count on use, the ordering key and the tooltip. Away from home the cheese can be
 * eaten, or at camp moved into the persistent inventory; TrySendToHomeOnDeath makes the same move
 * with a value penalty. GetInstance and the primitive save record carry the spoil state between
 * copies and sessions.
 */
using System.Linq;
using Zenvarex.Entites.Player;
using Zenvarex.Items.Interfaces;
using UnityEngine;

[CreateAssetMenu(menuName = "Zenvarex/Items/Cheese")]
public class CheeseItem : InventoryItem, ISendableItem, ISaveableItem, ISpoilableItem, IStackableItem, IUsableItem
{
    /// <summary>
    /// Runtime factor on standardValue that starts at 1. Mould and death penalties multiply into
    /// it, spoiling sets it to 0, and it is saved with the item.
    /// </summary>
    [HideInInspector]
    public float ValueMultiplier = 1f;

    public bool CanSendToHome => canSendToHome;
    
    public bool CanSendToHomeOnDeath => canSendToHomeOnDeath;

    public float CurrentValue => ValueMultiplier * standardValue;

    /// <summary>
    /// Each factor is applied at most once, on death or on mould. With the defaults, a moulded
    /// cheese keeps half its value and a fifth of its health and hunger restore.
    /// </summary>
    [SerializeField] private float onDeathValueMultiplier = 0.2f;
    [SerializeField] private float onMouldValueMultiplier = 0.5f;
    [SerializeField] private float onMouldHealthMultiplier = 0.2f;
    [SerializeField] private float onMouldHungerMultiplier = 0.2f;
    [SerializeField] private bool canUse = true;
    /// <summary>
    /// Thresholds on traversedSections; with the defaults the first traversal moulds the cheese and
    /// the second spoils it.
    /// </summary>
    [SerializeField] private int maxSectionsToMould = 1;
    [SerializeField] private int maxSectionsToSpoil = 2;

    [SerializeField] private bool canSendToHome = true;
    [SerializeField] private bool canSendToHomeOnDeath = true;

    [Header("Cheese")]
    [SerializeField] private float standardValue;
    [SerializeField] private float restoresHunger;
    [SerializeField] private float restoresHealth;

    /// <summary>
    /// Runtime condition state, copied by GetInstance and stored by ToPrimitiveItem.
    /// </summary>
    private int traversedSections = 0;
    private bool isMoulded = false;
    private bool isSpoiled = false;

    /// <summary>
    /// Copies every field declared here, including runtime state such as traversedSections and both
    /// flags, onto the instance base.GetInstance returns. A clone therefore keeps this cheese's
    /// current condition rather than the defaults.
    /// </summary>
    public override InventoryItem GetInstance()
    {
        var instance = base.GetInstance() as CheeseItem;
        instance.standardValue = standardValue;
        instance.onDeathValueMultiplier = onDeathValueMultiplier;
        instance.onMouldValueMultiplier = onMouldValueMultiplier;
        instance.onMouldHealthMultiplier = onMouldHealthMultiplier;
        instance.onMouldHungerMultiplier = onMouldHungerMultiplier;
        instance.canUse = canUse;
        instance.restoresHunger = restoresHunger;
        instance.restoresHealth = restoresHealth;
        instance.maxSectionsToSpoil = maxSectionsToSpoil;
        instance.maxSectionsToMould = maxSectionsToMould;
        instance.canSendToHome = canSendToHome;
        instance.canSendToHomeOnDeath = canSendToHomeOnDeath;
        instance.ValueMultiplier = ValueMultiplier;
        instance.traversedSections = traversedSections;
        instance.isMoulded = isMoulded;
        instance.isSpoiled = isSpoiled;
        return instance;
    }

    /// <summary>
    /// Moves this item from its current inventory into the persistent one with its value unchanged.
    /// Returns false when sending is disabled or the deletion fails, and then nothing else happens.
    /// </summary>
    public bool TrySendToHome()
    {
        if (!canSendToHome)
            return false;

        if (InventoryController.DeleteItem(this) == false)
            return false;
        
        // Added only after the delete succeeded, so the item is not left in both inventories.
        PersistentDataManager.InventoryController.ForceAddItem(this);
        
        PlayerController.Instance.InventoryGUIController.RefreshGUI();
        
        return true;
    }

    /// <returns>false, if item can't be sent to home</returns>
    public bool TrySendToHomeOnDeath()
    {
        if (!canSendToHomeOnDeath)
            return false;

        if (InventoryController.DeleteItem(this) == false)
            return false;
        
        // The penalty compounds with any existing multiplier. A fresh cheese (1) with onDeath 0.2
        // and a sack upgrade value of 1.5 ends at 1 × 0.2 × 1.5 = 0.3.
        ValueMultiplier *= onDeathValueMultiplier;
        // Reads the sack upgrade's current value from the persistent inventory, which expects an
        // item with that ID to be present there.
        ValueMultiplier *= (PersistentDataManager.InventoryController.GetItemsWithID("sackUpgrade").FirstOrDefault() as UpgradeItem).GetCurrentValue();
        
        PersistentDataManager.InventoryController.ForceAddItem(this);
        PlayerController.Instance.InventoryGUIController.RefreshGUI();
        
        return true;
    }

    /// <summary>
    /// Each flag guards its handler, so each handler runs at most once. Spoil is checked before
    /// mould: if both thresholds are reached in one call, mould multiplies values already zeroed
    /// and they stay 0. With thresholds 1 and 2, call one moulds (multiplier 0.5) and call two
    /// spoils (0).
    /// </summary>
    public void OnSectionTraversed()
    {
        traversedSections++;

        if (!isSpoiled && traversedSections >= maxSectionsToSpoil)
            OnItemSpoil();

        if (!isMoulded && traversedSections >= maxSectionsToMould)
            OnItemMould();
    }

    protected virtual void OnItemMould()
    {
        isMoulded = true;
        
        // Multiplies rather than assigns, so it stacks with a death penalty applied earlier.
        ValueMultiplier *= onMouldValueMultiplier;
        restoresHealth *= onMouldHealthMultiplier;
        restoresHunger *= onMouldHungerMultiplier;
    }

    protected virtual void OnItemSpoil()
    {
        isSpoiled = true;
        
        ValueMultiplier = 0;
        restoresHealth = 0;
        restoresHunger = 0;
    }

    #region Save Handling
    /// <summary>
    /// Stores only the four runtime values. Configured values such as the restore amounts come from
    /// the item GetInstanceUsingPrimitive is called on.
    /// </summary>
    public virtual PrimitiveItem ToPrimitiveItem()
    {
        return new PrimitiveItem(ItemID, GetType())
        {
            ["valueMultiplier"] = ValueMultiplier,
            ["isMoulded"] = isMoulded,
            ["isSpoiled"] = isSpoiled,
            ["traversedSections"] = traversedSections,
        };
    }

    public virtual InventoryItem GetInstanceUsingPrimitive(PrimitiveItem primitive)
    {
        var instance = GetInstance() as CheeseItem;

        // Each key is read back as the same type ToPrimitiveItem wrote into it: float, bool, bool,
        // int.
        instance.ValueMultiplier = (float) primitive["valueMultiplier"];
        instance.isMoulded = (bool) primitive["isMoulded"];
        instance.isSpoiled = (bool) primitive["isSpoiled"];
        instance.traversedSections = (int) primitive["traversedSections"];
        
        return instance;
    }
    #endregion

    #region Stackable Item Handling
    /// <summary>
    /// At home, every cheese of an ID shares one key and stacks regardless of condition. Elsewhere
    /// the flags join the key, e.g. the ID followed by "+True+False" for a moulded, unspoiled
    /// cheese, so fresh, moldy and spoiled ones stack apart.
    /// </summary>
    public string GetItemStackingKey(bool atHome) => atHome ? ItemID : $"{ItemID}+{isMoulded}+{isSpoiled}";

    /// <summary>
    /// Builds integer keys from the rounded-up value. Away from home they start with 0, and for
    /// unspoiled cheese they carry traversed sections minus a threshold, which is negative until
    /// that threshold is reached. Example: maxSectionsToMould 1 and a fresh cheese worth 2.3 gives
    /// {0, -1, 3}.
    /// </summary>
    public int[] GetItemOrderingKey(bool atHome)
    {
        if (atHome)
            return new int[] { Mathf.CeilToInt(CurrentValue) };
        if (isSpoiled)
            return new int[] { 0, Mathf.CeilToInt(CurrentValue) };
        if (isMoulded)
            return new int[] { 0, traversedSections - maxSectionsToSpoil, Mathf.CeilToInt(CurrentValue) };
        return new int[] { 0, traversedSections - maxSectionsToMould, Mathf.CeilToInt(CurrentValue) };
    }
    #endregion

    #region IUsableItem Implementation
    /// <summary>
    /// Usable away from home only while enabled and while the player is not in the death state.
    /// </summary>
    bool IUsableItem.ItemAtDadventureUseCondition(PlayerController player)
    {
        if (canUse == false || player.CurrentState is PlayerDeathState)
            return false;
        
        return true;
    }

    void IUsableItem.ItemAtDadventureOnUse(PlayerController player)
    {
        // At camp the cheese is shipped home instead of eaten. Otherwise the restores are applied
        // at their current amounts, which may be moulded or zeroed, and the item is removed.
        if (PlayerController.Instance.IsAtCamp)
        {
            TrySendToHome();
        }
        else
        {
            player.AddHunger(restoresHunger);
            player.ApplyHeal(restoresHealth);
            InventoryController.DeleteItem(this);
        }
        
        PlayerController.Instance.InventoryGUIController.RefreshGUI();
    }

    bool IUsableItem.ItemAtHomeUseCondition(PlayerController player) => true;

    /// <summary>
    /// Sells the cheese for Mathf.CeilToInt(CurrentValue) new coins in the persistent inventory. A
    /// value of 2.5 gives 3 coins; a spoiled cheese gives none but is still deleted.
    /// </summary>
    void IUsableItem.ItemAtHomeOnUse(PlayerController player)
    {
        for (int i = 0; i < Mathf.CeilToInt(CurrentValue); i++)
            PersistentDataManager.InventoryController.ForceAddItem(ItemPresetsGallery.GetItem("coin"));
        InventoryController.DeleteItem(this);
        
        PersistentDataManager.InventoryGUIController.RefreshGUI();
    }
    
    /// <summary>
    /// Wraps the base tooltip delegate so the text is rebuilt each time it is shown and reflects
    /// the cheese's state at that moment.
    /// </summary>
    public override ItemRenderData GetRenderData(int stackSize)
    {
        var data = base.GetRenderData(stackSize);
        var baseTooltip = data.DynamicTooltip;
        
        data.DynamicTooltip = () =>
        {
            // Falls back to an empty string if the base tooltip returns null.
            string tooltip = baseTooltip() ?? "";

            // Three views: in the persistent inventory, only the sell price; at camp, the send
            // hint, condition and countdown; elsewhere, the condition and restore stats.
            if (InventoryController is PersistentInventoryController)
            {
                tooltip += $"\nClick to sell for <color={TooltipScript.AccentColor}>{CurrentValue}</color> coins";
                return tooltip;
            }
            
            if (PlayerController.Instance.IsAtCamp)
            {
                tooltip += "\nClick to send to home\n";
                if (isSpoiled)
                {
                    tooltip += $"\n<color={TooltipScript.AccentColor}>Spoiled</color>";
                }
                else if (isMoulded)
                {
                    tooltip += $"\n<color={TooltipScript.AccentColor}>Moldy</color>";
                    // Countdown to the next stage. The plural "s" is added only above 1, so a
                    // count of 1, 0 or below reads as "trail".
                    var trailsLeft = maxSectionsToSpoil - traversedSections;
                    tooltip += $"\nWill spoil in <color={TooltipScript.AccentColor}>{trailsLeft}</color> trail{(trailsLeft > 1 ? "s" : "")}";
                }
                else
                {
                    var trailsLeft = maxSectionsToMould - traversedSections;
                    tooltip += $"\nWill become moldy in <color={TooltipScript.AccentColor}>{trailsLeft}</color> trail{(trailsLeft > 1 ? "s" : "")}";
                }
                tooltip += $"\nValue: <color={TooltipScript.AccentColor}>{CurrentValue}</color>";
                return tooltip;
            }
            
            if (isSpoiled)
            {
                tooltip += $"\n<color={TooltipScript.AccentColor}>Spoiled</color>";
            }
            else if (isMoulded)
            {
                tooltip += $"\n<color={TooltipScript.AccentColor}>Moldy</color>";
            }
            tooltip += $"\nHealth: <color={TooltipScript.AccentColor}>{restoresHealth}</color>";
            tooltip += $"\nHunger: <color={TooltipScript.AccentColor}>{restoresHunger}</color>";
            tooltip += $"\nValue: <color={TooltipScript.AccentColor}>{CurrentValue}</color>";
            
            return tooltip;
        };

        return data;
    }
    #endregion
}
