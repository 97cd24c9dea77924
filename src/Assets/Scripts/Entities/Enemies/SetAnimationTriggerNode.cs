/*
 * Fires an Animator trigger whose name is fixed at construction, then succeeds straight away.
 */
using Zenvarex.BehaviorTree;

namespace Zenvarex.Entities.Enemies
{
    public class SetAnimationTriggerNode : LeafNode<EnemyController>
    {
        private readonly string triggerName;

        public SetAnimationTriggerNode(EnemyController controller, string triggerName) : base(controller)
        {
            this.triggerName = triggerName;
        }

        public override NodeStatus Evaluate()
        {
            // The node does not wait for the animation to play or finish.
            controller.Animator.SetTrigger(triggerName);

            return NodeStatus.Success;
        }

        public override void Tick()
        {
        }
    }
}
