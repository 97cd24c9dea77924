/*
 * Swaps the patrol destination between the left and right points, so the next patrol leg heads
 * back.
 */
using Zenvarex.BehaviorTree;

namespace Zenvarex.Entities.Enemies
{
    public class ReverseDestinationNode : LeafNode<WalkerController>
    {
        public ReverseDestinationNode(WalkerController controller) : base(controller) { }

        public override NodeStatus Evaluate()
        {
            // Points are compared by reference. A destination that is neither point is left
            // unchanged, but the node still succeeds.
            if (controller.PatrolDestination == controller.LeftPatrolPoint)
            {
                controller.PatrolDestination = controller.RightPatrolPoint;
            }
            else if (controller.PatrolDestination == controller.RightPatrolPoint)
            {
                controller.PatrolDestination = controller.LeftPatrolPoint;
            }

            return NodeStatus.Success;
        }

        public override void Tick()
        {
        }
    }
}
