/*
 * Turns the enemy around by calling Flip, which negates FacingDirection and mirrors the scale. The
 * node always succeeds.
 */
using Zenvarex.BehaviorTree;

namespace Zenvarex.Entities.Enemies
{
    public class FlipNode : LeafNode<EnemyController>
    {
        public FlipNode(WalkerController controller) : base(controller) { }

        public override NodeStatus Evaluate()
        {
            controller.Flip();

            return NodeStatus.Success;
        }

        public override void Tick()
        {
        }
    }
}
