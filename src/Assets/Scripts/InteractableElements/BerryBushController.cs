/*
 * Bush that raises the player's hunger while they interact with it, and it is offered only to
 * players who are below maximum hunger.
 */
using Zenvarex.Entites.Player;
using UnityEngine;

public class BerryBushController : InteractableElement
{
    [Header("Berry bush")]
    [SerializeField] private float timeToFullyReplenishHunger = 5f;

    protected override void OnInteraction(PlayerController player)
    {
        // Adds MaxHunger divided by the fill time each second, scaled by frame time, so MaxHunger
        // 100 with 5 s gives 20 per second, and if this runs every frame an empty bar fills in
        // about five seconds.
        player.AddHunger(player.MaxHunger / timeToFullyReplenishHunger * Time.deltaTime);
    }
    protected override bool SearchPlayerCondition(PlayerController player)
    {
        if (!base.SearchPlayerCondition(player))
        {
            return false;
        }

        if (player.CurrentHunger >= player.MaxHunger)
        {
            return false;
        }

        return true;
    }
}
