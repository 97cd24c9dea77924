/*
 * Deals one melee hit when evaluated. It stamps the attack time, box-casts from the walker's
 * collider centre in its facing direction against the player layer, damages every PlayerController
 * it hits, and always reports success.
 */
using Zenvarex.BehaviorTree;
using Zenvarex.Entites.Player;
using UnityEngine;

namespace Zenvarex.Entities.Enemies
{
    public class AttackNode : LeafNode<WalkerController>
    {
        public AttackNode(WalkerController controller) : base(controller)
        {
        }

        public override NodeStatus Evaluate()
        {
            // IsAttackReadyNode compares Time.time against this stamp, so the cooldown starts at
            // the moment the attack is made.
            controller.AttackTime = Time.time;

            var bounds = controller.BoxCollider.bounds;
            // Zero angle keeps the box axis-aligned. The cast reaches DamageBoxDistance ahead, in
            // the direction of FacingDirection (±1).
            var hits = Physics2D.BoxCastAll(bounds.center, controller.AttackBoxSize, 0,
                new Vector2(controller.FacingDirection, 0), controller.DamageBoxDistance, controller.PlayerLayerMask);
            
            foreach (var hit in hits)
            {
                if (hit.collider.gameObject.TryGetComponent(out PlayerController player))
                {
                    player.TakeDamage(controller.AttackDamage, "enemy");
                }
            }
            
            return NodeStatus.Success;
        }

        public override void Tick()
        {
        }
    }
}
