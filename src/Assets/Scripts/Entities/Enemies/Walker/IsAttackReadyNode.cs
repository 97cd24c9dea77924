/*
 * Gates attacks on a cooldown of 1 / AttackSpeed seconds since the last AttackTime.
 */
using Zenvarex.BehaviorTree;
using Zenvarex.Entities.Enemies;

using UnityEngine;

namespace Assets.Scripts.Entities.Enemies.Walker
{
    public class IsAttackReadyNode : LeafNode<WalkerController>
    {
        public IsAttackReadyNode(WalkerController controller) : base(controller) { }

        public override NodeStatus Evaluate()
        {
            // Example: AttackSpeed 2 gives 0.5 s. An AttackSpeed of 0 gives an infinite threshold,
            // so the node never succeeds.
            if (Time.time > controller.AttackTime + 1.0f / controller.AttackSpeed)
            {
                return NodeStatus.Success;
            }
            else
            {
                return NodeStatus.Failure;
            }
        }

        public override void Tick()
        {
        }
    }
}
