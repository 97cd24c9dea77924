/*
 * Stops the enemy horizontally in one step. AproachVelocityX(0) zeroes the X velocity and keeps Y,
 * and the node always succeeds.
 */
using Zenvarex.BehaviorTree;

namespace Zenvarex.Entities.Enemies
{
    public class BrakeNode : LeafNode<EnemyController>
    {
        public BrakeNode(WalkerController controller) : base(controller) { }

        public override NodeStatus Evaluate()
        {
            controller.AproachVelocityX(0);

            return NodeStatus.Success;
        }

        public override void Tick()
        {
        }
    }
}
