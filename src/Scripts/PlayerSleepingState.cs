/*
 * While sleeping, the player is held still and healed each fixed step. After FinishSleeping is
 * called, the next transition check sends them to IdleState.
 */
using Zenvarex.Entites.Player;
using System.Linq;
using UnityEngine;

public class PlayerSleepingState : PlayerState
{
    bool finished;
    float enterTime = float.NegativeInfinity;
    public PlayerSleepingState(PlayerController playerController) : base(playerController)
    {

    }

    public void FinishSleeping()
    {
        finished = true;
    }

    public override void OnEnter()
    {
        // The flag is reset on each entry so a FinishSleeping call from an earlier sleep cannot
        // end this one at once.
        finished = false;
        enterTime = Time.time;
        if (CheckForTransitions())
            return;
        base.OnEnter();
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();

        playerController.AproachVelocityX(0, playerController.ForcedStandstillMovement);


        // The heal cap is MaxHealth times the first bedroll upgrade's value. Each step heals the
        // cap spread over the fixed steps in SleepingTransitionTime, but never past the cap. For
        // example, MaxHealth 100, value 0.5 and 1 s at 0.02 s steps give 1 per step, up to 50
        // health.
        float multiplier = (PersistentDataManager.InventoryController.GetItemsWithID("bedrollUpgrade").First() as UpgradeItem).GetCurrentValue();
        float healValue = Mathf.Min(playerController.MaxHealth * multiplier / (LevelManager.Instance.SleepingTransitionTime / Time.fixedDeltaTime), playerController.MaxHealth * multiplier - playerController.CurrentHealth);
        playerController.ApplyHeal(healValue);

    }

    public override void OnUpdate()
    {
        if (CheckForTransitions())
            return;

        base.OnUpdate();
    }

    protected override bool CheckForTransitions()
    {
        if (base.CheckForTransitions())
            return true;

        if (!finished)
            return false;

        playerController.ChangeState(playerController.IdleState);
        return true;
    }
}
