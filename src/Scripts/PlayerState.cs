/*
 * Abstract base for the player states: holds the controller and supplies the shared physics probes
 * that subclass transition checks combine. These probes cover ground, ledge, hook point, ladder
 * mount, ladder ends and room to dismount. Each probe measures from the player's BoxCollider
 * bounds and tests only GroundLayerMask. The lifecycle methods are empty virtuals, and
 * CheckForTransitions returns false by default, meaning no state change.
 */
using Zenvarex.Entites;
using Zenvarex.Entites.Player;
using Zenvarex.Environment.Tilemap;
using UnityEngine;
using UnityEngine.Tilemaps;

public abstract class PlayerState
{
    protected PlayerController playerController;

    //----CONSTRUCTOR----
    public PlayerState(PlayerController playerController)
    {
        this.playerController = playerController;
    }

    //----STATE METHODS----
    public virtual void OnEnter() { }
    public virtual void OnUpdate() { }
    public virtual void OnFixedUpdate() { }
    public virtual void OnLateUpdate() { }
    /// <summary>
    /// Subclasses return true right after calling ChangeState, so callers stop running the current
    /// state for that frame.
    /// </summary>
    protected virtual bool CheckForTransitions()
    {
        return false;
    }

    /// <summary>
    /// Sweeps the whole collider box down by GroundCheckDistance; any hit on the ground mask counts
    /// as grounded.
    /// </summary>
    protected bool GroundCheck()
    {
        return Physics2D.BoxCast(
            playerController.BoxCollider.bounds.center,
            playerController.BoxCollider.bounds.size,
            0,
            Vector2.down,
            EntityController.GroundCheckDistance,
            playerController.GroundLayerMask);
    }
    /// <summary>
    /// Casts forward from the top-center of the collider; if a wall is hit, casts down from
    /// LedgeCheckDistance above the hit point, nudged 0.01 into the wall, to find the wall's top
    /// surface.
    /// </summary>
    protected bool LedgeCheck(out Vector2 ledgePosition)
    {
        ledgePosition = default;

        Bounds playerBounds = playerController.BoxCollider.bounds;
        Vector3 useForFeetInstead = playerBounds.center + new Vector3(0, playerBounds.extents.y);

        RaycastHit2D raycast = Physics2D.Raycast((Vector2)useForFeetInstead, new Vector2(playerController.FacingDirection, 0), playerBounds.extents.x + EntityController.WallCheckDistance,
            playerController.GroundLayerMask);

        if (!raycast)
            return false;


        RaycastHit2D belowRaycast = Physics2D.Raycast(raycast.point + new Vector2(playerController.FacingDirection * 0.01f, EntityController.LedgeCheckDistance), Vector2.down, EntityController.LedgeCheckDistance, playerController.GroundLayerMask);


        // A zero distance means the downward ray began inside solid ground, so the wall continues
        // upward and there is no ledge; a miss also reports zero and is rejected the same way.
        if (Mathf.Approximately(belowRaycast.distance, 0))
            return false;

        // For example, facing right with the wall face at x=5 and the top at y=3 gives (4.99, 3).
        ledgePosition = new Vector2(raycast.point.x, belowRaycast.point.y) - new Vector2(playerController.FacingDirection * 0.01f, 0);

        return true;
    }

    /// <summary>
    /// Returns the first hook point in the order of HookPointController.HookPoints that lies within
    /// its own GrappleRange, not necessarily the nearest.
    /// </summary>
    protected bool HookPointCheck(out HookPointController hookPointController)
    {
        hookPointController = null;
        foreach (var hookPoint in HookPointController.HookPoints)
        {
            if (Vector2.Distance(hookPoint.RigidBody.position, playerController.RigidBody.position) > hookPoint.GrappleRange)
                continue;

            hookPointController = hookPoint;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Requires a ClimbableBlock ahead both on the top-center ray and on a ray
    /// LadderBottomCheckOffset lower, so the ladder spans that height beside the player.
    /// </summary>
    protected bool LadderMountCheck()
    {
        Bounds playerBounds = playerController.BoxCollider.bounds;
        Vector3 useForFeetInstead = playerBounds.center + new Vector3(0, playerBounds.extents.y);

        Vector2 useForFeetInsteadV2 = (Vector2)useForFeetInstead;

        RaycastHit2D raycast = Physics2D.Raycast(useForFeetInsteadV2, Vector2.right * playerController.FacingDirection, playerBounds.extents.x + EntityController.WallCheckDistance, playerController.GroundLayerMask);

        if (!raycast)
            return false;

        var tilemaps = raycast.collider.gameObject.GetComponentsInChildren<Tilemap>();

        bool IsBlockLadder(RaycastHit2D raycast)
        {
            foreach (var tilemap in tilemaps)
            {
                var tile = tilemap.GetTile<ClimbableBlock>(tilemap.WorldToCell(raycast.point));

                if (tile != null)
                {
                    return true;
                }
            }
            return false;
        }

        if (tilemaps == null)
            return false;

        if (!IsBlockLadder(raycast))
            return false;

        RaycastHit2D uperRaycast = Physics2D.Raycast(
            useForFeetInsteadV2 - new Vector2(0f, EntityController.LadderBottomCheckOffset),
            Vector2.right * playerController.FacingDirection, playerBounds.extents.x + EntityController.WallCheckDistance,
            playerController.GroundLayerMask);
        if (!uperRaycast)
            return false;

        if (!IsBlockLadder(uperRaycast))
            return false;

        return true;
    }

    /// <summary>
    /// True when the forward ray from the top-center hits nothing at all, whatever the block type.
    /// </summary>
    protected bool LadderTopEndCheck()
    {
        Bounds playerBounds = playerController.BoxCollider.bounds;
        Vector3 useForFeetInstead = playerBounds.center + new Vector3(0, playerBounds.extents.y);

        RaycastHit2D raycast = Physics2D.Raycast((Vector2)useForFeetInstead, Vector2.right * playerController.FacingDirection, playerBounds.extents.x + EntityController.WallCheckDistance, playerController.GroundLayerMask);

        if (raycast)
            return false;

        return true;
    }

    /// <summary>
    /// Same test as the top check, but made from the collider center.
    /// </summary>
    protected bool LadderBottomEndCheck()
    {
        Bounds playerBounds = playerController.BoxCollider.bounds;


        RaycastHit2D raycast = Physics2D.Raycast((Vector2)playerBounds.center, Vector2.right * playerController.FacingDirection, playerBounds.extents.x + EntityController.WallCheckDistance, playerController.GroundLayerMask);

        if (raycast)
            return false;

        return true;
    }

    /// <summary>
    /// There must also be room to stand: the box one collider height up, 0.05 smaller in each
    /// dimension, is swept forward one collider width and must hit nothing.
    /// </summary>
    protected bool LadderDismountCheck()
    {
        if (!LadderTopEndCheck())
            return false;

        Bounds playerBounds = playerController.BoxCollider.bounds;
        if (Physics2D.BoxCast(playerBounds.center + Vector3.up * playerBounds.size.y, playerBounds.size - new Vector3(0.05f, 0.05f), 0, Vector2.right * playerController.FacingDirection, playerBounds.size.x, playerController.GroundLayerMask))
            return false;

        return true;
    }
}
