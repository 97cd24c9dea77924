namespace Zenvarex.BehaviorTree.BasicNodes
{
    /// <summary>
    /// This composite node will evaluate all of its branches in order, stopping after hitting first Failure or Running 
    /// </summary>
    public class Sequence : CompositeNode
    {
        #region Inherited methods

        public override NodeStatus Evaluate()
        {
            // A branch runs only if all earlier ones succeeded; Running returns at once, so later
            // branches wait. No branches yields Success.
            foreach (var node in branches)
            {
                switch (node.Evaluate())
                {
                    case NodeStatus.Failure:
                        return NodeStatus.Failure;

                    case NodeStatus.Running:
                        return NodeStatus.Running;
                }
            }

            return NodeStatus.Success; // no failure, and no running means we have reached end of the list
        }
        #endregion
    }
}
