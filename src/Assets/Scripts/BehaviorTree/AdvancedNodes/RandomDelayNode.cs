/*
 * Leaf node that waits like a fixed delay, but each cycle draws its wait from the configured
 * range. It holds Running until that much game time has passed, then returns Success and rearms so
 * the next cycle draws a new value.
 */
using UnityEngine;

namespace Zenvarex.BehaviorTree.AdvancedNodes
{
    public sealed class RandomDelayNode : LeafNode
    {
        #region Private members

        private float minDelay;
        private float maxDelay;
        private float delay;
        private float startTime;
        private bool initialized;
        
        #endregion
        
        #region Constructors

        public RandomDelayNode(float minDelay, float maxDelay)
        {
            this.minDelay = minDelay;
            this.maxDelay = maxDelay;
        }

        #endregion
        
        #region Inherited methods

        public override NodeStatus Evaluate()
        {
            if (!initialized)
            {
                initialized = true;
                // Float Random.Range includes both ends, and the wait is drawn only when a cycle
                // starts, not on every evaluation.
                delay = Random.Range(minDelay,maxDelay);
                startTime = Time.time;
            }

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
