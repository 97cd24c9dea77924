/*
 * Decorator that swaps its child's Success and Failure, passes Running through unchanged, and
 * throws for any other status value.
 */
using System;

namespace Zenvarex.BehaviorTree.BasicNodes
{
    public sealed class Inverter : DecoratorNode
    {
        #region Inherited methods

        public override NodeStatus Evaluate()
        {
            // The child is evaluated exactly once per call.
            return branch.Evaluate() switch
            {
                NodeStatus.Success => NodeStatus.Failure,
                NodeStatus.Failure => NodeStatus.Success,
                NodeStatus.Running => NodeStatus.Running,
                _ => throw new Exception("Node status not supported"),
            };
        }
        
        #endregion
    }
}
