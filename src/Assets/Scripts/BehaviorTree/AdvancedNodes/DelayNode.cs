/*
 * Leaf node that reports Running until more than the given number of seconds of Unity game time
 * have passed since its first evaluation in a cycle. It then reports Success and rearms itself for
 * the next cycle.
 */
using UnityEngine;

namespace Zenvarex.BehaviorTree.AdvancedNodes
{
    public sealed class DelayNode : LeafNode
    {
        #region Private members

        private float delay;
        private float startTime;
        private bool initialized;

        #endregion
        
        #region Constructors

        public DelayNode(float delay)
        {
            this.delay = delay;
        }

        #endregion

        #region Inherited methods

        public override NodeStatus Evaluate()
        {
            if (!initialized)
            {
                initialized = true;
                startTime = Time.time;
            }

            // The comparison is strictly greater: with delay 0.5 started at time 2.0, an
            // evaluation at exactly 2.5 still returns Running.
            if (Time.time > startTime + delay)
            {
                initialized = false;
                return NodeStatus.Success;
            }

            return NodeStatus.Running;
        }
        
        public override void Tick() {}
        #endregion
    }
}
