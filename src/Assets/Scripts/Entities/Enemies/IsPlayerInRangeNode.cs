/*
 * Checks whether a living player stands ahead within a set distance. It uses the same box size and
 * facing-direction cast as AttackNode, but with its own reach.
 */
using Zenvarex.BehaviorTree;
using Zenvarex.Entites.Player;
using UnityEngine;

namespace Zenvarex.Entities.Enemies
{
    public sealed class IsPlayerInRangeNode : LeafNode<WalkerController>
    {
        /// <summary>
        /// This is the cast length in world units. It lets one walker test different ranges, such
        /// as spotting and attacking.
        /// </summary>
        private readonly float distance;

        public IsPlayerInRangeNode(WalkerController controller, float distance) : base(controller)
        {
            this.distance = distance;
        }

        public override NodeStatus Evaluate()
        {
            var bounds = controller.BoxCollider.bounds;
            var hits = Physics2D.BoxCastAll(bounds.center, controller.AttackBoxSize, 0,
                new Vector2(controller.FacingDirection, 0), distance, controller.PlayerLayerMask);

            foreach (var hit in hits)
            {
                // A RaycastHit2D converts to false when it has no collider, so empty results are
                // skipped.
                if (!hit)
                {
                    continue;
                }

                if (!hit.collider.gameObject.TryGetComponent(out PlayerController player))
                {
                    continue;
                }

                // A player in the death state counts as out of range, so the enemy does not keep
                // targeting a corpse.
                if (player.CurrentState is PlayerDeathState)
                {
                    continue;
                }

                // The first qualifying hit ends the search with success. Failure is returned only
                // when no hit qualifies.
                return NodeStatus.Success;
            }

            return NodeStatus.Failure;
        }

        public override void Tick()
        {
        }
    }
}
