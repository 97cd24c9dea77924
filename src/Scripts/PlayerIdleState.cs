/*
 * The idle state eases horizontal velocity toward zero using ground drag. It switches to running
 * as soon as the horizontal axis is non-zero, but only after the grounded checks have had
 * priority.
 */
using Zenvarex.Entites.Player;
using UnityEngine;

public class PlayerIdleState : PlayerGroundedState
{
    //----CONSTRUCTOR----
    public PlayerIdleState(PlayerController playerScript) : base(playerScript) { }

    //----STATE METHODS----
    public override void OnEnter()
    {
        base.OnEnter();

        if (CheckForTransitions())
            return;

        playerController.Animator.SetBool("idle", true);
    }

    public override void OnUpdate()
    {
        // The idle flag is only cleared when leaving during an update, because an exit from
        // OnEnter returns before the flag is set.
        if (CheckForTransitions())
        {
            playerController.Animator.SetBool("idle", false);
            return;
        }

        base.OnUpdate();
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();

        playerController.AproachVelocityX(0, playerController.OnGroundMovementInfo.Drag);
    }

    protected override bool CheckForTransitions()
    {
        if (base.CheckForTransitions())
            return true;

        if (playerController.InputController.AxisXData.AxisValue != 0)
        {
            playerController.ChangeState(playerController.RunState);
            return true;
        }
        return false;
    }
}
