/*
 * Walks the walker toward its patrol destination along X only. It succeeds once within
 * DestinationAreaEpsilon of the target. Otherwise it faces the target and stays Running while Tick
 * applies MoveSpeed.
 */
using Zenvarex.BehaviorTree;

using UnityEngine;

namespace Zenvarex.Entities.Enemies
{
    public class PatrolNode : LeafNode<WalkerController>
    {
        public PatrolNode(WalkerController controller) : base(controller) { }

        public override NodeStatus Evaluate()
        {
            // Example: with an epsilon of 0.1, a body at x 4.95 and a target at x 5 counts as
            // arrived. X velocity is then set to zero at once.
            if (Mathf.Abs(controller.RigidBody.position.x - controller.PatrolDestination.position.x) < controller.DestinationAreaEpsilon)
            {
                controller.AproachVelocityX(0.0f);
                return NodeStatus.Success;
            }

            // A flip happens only when facing the wrong way, so evaluating every frame does not
            // cause jitter.
            if (controller.RigidBody.position.x < controller.PatrolDestination.position.x && controller.FacingDirection != 1)
            {
                controller.Flip();
            }
            else if (controller.RigidBody.position.x > controller.PatrolDestination.position.x && controller.FacingDirection != -1)
            {
                controller.Flip();
            }

            IncludeInTick();
            return NodeStatus.Running;
        }

        public override void Tick()
        {
            // Velocity is set directly to ±MoveSpeed, with no acceleration ramp.
            controller.AproachVelocityX(controller.MoveSpeed * controller.FacingDirection);
        }
    }
}
