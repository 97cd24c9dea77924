/*
 * Swinging from a grapple happens here. On entry, a DistanceJoint2D ties the body to HookPoint at
 * its grapple range and a LineRenderer draws the rope. The rope's far end unfolds from the player
 * to the hook over RopeUnfoldTime. HookPoint must be set before entering, which the in-air check
 * does. Each exit in CheckForTransitions disables both the joint and the renderer before
 * returning.
 */
using Zenvarex.Entites.Player;
using UnityEngine;

public class PlayerSwingingState : PlayerState
{
    //----FIELDS----
    public HookPointController HookPoint;
    /// <summary>
    /// Both components are passed in by the constructor. This state only enables, configures and
    /// disables them.
    /// </summary>
    readonly DistanceJoint2D grappleHookJoint;
    readonly LineRenderer grappleRopeRenderer;


    private float enterTime;

    public PlayerSwingingState(PlayerController playerController,
        DistanceJoint2D grappleHookJoint,
        LineRenderer grappleRopeRenderer) : base(playerController)
    {
        this.grappleHookJoint = grappleHookJoint;
        this.grappleRopeRenderer = grappleRopeRenderer;
    }

    //----STATE METHODS----
    public override void OnEnter()
    {
        // Set before anything else so the rope's unfold progress is measured from this moment.
        enterTime = Time.time;

        if (CheckForTransitions())
        {
            playerController.Animator.SetBool("swing", false);
            return;
        }

        playerController.Animator.SetBool("swing", true);

        grappleRopeRenderer.SetPosition(0, playerController.RigidBody.position);

        // At entry the elapsed time is zero, so unless RopeUnfoldTime is negative the far end
        // starts at the player's position.
        if (Time.time > enterTime + playerController.RopeUnfoldTime)
        {
            grappleRopeRenderer.SetPosition(1, HookPoint.RigidBody.position);
        }
        else
        {
            grappleRopeRenderer.SetPosition(1, Vector2.Lerp(
                playerController.RigidBody.position,
                HookPoint.RigidBody.position,
                (Time.time - enterTime) / playerController.RopeUnfoldTime));
        }

        grappleRopeRenderer.enabled = true;

        // The joint is given its target and length before it is enabled.
        grappleHookJoint.connectedBody = HookPoint.RigidBody;
        grappleHookJoint.distance = HookPoint.GrappleRange;

        grappleHookJoint.enabled = true;
    }

    /// <summary>
    /// This override skips base.OnFixedUpdate. ConditionalFlip runs here, since OnUpdate in this
    /// state only checks transitions.
    /// </summary>
    public override void OnFixedUpdate()
    {
        playerController.AproachVelocityX(playerController.InputController.AxisXData.AxisValue * playerController.SwingingMovement.MoveSpeed, playerController.SwingingMovement);

        playerController.ApplyHunger();
        playerController.ConditionalFlip();
    }

    public override void OnLateUpdate()
    {
        base.OnLateUpdate();

        grappleRopeRenderer.SetPosition(0, playerController.RigidBody.position);

        // After RopeUnfoldTime the end sits on the hook. Before that it is lerped by the elapsed
        // fraction, so with 0.2 s unfold and 0.05 s elapsed it is a quarter of the way from player
        // to hook.
        if (Time.time > enterTime + playerController.RopeUnfoldTime)
        {
            grappleRopeRenderer.SetPosition(1, HookPoint.RigidBody.position);
        }
        else
        {
            grappleRopeRenderer.SetPosition(1, Vector2.Lerp(
                playerController.RigidBody.position,
                HookPoint.RigidBody.position,
                (Time.time - enterTime) / playerController.RopeUnfoldTime));
        }
    }

    public override void OnUpdate()
    {
        if (CheckForTransitions())
        {
            playerController.Animator.SetBool("swing", false);
            return;
        }
    }
    protected override bool CheckForTransitions()
    {
        if (base.CheckForTransitions())
            return true;

        if (playerController.CurrentHealth <= 0)
        {
            playerController.ChangeState(playerController.DeathState);

            grappleHookJoint.enabled = false;
            grappleRopeRenderer.enabled = false;

            return true;
        }

        // A zero window is passed here instead of JumpInputBuforTime, and the jump leads to
        // GrappleJumpState.
        if (playerController.InputController.JumpInputData.ActivatedInBuffor(0))
        {
            playerController.ChangeState(playerController.GrappleJumpState);

            grappleHookJoint.enabled = false;
            grappleRopeRenderer.enabled = false;

            return true;
        }

        // Landing while swinging goes straight to IdleState. This is checked last, after death and
        // jump.
        if (GroundCheck())
        {
            playerController.ChangeState(playerController.IdleState);

            grappleHookJoint.enabled = false;
            grappleRopeRenderer.enabled = false;

            return true;
        }

        return false;
    }
}
