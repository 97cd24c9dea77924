/*
 * Core behavior-tree abstraction: every node reports a three-way status from Evaluate, and a node
 * may add itself to a shared tick list that the root fills during evaluation and ticks afterwards.
 */
using System.Collections.Generic;

namespace Zenvarex.BehaviorTree
{
    public enum NodeStatus
    {
        Success,
        Failure,
        Running,
    }

    public abstract class Node
    {
        #region Abstract methods

        public abstract NodeStatus Evaluate();

        public abstract void Tick();
        
        #endregion

        #region Public methods

        public virtual void SetTickQueue(in List<Node> reference)
        {
            tickQueue = reference;
        }
        
        #endregion

        #region Protected members

        protected List<Node> tickQueue;

        protected void IncludeInTick()
        {
            tickQueue.Add(this);
        }
        
        #endregion
    }
}
