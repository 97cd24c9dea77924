/*
 * Tracks a player fall from the height at which the state is entered and, each update, decides
 * whether the fall ends on the ground or is caught by a ladder or ledge. A landing applies fall
 * damage scaled down by any damage-negating tile underfoot. OnEnter records the start position
 * before its first transition check, so a landing on that same frame still measures from a valid
 * height. The inherited in-air checks run first, then landing, then ladder and ledge grabs.
 * Whenever the state is left from here, the animator's fall flags are cleared.
 */
using Zenvarex.Helpers;
using Zenvarex.Entites;
using Zenvarex.Entites.Player;
using UnityEngine;
using UnityEngine.Tilemaps;
using Zenvarex.Environment.Tilemap;

public class PlayerFallingState : PlayerInAirState
{
    //----CONSTRUCTOR----
    Vector2 fallingStartPosition;
    public PlayerFallingState(PlayerController playerScript) : base(playerScript) { }

    //----STATE METHODS----
    public override void OnEnter()
    {
        base.OnEnter();
        // Must be set before CheckForTransitions below, because a landing detected right away
        // reads this value.
        fallingStartPosition = playerController.RigidBody.position;

        // If a transition fires on entry, the fall flags are cleared instead of set, so the
        // animator is not left in a fall pose after the state has already changed.
        if (CheckForTransitions())
        {
            playerController.Animator.SetBool("fall", false);
            playerController.Animator.SetBool("ledgeFall", false);
            return;
        }

        playerController.Animator.SetBool("fall", true);
    }

    public override void OnUpdate()
    {
        if (CheckForTransitions())
        {
            playerController.Animator.SetBool("fall", false);
            playerController.Animator.SetBool("ledgeFall", false);
            return;
        }
        base.OnUpdate();
    }

    protected override bool CheckForTransitions()
    {
        if (base.CheckForTransitions())
            return true;

        // Landing needs ground within the check distance and a vertical velocity below the
        // epsilon, so brushing the ground while still moving up does not count.
        if (GroundCheck() && playerController.RigidBody.velocity.y < MathZenvarex.UnityVelocityEpsilon)
        {
            // The second argument is a damage multiplier; for example, a start y of 10 and a
            // landing y of 4 give a height of 6, and a tile negating 0.25 makes the multiplier
            // 0.75, while no tile gives 1.
            playerController.ApplyFallDamage(fallingStartPosition.y - playerController.RigidBody.position.y, 1 - NegatedFallDamage());
            playerController.Animator.SetTrigger("endFall");
            playerController.ChangeState(playerController.IdleState);
            return true;
        }

        // A grab is tried only when the player is not falling faster than MaximumVelocityToHang,
        // LedgeGrabRecoveryTime has passed since the last ledge drop, and the drop input is not
        // held, so a ledge just released is not grabbed again at once.
        if (playerController.RigidBody.velocity.y > -playerController.MaximumVelocityToHang
            && Time.time - playerController.HangingIdleState.LedgeDropTime > playerController.LedgeGrabRecoveryTime
            && !playerController.InputController.LedgeDropInputData.ActiveNow)
        {
            // The player must be pressing toward the facing side, or have released that direction
            // within the buffer time.
            if (Time.time - playerController.InputController.AxisXData.GetEndTimeOf(playerController.FacingDirection) < playerController.InputController.MatchingXAxisLedgeHangBuforTime
                || playerController.InputController.AxisXData.AxisValue == playerController.FacingDirection)
            {
                // A ladder takes priority over a ledge; LedgeCheck writes its result straight into
                // HangingIdleState.LedgePosition before that state is entered.
                if (LadderMountCheck())
                {
                    playerController.ChangeState(playerController.LadderState);
                    return true;
                }
                else if (LedgeCheck(out playerController.HangingIdleState.LedgePosition))
                {
                    playerController.ChangeState(playerController.HangingIdleState);
                    return true;
                }
            }
        }


        return false;
    }

    /// <summary>
    /// Casts down from the left edge, then the right edge, then the center of the collider, over
    /// half its height plus GroundCheckDistance; the first hit whose tilemaps hold a
    /// FallDamageNegatingBlock at the hit point decides the result.
    /// </summary>
    float NegatedFallDamage()
    {
        Bounds playerBounds = playerController.BoxCollider.bounds;
        RaycastHit2D raycast = Physics2D.Raycast((Vector2)(playerBounds.center + new Vector3(-playerBounds.extents.x, 0)), Vector2.down, EntityController.GroundCheckDistance + playerBounds.extents.y, playerController.GroundLayerMask);
        if (raycast)
        {
            Tilemap[] tilemaps = raycast.collider.gameObject.GetComponentsInChildren<Tilemap>();

            if (tilemaps != null)
                foreach (var tilemap in tilemaps)
                {
                    // Sampling 0.01 below the hit point puts the cell lookup inside the struck
                    // tile rather than on its top boundary, which could resolve to the empty cell
                    // above.
                    var tile = tilemap.GetTile<FallDamageNegatingBlock>(tilemap.WorldToCell(raycast.point - new Vector2(0, 0.01f)));

                    if (tile != null)
                    {
                        return tile.DamageNegated;
                    }
                }
        }

        raycast = Physics2D.Raycast((Vector2)(playerBounds.center + new Vector3(playerBounds.extents.x, 0)), Vector2.down, EntityController.GroundCheckDistance + playerBounds.extents.y, playerController.GroundLayerMask);
        if (raycast)
        {
            Tilemap[] tilemaps = raycast.collider.gameObject.GetComponentsInChildren<Tilemap>();

            if (tilemaps != null)
                foreach (var tilemap in tilemaps)
                {
                    var tile = tilemap.GetTile<FallDamageNegatingBlock>(tilemap.WorldToCell(raycast.point - new Vector2(0, 0.01f)));

                    if (tile != null)
                    {
                        return tile.DamageNegated;
                    }
                }
        }

        raycast = Physics2D.Raycast((Vector2)playerBounds.center, Vector2.down, EntityController.GroundCheckDistance + playerBounds.extents.y, playerController.GroundLayerMask);
        if (raycast)
        {
            Tilemap[] tilemaps = raycast.collider.gameObject.GetComponentsInChildren<Tilemap>();

            if (tilemaps != null)
                foreach (var tilemap in tilemaps)
                {
                    var tile = tilemap.GetTile<FallDamageNegatingBlock>(tilemap.WorldToCell(raycast.point - new Vector2(0, 0.01f)));

                    if (tile != null)
                    {
                        return tile.DamageNegated;
                    }
                }
        }

        // No negating tile under any of the three rays means no reduction, so full damage applies.
        return 0;
    }
}
