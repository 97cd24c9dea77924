/*
 * A one-shot campfire: the first completed interaction lights its effects and runs the inventory's
 * campfire conversion, and after that it never accepts interaction again.
 */
using Zenvarex.Entites.Player;
using UnityEngine;

public class CampfireController : InteractableElement
{
    [Header("Campfire")]
    [SerializeField] private GameObject effectsGameObject;

    public bool IsFired { get; private set; }
    public bool WasOnceFired { get; private set; }

    /// <summary>
    /// Only turns the fire off; WasOnceFired stays true, so an extinguished campfire still cannot
    /// be relit.
    /// </summary>
    public void Extinguish()
    {
        IsFired = false;
        if (effectsGameObject != null)
        {
            effectsGameObject.SetActive(false);
        }
    }

    protected override void Awake()
    {
        base.Awake();
        if (effectsGameObject != null)
        {
            effectsGameObject.SetActive(false);
        }
    }

    protected override bool ElementActiveCondition()
    {
        if (!base.ElementActiveCondition())
        {
            return false;
        }

        if (IsFired)
        {
            return false;
        }

        if (WasOnceFired)
        {
            return false;
        }

        return true;
    }
    protected override void OnInteraction(PlayerController player)
    {
        IsFired = true;
        WasOnceFired = true;

        if (effectsGameObject != null)
        {
            effectsGameObject.SetActive(true);
        }

        // Uses the singleton player's inventory rather than the player argument.
        PlayerController.Instance.InventoryController.OnCampfireUse();
    }
}
