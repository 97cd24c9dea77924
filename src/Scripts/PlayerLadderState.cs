/*
 * Holds the player on a ladder tile. Entry switches gravity off and freezes x, FixedUpdate drives
 * vertical speed from the ladder tile last found ahead, and Update watches for the top to start a
 * pull-up. When ClimbAnimationEnded becomes true, the player is moved up and over and becomes
 * idle. Each exit in CheckForTransitions restores the gravity scale and the constraints.
 */
using Zenvarex.Entites;
using Zenvarex.Entites.Player;
using UnityEngine;
using UnityEngine.Tilemaps;
using Zenvarex.Environment.Tilemap;

public class PlayerLadderState : PlayerHangingState
{
    /// <summary>
    /// Once true, CheckForTransitions moves the player onto the top and ends the state.
    /// </summary>
    public bool ClimbAnimationEnded;
    /// <summary>
    /// The last ClimbableBlock found ahead supplies the speed limits; it keeps its old value when
    /// GetLadder finds nothing.
    /// </summary>
    ClimbableBlock lastLadder;
    /// <summary>
    /// Set when the pull-up starts; it blocks climb and lower input in FixedUpdate, so the player
    /// holds still during the animation.
    /// </summary>
    bool pullingUp;
    public PlayerLadderState(PlayerController playerScript) : base(playerScript) { }

    /// <summary>
    /// Time the top was first reached; positive infinity means the player is not currently at the
    /// top.
    /// </summary>
    float achievedLadderEndTime = float.PositiveInfinity;

    /// <summary>
    /// Casts from the top-center of the collider toward the facing side and keeps the first
    /// ClimbableBlock found at the hit point in any child tilemap.
    /// </summary>
    void GetLadder()
    {
        Bounds playerBounds = playerController.BoxCollider.bounds;
        Vector3 useForFeetInstead = playerBounds.center + new Vector3(0, playerBounds.extents.y);

        RaycastHit2D raycast = Physics2D.Raycast((Vector2)useForFeetInstead, Vector2.right * playerController.FacingDirection, playerBounds.extents.x + EntityController.WallCheckDistance, playerController.GroundLayerMask);

        if (!raycast)
            return;


        Tilemap[] tilemaps = raycast.collider.gameObject.GetComponentsInChildren<Tilemap>();

        if (tilemaps == null)
            return;

        foreach (var tilemap in tilemaps)
        {
            var tile = tilemap.GetTile<ClimbableBlock>(tilemap.WorldToCell(raycast.point));

            if (tile != null)
            {
                lastLadder = tile;
                return;
            }
        }
    }

    public override void OnEnter()
    {
        ClimbAnimationEnded = false;
        playerController.Animator.SetBool("pullUp", false);
        pullingUp = false;

        // Only the inherited checks run here; this class's jump, climb-end and step-off checks
        // wait until OnUpdate.
        if (base.CheckForTransitions())
            return;

        GetLadder();
        achievedLadderEndTime = float.PositiveInfinity;

        // From here on, vertical motion comes only from FixedUpdate; gravity and the x freeze must
        // be undone on every exit.
        playerController.RigidBody.velocity = new Vector2(playerController.RigidBody.velocity.x, 0);
        playerController.RigidBody.gravityScale = 0;
        playerController.RigidBody.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;

        playerController.Animator.SetBool("hang", true);
    }


    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();
        Vector2 velocity = playerController.RigidBody.velocity;
        // Pressing away from the facing side lowers the player, whereas CheckForTransitions steps
        // off only when ground is below.
        if (!pullingUp && (playerController.InputController.LadderLoweringInputData.ActiveNow || playerController.InputController.AxisXData.AxisValue == -playerController.FacingDirection))
        {
            // Lowering stops once the ray from the collider center no longer hits anything ahead.
            if (LadderBottomEndCheck())
            {
                velocity.y = 0;
            }
            else
            {
                // Speed interpolates between the tile's minimum and maximum by
                // LadderClimbingSpeedPercentage; for example, a minimum of 1, a maximum of 3 and a
                // percentage of 0.5 give 2, which is negated to move down.
                velocity.y = -((lastLadder.MaxLoweringSpeed - lastLadder.MinLoweringSpeed) * playerController.LadderClimbingSpeedPercentage + lastLadder.MinLoweringSpeed);
            }
        }
        else if (!pullingUp && playerController.InputController.AxisXData.AxisValue == playerController.FacingDirection)
        {
            // Climbing stops once the ray from the top-center edge no longer hits anything ahead.
            if (LadderTopEndCheck())
            {
                velocity.y = 0;
            }
            else
            {
                velocity.y = (lastLadder.MaxClimbingSpeed - lastLadder.MinClimbingSpeed) * playerController.LadderClimbingSpeedPercentage + lastLadder.MinClimbingSpeed;
            }
        }
        else
        {
            velocity.y = 0;
        }

        playerController.RigidBody.velocity = velocity;
    }

    public override void OnUpdate()
    {
        if (CheckForTransitions())
        {
            ClimbAnimationEnded = false;
            pullingUp = false;

            playerController.Animator.SetBool("hang", false);
            playerController.Animator.SetBool("pullUp", false);
            return;
        }

        base.OnUpdate();

        // Refreshed every update, so the speeds follow the tile currently beside the player.
        GetLadder();

        PlayerInputController.AxisInputInfo axisData = playerController.InputController.AxisXData;
        if (LadderTopEndCheck())
        {
            // Only the first frame at the top is recorded; leaving the top resets the value to
            // infinity.
            if (achievedLadderEndTime == float.PositiveInfinity)
                achievedLadderEndTime = Time.time;

            // Both the time at the top and the time holding toward the ladder must exceed
            // MatchingAxisXDurationToPullUp; for example, with 0.3, the top reached at t=5 and the
            // press starting at t=5.1, the pull-up can begin after t=5.4.
            if (axisData.AxisValue == playerController.FacingDirection
                && Time.time > achievedLadderEndTime + playerController.MatchingAxisXDurationToPullUp
                && Time.time > axisData.GetStartTimeOf(playerController.FacingDirection) + playerController.MatchingAxisXDurationToPullUp)
            {
                if (LadderDismountCheck())
                {
                    playerController.Animator.SetBool("pullUp", true);
                    pullingUp = true;
                    return;
                }
            }
        }
        else
        {
            achievedLadderEndTime = float.PositiveInfinity;
        }
    }

    protected override bool CheckForTransitions()
    {
        if (base.CheckForTransitions())
            return true;

        PlayerInputController.AxisInputInfo axisData = playerController.InputController.AxisXData;
        // A buffered jump restores the physics settings and stamps LedgeDropTime, so FallingState
        // waits LedgeGrabRecoveryTime before grabbing again.
        if (playerController.InputController.JumpInputData.ActivatedInBuffor(playerController.InputController.JumpInputBuforTime))
        {
            playerController.RigidBody.constraints = RigidbodyConstraints2D.FreezeRotation;
            playerController.RigidBody.gravityScale = playerController.StandardGravityScale;
            playerController.HangingIdleState.LedgeDropTime = Time.time;
            playerController.ChangeState(playerController.LedgeJumpState);
            return true;
        }

        if (ClimbAnimationEnded)
        {


            Bounds bounds = playerController.BoxCollider.bounds;
            // Moves the body one collider width toward the facing side and one collider height up,
            // onto the space LadderDismountCheck found free.
            playerController.RigidBody.position += new Vector2(bounds.size.x * playerController.FacingDirection, bounds.size.y);
            playerController.RigidBody.constraints = RigidbodyConstraints2D.FreezeRotation;
            playerController.RigidBody.gravityScale = playerController.StandardGravityScale;
            playerController.ChangeState(playerController.IdleState);
            return true;
        }

        // Pressing away while ground is below steps off the ladder into idle.
        if (axisData.AxisValue == playerController.FacingDirection * (-1) && GroundCheck())
        {
            playerController.RigidBody.constraints = RigidbodyConstraints2D.FreezeRotation;
            playerController.RigidBody.gravityScale = playerController.StandardGravityScale;
            playerController.ConditionalFlip();
            playerController.ChangeState(playerController.IdleState);
            return true;
        }

        return false;
    }
}
