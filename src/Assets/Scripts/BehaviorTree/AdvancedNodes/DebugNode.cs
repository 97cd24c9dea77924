/*
 * Behavior-tree leaf that writes its fixed message to the Unity console on every evaluation and
 * always reports Success, so it never stalls a sequence it sits in.
 */
using UnityEngine;

namespace Zenvarex.BehaviorTree.AdvancedNodes
{
    public sealed class DebugNode : LeafNode
    {
        #region Private members

        private readonly string message;
        
        #endregion
        
        #region Constructors

        public DebugNode(string message)
        {
            this.message = message;
        }

        #endregion
        
        #region Inherited methods

        public override NodeStatus Evaluate()
        {
            Debug.Log(message);
            return NodeStatus.Success;
        }

        /// <summary>
        /// Empty because the logging happens in Evaluate and nothing is queued for ticking.
        /// </summary>
        public override void Tick() { }
        
        #endregion
    }
}
