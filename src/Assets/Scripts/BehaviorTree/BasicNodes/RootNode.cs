/*
 * Tree top that owns the shared tick list: Evaluate clears it before evaluating the child, so Tick
 * runs only the nodes queued during that pass.
 */
using System.Collections.Generic;

namespace Zenvarex.BehaviorTree.BasicNodes
{
    public sealed class RootNode : DecoratorNode
    {
        #region Public methods

        /// <summary>
        /// Call once the whole tree is built, because it walks the existing children.
        /// </summary>
        public void FinalizeTreeSetup()
        {
            SetTickQueue(new List<Node>());
        }

        #endregion
        
        #region Inherited methods

        public override NodeStatus Evaluate()
        {
            tickQueue.Clear();
            return branch.Evaluate();
        }

        public override void Tick()
        {
            foreach (var node in tickQueue)
            {
                node.Tick();
            }
        }
        
        #endregion
    }
}
