/*
 * Grounded player states share this base. Each fixed step applies hunger, and each frame may flip
 * the sprite. Transitions are checked in a fixed priority: death, then falling, then buffered
 * jump, then ladder. A derived state's own checks only run when none of these fired.
 */
using Zenvarex.Entites.Player;
using UnityEngine;

public abstract class PlayerGroundedState : PlayerState
{
    //----CONSTRUCTOR----
    public PlayerGroundedState(PlayerController playerScript) : base(playerScript) { }

    //----STATE METHODS----
    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();

        playerController.ApplyHunger();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        playerController.ConditionalFlip();
    }

    protected override bool CheckForTransitions()
    {
        if (base.CheckForTransitions())
            return true;

        // Health is checked before ground contact, so a player at zero health who walks off an
        // edge goes to DeathState, not FallingState.
        if (playerController.CurrentHealth <= 0)
        {
            playerController.ChangeState(playerController.DeathState);
            return true;
        }

        if (!GroundCheck())
        {
            playerController.ChangeState(playerController.FallingState);
            return true;
        }

        if (playerController.InputController.JumpInputData.ActivatedInBuffor(playerController.InputController.JumpInputBuforTime))
        {
            playerController.ChangeState(playerController.JumpState);
            return true;
        }


        if (LadderMountCheck())
        {
            playerController.ChangeState(playerController.LadderState);
            return true;
        }


        return false;
    }
}
