/*
 * These states handle hanging from a ledge. PlayerHangingState adds hunger and a death exit that
 * unfreezes the body and restores standard gravity. PlayerHangingIdleState snaps the body to a
 * stored ledge point and freezes it there, and the player leaves by jumping or dropping. Whatever
 * enters this state must first set LedgePosition on playerController.HangingIdleState, because
 * OnEnter reads it from there.
 */
using Zenvarex.Entites.Player;
using UnityEngine;

public class PlayerHangingIdleState : PlayerHangingState
{
    public Vector2 LedgePosition;
    /// <summary>
    /// Starts at negative infinity so it counts as earlier than any real Time.time until the first
    /// jump or drop stores one.
    /// </summary>
    public float LedgeDropTime = float.NegativeInfinity;
    protected float enterTime;
    public PlayerHangingIdleState(PlayerController playerScript) : base(playerScript) { }

    public override void OnEnter()
    {
        base.OnEnter();

        if (CheckForTransitions())
            return;

        playerController.Animator.SetBool("hang", true);

        // Extents are mirrored by FacingDirection, and the collider offset's y is then subtracted.
        // For example, facing right (1) with extents (0.5, 1) and offset (0, 0.2), the body goes
        // to the ledge point minus (0.5, 1.2).
        Bounds bounds = playerController.BoxCollider.bounds;
        playerController.RigidBody.position = playerController.HangingIdleState.LedgePosition
            - (Vector2)bounds.extents
            * new Vector2(playerController.FacingDirection, 1)
            + playerController.BoxCollider.offset
            * Vector2.down;

        // FreezeAll pins the body at the ledge. Every exit below and the death exit in the base
        // set FreezeRotation again before the state changes.
        playerController.RigidBody.constraints = RigidbodyConstraints2D.FreezeAll;
        enterTime = Time.time;
    }

    public override void OnUpdate()
    {
        if (CheckForTransitions())
        {
            playerController.Animator.SetBool("hang", false);
            return;
        }
        base.OnUpdate();
    }


    protected override bool CheckForTransitions()
    {
        if (base.CheckForTransitions())
            return true;

        if (playerController.InputController.JumpInputData.ActivatedInBuffor(playerController.InputController.JumpInputBuforTime))
        {
            playerController.RigidBody.constraints = RigidbodyConstraints2D.FreezeRotation;
            playerController.HangingIdleState.LedgeDropTime = Time.time;
            playerController.ChangeState(playerController.LedgeJumpState);
            return true;
        }


        // Dropping reads the input for this frame only, with no buffer. The ledgeFall animator
        // flag is set after the change to FallingState.
        if (playerController.InputController.LedgeDropInputData.ActiveNow)
        {
            playerController.RigidBody.constraints = RigidbodyConstraints2D.FreezeRotation;
            playerController.HangingIdleState.LedgeDropTime = Time.time;
            playerController.ChangeState(playerController.FallingState);
            playerController.Animator.SetBool("ledgeFall", true);
            return true;
        }

        return false;
    }
}

public abstract class PlayerHangingState : PlayerState
{
    protected PlayerHangingState(PlayerController playerScript) : base(playerScript)
    {

    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();
        playerController.ApplyHunger();
    }

    protected override bool CheckForTransitions()
    {
        if (base.CheckForTransitions())
            return true;

        if (playerController.CurrentHealth <= 0)
        {
            playerController.ChangeState(playerController.DeathState);

            playerController.RigidBody.constraints = RigidbodyConstraints2D.FreezeRotation;
            playerController.RigidBody.gravityScale = playerController.StandardGravityScale;
            return true;
        }

        return false;
    }
}
