/*
 * Configures a patrolling melee enemy. Patrol, timing and hit-box values set in the inspector are
 * exposed read-only for its behavior-tree nodes. SetupTree builds a tree that, while the enemy is
 * alive, prefers an attack sequence and falls back to patrolling between two points. Awake aims
 * the first patrol leg at the left point, and the editor gizmos draw the hit boxes relative to the
 * facing direction.
 */
using Assets.Scripts.Entities.Enemies.Walker;
using Zenvarex.BehaviorTree;
using Zenvarex.BehaviorTree.AdvancedNodes;
using Zenvarex.BehaviorTree.BasicNodes;
using UnityEngine;

namespace Zenvarex.Entities.Enemies
{
    public class WalkerController : EnemyController 
    {
        [Header("Walker movement")]
        
        [SerializeField] 
        private Transform leftPatrolPoint;
        
        [SerializeField] 
        private Transform rightPatrolPoint;
        
        [SerializeField] 
        private float moveSpeed;

        [SerializeField] 
        private float maxPatrolDelay;
        
        [SerializeField] 
        private float minPatrolDelay;

        [SerializeField] 
        private float destinationAreaEpsilon;

        [SerializeField]
        private float interestInPlayerDuration;

        /// <summary>
        /// Awake sets this to the left point; it is public and writable so code outside this class
        /// can change it.
        /// </summary>
        [HideInInspector]
        public Transform PatrolDestination;

        public Transform LeftPatrolPoint => leftPatrolPoint;

        public Transform RightPatrolPoint => rightPatrolPoint;

        public float MoveSpeed => moveSpeed;

        [Header("Walker attack")]
        
        [SerializeField] 
        private float attackDamage;
        
        [SerializeField] 
        private float attackSpeed;
        
        [SerializeField] 
        private float attackDamageDelay;

        [SerializeField] 
        private float attackAnimationDuration;

        [SerializeField]
        private Vector2 attackBoxSize;

        [SerializeField]
        private float damageBoxDistance;

        [SerializeField]
        private float attackBoxDistance;

        [SerializeField]
        private Vector2 alwaysDamageBoxSize;

        [SerializeField]
        private float alwaysDamageBoxDistance;

        [SerializeField]
        private LayerMask playerLayerMask;

        /// <summary>
        /// Starts at negative infinity, so Time.time minus this value is infinite and any
        /// elapsed-time threshold is already met before the first attack.
        /// </summary>
        [HideInInspector]
        public float AttackTime = Mathf.NegativeInfinity;

        public float AttackDamage => attackDamage;

        public float AttackSpeed => attackSpeed;

        public float MaxPatrolDelay => maxPatrolDelay;

        public float MinPatrolDelay => minPatrolDelay;

        public LayerMask PlayerLayerMask => playerLayerMask;

        public Vector2 AlwaysDamageBoxSize => alwaysDamageBoxSize;

        public float AlwaysDamageBoxDistance => alwaysDamageBoxDistance;

        public float AttackDamageDelay => attackDamageDelay;

        public float AttackAnimationDuration => attackAnimationDuration;

        public float DestinationAreaEpsilon => destinationAreaEpsilon;

        public Vector2 AttackBoxSize => attackBoxSize;

        public float DamageBoxDistance => damageBoxDistance;

        public float AttackBoxDistance => attackBoxDistance;

        public float InterestInPlayerDuration => interestInPlayerDuration;

        protected override RootNode SetupTree()
        {
            var root = new RootNode();

            // The first child gates on the player being in attack range, brakes, and waits until
            // the attack is ready. Then the Attack animation is triggered, the damage delay
            // passes, damage is applied, and the rest of the animation is waited out. Because this
            // is a remembered sequence, once the trigger fires the later delays resume directly,
            // without rechecking range. Example: an animation duration of 1.0 and a damage delay
            // of 0.3 give damage at about 0.3 s and a further wait of about 0.7 s.
            var attack = new SequenceWithMemory()
                .AddBranch(new Sequence()
                    .AddBranch(new IsPlayerInRangeNode(this, AttackBoxDistance))
                    .AddBranch(new BrakeNode(this))
                    .AddBranch(new RunningUntilSuccess()
                        .SetBranch(new IsAttackReadyNode(this))))
                .AddBranch(new SetAnimationTriggerNode(this, "Attack"))
                .AddBranch(new DelayNode(AttackDamageDelay))
                .AddBranch(new AttackNode(this))
                .AddBranch(new DelayNode(AttackAnimationDuration - attackDamageDelay));

            // PatrolNode runs first, then a random pause between MinPatrolDelay and
            // MaxPatrolDelay, then ReverseDestinationNode.
            var patrol = new Sequence()
                .AddBranch(new PatrolNode(this))
                .AddBranch(new RandomDelayNode(MinPatrolDelay, MaxPatrolDelay))
                .AddBranch(new ReverseDestinationNode(this));
            
            // The alive check gates everything, and the selector tries attack before falling back
            // to patrol.
            root.SetBranch(new Sequence()
                .AddBranch(new IsAliveNode(this))
                .AddBranch(new Selector()
                    .AddBranch(attack)
                    .AddBranch(patrol)));

            // Must come after the tree is fully built, since it walks every node to hand out the
            // shared tick list.
            root.FinalizeTreeSetup();

            return root;
        }

        protected override void Awake()
        {
            base.Awake();
            // The first patrol leg heads toward the left point.
            PatrolDestination = leftPatrolPoint;
        }

        /// <summary>
        /// Editor-only drawing. The yellow boxes mark the attack-range offset, the damage offset
        /// and the body center, and all of them use AttackBoxSize. The red boxes mark the
        /// always-damage area. Offsets scale with FacingDirection, so a value of -1 with
        /// AttackBoxDistance 1.5 puts that box 1.5 units left of center.
        /// </summary>
        private void OnDrawGizmos()
        {
            
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireCube(BoxCollider.bounds.center 
                + new Vector3(AttackBoxDistance * FacingDirection, 0), AttackBoxSize);
            
            Gizmos.DrawWireCube(BoxCollider.bounds.center 
                + new Vector3(damageBoxDistance * FacingDirection,0), AttackBoxSize);
            
            Gizmos.DrawWireCube(BoxCollider.bounds.center, AttackBoxSize);

            Gizmos.color = Color.red;
            
            Gizmos.DrawWireCube(BoxCollider.bounds.center 
                + new Vector3(alwaysDamageBoxDistance * FacingDirection, 0), alwaysDamageBoxSize);
            
            Gizmos.DrawWireCube(BoxCollider.bounds.center, alwaysDamageBoxSize);
        }
    }
}
