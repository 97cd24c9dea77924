/*
 * Sequence that remembers which child returned Running and resumes from that child on the next
 * evaluation, so earlier children are not evaluated again. A Failure, or every child succeeding,
 * resets it to the first child.
 */
namespace Zenvarex.BehaviorTree.AdvancedNodes
{
    /// <summary>
    /// This composite node will evaluate all of its branches in order, stopping after hitting first Failure or Running 
    /// </summary>
    public sealed class SequenceWithMemory : CompositeNode
    {
        #region Private members

        private int currentlyProcessedNodeIndex;

        #endregion

        #region Inherited methods

        public override NodeStatus Evaluate()
        {
            for (int i = currentlyProcessedNodeIndex; i < branches.Count; i++)
            {
                switch (branches[i].Evaluate())
                {
                    case NodeStatus.Success:
                        break;
                        
                    case NodeStatus.Failure:
                        currentlyProcessedNodeIndex = 0;
                        return NodeStatus.Failure;
                    
                    case NodeStatus.Running:
                        // Example: with children A, B and C, if A succeeds and B runs, index 1 is
                        // stored and the next call starts at B, skipping A.
                        currentlyProcessedNodeIndex = i;
                        return NodeStatus.Running;
                }
            }

            currentlyProcessedNodeIndex = 0;
            return NodeStatus.Success;
        }
        #endregion
    }
}
