/*
 * Airborne states share this base. Horizontal velocity approaches axis input times the in-air move
 * speed, and hunger is applied each fixed step. Death or a buffered jump press near a hook point
 * can end the state.
 */
using Zenvarex.Entites.Player;
using UnityEngine;

public abstract class PlayerInAirState : PlayerState
{
    public PlayerInAirState(PlayerController playerScript) : base(playerScript) { }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();
        playerController.AproachVelocityX(playerController.InputController.AxisXData.AxisValue * playerController.InAirMovementInfo.MoveSpeed, playerController.InAirMovementInfo);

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

        if (playerController.CurrentHealth <= 0)
        {
            playerController.ChangeState(playerController.DeathState);
            return true;
        }

        // HookPointCheck writes straight into SwingingState.HookPoint, so the swing target is set
        // before ChangeState. The jump press is then judged against its own GrappleBuforTime
        // window.
        if (HookPointCheck(out playerController.SwingingState.HookPoint))
        {
            if (playerController.InputController.JumpInputData.ActivatedInBuffor(playerController.InputController.GrappleBuforTime))
            {
                playerController.ChangeState(playerController.SwingingState);
                return true;
            }
        }
        return false;
    }
}
