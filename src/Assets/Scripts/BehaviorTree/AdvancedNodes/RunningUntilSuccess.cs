/*
 * Decorator that turns its child's Failure into Running, so the parent keeps waiting until the
 * child succeeds.
 */
namespace Zenvarex.BehaviorTree.AdvancedNodes
{
    public sealed class RunningUntilSuccess : DecoratorNode
    {
        #region Inherited methods

        public override NodeStatus Evaluate()
        {
            if (branch.Evaluate() == NodeStatus.Success)
            {
                return NodeStatus.Success;
            }

            return NodeStatus.Running;
        }

        #endregion
    }
}
