/*
 * Two leaf bases: one stores a typed controller reference for its subclasses, the other holds no
 * state.
 */
namespace Zenvarex.BehaviorTree
{
    public abstract class LeafNode<Controller> : Node
    {
        #region Protected members

        protected Controller controller;

        #endregion

        #region Constructors

        public LeafNode(Controller controller)
        {
            this.controller = controller;
        }

        #endregion
    }
    
    public abstract class LeafNode : Node { }
}
