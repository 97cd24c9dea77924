using UnityEngine;

using Zenvarex.Helpers;

namespace Zenvarex.Entites
{
    public abstract class EntityController : MonoBehaviour
    {
        public const float GroundCheckDistance = 1e-1f;
        public const float WallCheckDistance = 5e-2f;
        public const float LedgeCheckDistance = 0.5f;

        public const float LadderBottomCheckOffset = 0.5f;

        [Header("Entity properties")]
        [SerializeField] private float maxHealth = 100.0f;

        [SerializeField] protected float minimumFallDamageHeight = 6.5f;
        [SerializeField] protected float fallDamageMuliplier = 0.3f;

        [Header("References")]
        [SerializeField] private Rigidbody2D rigidBody;
        [SerializeField] private BoxCollider2D boxCollider;
        [SerializeField] private Animator animator;
        [SerializeField] private LayerMask groundLayerMask;

        /// <summary>
        /// Gets an Rigidbody2D component
        /// </summary>
        public Rigidbody2D RigidBody => rigidBody;
        /// <summary>
        /// Gets an BoxCollider2D component
        /// </summary>
        public BoxCollider2D BoxCollider => boxCollider;
        /// <summary>
        /// Gets an Animactor component
        /// </summary>
        public Animator Animator => animator;
        /// <summary>
        /// Gets the ground LayerMask
        /// </summary>
        public LayerMask GroundLayerMask => groundLayerMask;

        /// <summary>
        /// Gets maximal value of the health, current value can not be bigger
        /// </summary>
        public float MaxHealth => maxHealth;
        public float MinimumFallDamageHeight => minimumFallDamageHeight;
        public float FallDamageMultiplier => fallDamageMuliplier;


        /// <summary>
        /// Gets default value of gravity scale
        /// </summary>
        public float StandardGravityScale { get; set; }

        /// <summary>
        /// Current value of the health
        /// </summary>
        public float CurrentHealth { get; private set; }

        /// <summary>
        /// Gets facing direction of the entity
        /// </summary>
        public int FacingDirection { get; private set; } = 1;


        protected virtual void Awake()
        {
            CurrentHealth = maxHealth;
            StandardGravityScale = rigidBody.gravityScale;
        }

        /// <summary>
        /// Decreases current value of the health
        /// </summary>
        /// <param name="value">Value of the damage</param>
        /// <param name="source">Source of the damage</param>
        public virtual void TakeDamage(float value, string source)
        {
            if (value <= 0)
            {
                return;
            }

            CurrentHealth -= value;

            if (CurrentHealth < 0)
            {
                CurrentHealth = 0;
            }
        }

        /// <summary>
        /// Calculates fall damage depending on the height, and then reduces health by the calculated value
        /// </summary>
        public virtual void ApplyFallDamage(float blocksFallen)
        {

            if (blocksFallen < minimumFallDamageHeight)
            {
                return;
            }

            var damage = Mathf.Pow(blocksFallen - minimumFallDamageHeight, 2) * fallDamageMuliplier;
            TakeDamage(damage, "fallDamage");
        }

        /// <summary>
        /// Calculates fall damage depending on the height, and then reduces health by the calculated value multiplied by <paramref name="multiplier"/>
        /// </summary>
        public virtual void ApplyFallDamage(float blocksFallen, float multiplier)
        {
            if (blocksFallen < minimumFallDamageHeight)
            {
                return;
            }

            var damage = Mathf.Pow(blocksFallen - minimumFallDamageHeight, 2) * fallDamageMuliplier;

            TakeDamage(damage * multiplier, "fallDamage");
        }

        /// <summary>
        /// Imediately increases current heal if greater than zero
        /// </summary>
        public virtual void ApplyHeal(float heal)
        {
            if (heal <= 0)
            {
                return;
            }

            CurrentHealth += heal;

            if (CurrentHealth > maxHealth)
            {
                CurrentHealth = maxHealth;
            }
        }

        /// <summary>
        /// Immediately sets velocity along the X axis to the <paramref name="target"/>
        /// </summary>
        /// <param name="target">Target value of the velocity</param>
        public void AproachVelocityX(float target)
        {
            rigidBody.velocity = new Vector2(target, rigidBody.velocity.y);
        }

        /// <summary>
        /// Gradually changes velocity along the X axis to the <paramref name="target"/> 
        /// </summary>
        /// <param name="target">Target value of the velocity</param>
        /// <param name="info">Movement info containing acceleration, deceleration and drag of the movement</param>
        public void AproachVelocityX(float target, MovementInfo info)
        {
            AproachVelocityX(target, info.Acceleration, info.Deceleration, info.Drag);
        }

        /// <summary>
        /// Gradually changes velocity along the X axis to the <paramref name="target"/>, taking into account 
        /// given <paramref name="acceleration"/>, <paramref name="deceleration"/>, <paramref name="drag"/>
        /// </summary>
        /// <param name="target">Target value of the velocity</param>
        /// <param name="acceleration">Step value defining speed of the change of the current velocity, 
        /// if the target has opposite sign than the current speed, it acts like a brake </param>
        public void AproachVelocityX(float target, float acceleration, float deceleration, float drag)
        {
            var localRigidbodyVelocity = RigidBody.velocity;
            if (target == 0.0f)
            {
                AproachVelocityX(target, drag);
                return;
            }

            if (MathZenvarex.Approximately(localRigidbodyVelocity.x, 0.0f))
            {
                AproachVelocityX(target, acceleration);
                return;
            }

            if (Mathf.Sign(target) != Mathf.Sign(localRigidbodyVelocity.x))
            {
                AproachVelocityX(target, deceleration);
                return;
            }

            if (Mathf.Abs(target) > Mathf.Abs(localRigidbodyVelocity.x))
            {
                AproachVelocityX(target, acceleration);
            }
            else
            {
                AproachVelocityX(target, drag);
            }
        }

        /// <summary>
        /// Changes velocity along the X axis to the <paramref name="target"/> by adding/substracting <paramref name="step"/> value
        /// </summary>
        /// <param name="target">Target value of the velocity</param>
        /// <param name="step">Step value defining speed of the change of the current velocity</param>
        public void AproachVelocityX(float target, float step)
        {
            var localRigidbodyVelocity = RigidBody.velocity;
            if (target == localRigidbodyVelocity.x)
            {
                return;
            }

            if (target > localRigidbodyVelocity.x)
            {
                localRigidbodyVelocity.x += step;

                if (localRigidbodyVelocity.x > target)
                    localRigidbodyVelocity.x = target;
            }
            else
            {
                localRigidbodyVelocity.x -= step;

                if (localRigidbodyVelocity.x < target)
                    localRigidbodyVelocity.x = target;
            }

            RigidBody.velocity = localRigidbodyVelocity;
        }

        /// <summary>
        /// Method that flips entity in the corresponding direction
        /// </summary>
        public virtual void Flip()
        {
            FacingDirection *= -1;
            transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        }
    }
}
