/*
 * Base for nodes with an ordered list of children. Tick forwards to every child, AddBranch appends
 * a child and returns the node for chaining, and SetTickQueue hands the same list reference down
 * the whole subtree.
 */
using System.Collections.Generic;

namespace Zenvarex.BehaviorTree
{
    public abstract class CompositeNode : Node
    {
        #region Public methods

        public override void Tick()
        {
            foreach (var branch in branches)
            {
                branch.Tick();
            }
        }

        public CompositeNode AddBranch(Node branch)
        {
            branches.Add(branch);
            return this;
        }

        public override void SetTickQueue(in List<Node> reference)
        {
            base.SetTickQueue(reference);
            foreach (var branch in branches)
            {
                branch.SetTickQueue(reference);
            }
        }
        
        #endregion

        #region Protected members

        /// <summary>
        /// Children are kept in the order they were added.
        /// </summary>
        protected List<Node> branches = new List<Node>();

        #endregion
    }
}
