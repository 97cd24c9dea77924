namespace Zenvarex.BehaviorTree.BasicNodes
{
    /// <summary>
    /// This composite node will evaluate all of its branches in order, stopping after hitting Success or Running 
    /// </summary>
    public class Selector : CompositeNode
    {
        #region Inherited methods
        
        /// <summary>
        /// Branch order is priority: a later branch is evaluated only after every earlier one
        /// fails. An empty branch list yields Failure.
        /// </summary>
        public override NodeStatus Evaluate()
        {
            foreach (var node in branches)
            {
                switch (node.Evaluate())
                {
                    case NodeStatus.Success:
                        return NodeStatus.Success;

                    case NodeStatus.Running:
                        return NodeStatus.Running;
                }
            }

            return NodeStatus.Failure; // no success, and no running means we have reached end of the list
        }
        #endregion
    }
}
