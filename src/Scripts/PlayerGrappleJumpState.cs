/*
 * Launches the player off a grapple swing by adding SwingJumpPower along the current direction of
 * motion. It then hands over to idle on landing, or to falling once the player moves down.
 */
using Zenvarex.Helpers;
using Zenvarex.Entites.Player;
using UnityEngine;

public class PlayerGrappleJumpState : PlayerInAirState
{
    //----CONSTRUCTOR----

    public PlayerGrappleJumpState(PlayerController playerScript) : base(playerScript) { }

    //----STATE METHODS----
    public override void OnEnter()
    {
        base.OnEnter();

        Vector2 velocity = playerController.RigidBody.velocity;
        // For example, a velocity of (3,4) has the direction (0.6,0.8); with a power of 5, the new
        // velocity is (6,8). A zero velocity normalizes to zero, so no boost is added.
        Vector2 jumpVector = velocity.normalized;
        jumpVector *= playerController.SwingJumpPower;
        playerController.RigidBody.velocity = velocity + jumpVector;

        // The result is not needed here because nothing else follows in OnEnter.
        CheckForTransitions();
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

        if (GroundCheck() && playerController.RigidBody.velocity.y < MathZenvarex.UnityVelocityEpsilon)
        {
            playerController.ChangeState(playerController.IdleState);
            return true;
        }

        if (playerController.RigidBody.velocity.y < 0)
        {
            playerController.ChangeState(playerController.FallingState);
            return true;
        }

        return false;
    }
}
