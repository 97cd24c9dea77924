namespace Zenvarex.BehaviorTree.BasicNodes
{
    /// <summary>
    /// This composite node will evaluate all of its branches and return success.
    /// </summary>
    public sealed class Succeder : CompositeNode
    {
        #region Inherited methods

        public override NodeStatus Evaluate()
        {
            foreach (var node in branches)
            {
                // Every branch runs and its status is ignored, so a failing branch never stops
                // later ones.
                node.Evaluate();
            }
            
            return NodeStatus.Success;
        }
        
        #endregion
    }
}
