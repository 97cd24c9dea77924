/*
 * Starts a jump by replacing the vertical velocity with JumpPower while keeping the horizontal
 * speed. The jump animation is set only if no transition fires at once, and it is cleared when the
 * player leaves for idle on landing or for falling after the apex.
 */
using Zenvarex.Helpers;
using Zenvarex.Entites.Player;
using UnityEngine;

public class PlayerJumpState : PlayerInAirState
{
    //----CONSTRUCTOR----

    public PlayerJumpState(PlayerController playerScript) : base(playerScript) { }

    //----STATE METHODS----
    public override void OnEnter()
    {
        base.OnEnter();
        playerController.RigidBody.velocity = new Vector2(playerController.RigidBody.velocity.x, playerController.JumpPower);

        if (CheckForTransitions())
            return;

        playerController.Animator.SetBool("jump", true);
    }

    public override void OnUpdate()
    {
        if (CheckForTransitions())
        {
            playerController.Animator.SetBool("jump", false);
            return;
        }

        base.OnUpdate();
    }

    protected override bool CheckForTransitions()
    {
        if (base.CheckForTransitions())
            return true;

        // Requiring vertical velocity below the epsilon keeps the launch frame, when the ground is
        // still within reach, from counting as a landing.
        if (GroundCheck() && playerController.RigidBody.velocity.y < MathZenvarex.UnityVelocityEpsilon)
        {
            playerController.ChangeState(playerController.IdleState);
            return true;
        }

        // Any downward velocity switches to falling, so FallingState records its start height near
        // the apex of the jump.
        if (playerController.RigidBody.velocity.y < 0)
        {
            playerController.ChangeState(playerController.FallingState);
            return true;
        }

        return false;
    }
}
