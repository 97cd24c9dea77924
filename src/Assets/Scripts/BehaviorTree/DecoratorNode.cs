/*
 * Base for nodes that wrap a single child. Tick and SetTickQueue forward to that child, and
 * SetBranch replaces it and returns the node for chaining.
 */
using System.Collections.Generic;

namespace Zenvarex.BehaviorTree
{
    public abstract class DecoratorNode : Node
    {
        #region Public methods

        public override void Tick()
        {
            branch.Tick();
        }

        public DecoratorNode SetBranch(Node branch)
        {
            this.branch = branch;
            return this;
        }

        public override void SetTickQueue(in List<Node> reference)
        {
            base.SetTickQueue(reference);
            // Throws a null reference error if SetBranch was not called before the tree is
            // finalized.
            branch.SetTickQueue(reference);
        }

        #endregion
        
        #region Protected members

        protected Node branch;

        #endregion
    }
}
