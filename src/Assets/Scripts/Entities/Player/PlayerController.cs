using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Zenvarex.Helpers;

namespace Zenvarex.Entites.Player
{
    public class PlayerController : EntityController
    {
        [Header("Movement")]
        [SerializeField] private MovementInfo onGroundMovement;
        [SerializeField] private MovementInfo inAirMovement;
        [SerializeField] private MovementInfo swingingMovement;
        [SerializeField] private MovementInfo forcedStandstillMovement;
        [SerializeField, Range(0.0f, 1.0f)] private float ladderClimbingSpeedPercentage;

        [Header("Player properties")]
        [SerializeField] private float maximumVelocityToHang = 30.0f;

        [SerializeField] private float ledgeGrabRecoveryTime = 0.1f;

        [SerializeField] private float jumpPower;
        [SerializeField] private float swingJumpPower;

        [SerializeField] private Vector2 ledgeJumpDirection;
        [SerializeField] private float ledgeJumpPower;

        [Header("References")]
        [SerializeField] private DistanceJoint2D grappleHookJoint;
        [SerializeField] private LineRenderer grappleRopeRenderer;

        [SerializeField] private PlayerInputController inputScript;
        [SerializeField] private HUDController hudController;
        [SerializeField] private PlayerInventoryController inventoryController;
        [SerializeField] private InventoryGUIController inventoryGUIController;
        [SerializeField] private Canvas tiredSpeechBubble;

        [SerializeField] private float matchingAxisXDurationToPullUp;
        [SerializeField] private float ropeUnfoldTime;

        [Header("Stats properties")]
        [SerializeField] private float maxHunger = 100.0f;

        [SerializeField] private float timeToFullyDepleteHunger;
        [SerializeField] private float timeToFullyDepleteHealth;

        [SerializeField] private bool isMidDadventure;

        private List<string> thisFrameHitsSource = new List<string>();

        /// <summary>
        /// Player's instance
        /// </summary>
        public static PlayerController Instance { get; private set; }

        /// <summary>
        /// Information about Player's movement on ground
        /// </summary>
        public MovementInfo OnGroundMovementInfo => onGroundMovement;
        /// <summary>
        /// Information about Player's movement in the air
        /// </summary>
        public MovementInfo InAirMovementInfo => inAirMovement;
        /// <summary>
        /// Information about Player's movement while swinging on the ropes
        /// </summary>
        public MovementInfo SwingingMovement => swingingMovement;
        /// <summary>
        /// Information about Player's movement while inability to perform any actions
        /// </summary>
        public MovementInfo ForcedStandstillMovement => forcedStandstillMovement;
        /// <summary>
        /// Percentage of the climbing speed compared to the OnGround speed
        /// </summary>
        public float LadderClimbingSpeedPercentage => ladderClimbingSpeedPercentage;
        /// <summary>
        /// Maximal velocity in magnitude to perform hanging action
        /// </summary>
        public float MaximumVelocityToHang => maximumVelocityToHang;
        /// <summary>
        /// Minimal uninterruptible time to fullfill LedgeGrab action
        /// </summary>
        public float LedgeGrabRecoveryTime => ledgeGrabRecoveryTime;

        /// <summary>
        /// Power of the jump
        /// </summary>
        public float JumpPower => jumpPower;

        /// <summary>
        /// Power of the SwingJump
        /// </summary>
        public float SwingJumpPower => swingJumpPower;

        /// <summary>
        /// LedgeJump's vector
        /// </summary>
        public Vector2 LedgeJumpVector => ledgeJumpDirection.normalized * ledgeJumpPower;

        /// <summary>
        /// Seconds needed to achieve matching to cancel edge hanging
        /// </summary>
        public float MatchingAxisXDurationToPullUp => matchingAxisXDurationToPullUp;

        /// <summary>
        /// Current state of the player
        /// </summary>
        public PlayerState CurrentState { get; private set; }

        public PlayerRunState RunState { get; private set; }
        public PlayerIdleState IdleState { get; private set; }
        public PlayerFallingState FallingState { get; private set; }
        public PlayerJumpState JumpState { get; private set; }
        public PlayerHangingIdleState HangingIdleState { get; private set; }
        public PlayerLedgeJumpState LedgeJumpState { get; private set; }
        public PlayerLadderState LadderState { get; private set; }
        public PlayerSwingingState SwingingState { get; private set; }
        public PlayerGrappleJumpState GrappleJumpState { get; private set; }
        public PlayerDeathState DeathState { get; private set; }
        public PlayerSleepingState SleepingState { get; private set; }

        /// <summary>
        /// Player's reference to the PlayerInputController
        /// </summary>
        public PlayerInputController InputController => inputScript;

        /// <summary>
        /// Player's reference to the HUDController
        /// </summary>
        public HUDController HUDController => hudController;

        /// <summary>
        /// Player's reference to the PlayerInventoryController
        /// </summary>
        public PlayerInventoryController InventoryController => inventoryController;

        /// <summary>
        /// Player's reference to the InventoryGUIController
        /// </summary>
        public InventoryGUIController InventoryGUIController => inventoryGUIController;

        public Canvas TiredSpeechBubble => tiredSpeechBubble;


        /// <summary>
        /// Value of player hunger
        /// </summary>
        public float CurrentHunger { get; private set; }

        /// <summary>
        /// Maximal value of player hunger
        /// </summary>
        public float MaxHunger => maxHunger;

        /// <summary>
        /// Was player hurt in the current frame
        /// </summary>
        public bool WasHurtThisFrame { get; private set; }

        /// <summary>
        /// Collection of sources of damage that player was hurt. Cleared after LateUpdate in the MainLoop
        /// </summary>
        public IReadOnlyList<string> ThisFrameHitsSource => thisFrameHitsSource;

        /// <summary>
        /// Define unfold time of the player's rope in the Swinging state 
        /// </summary>
        public float RopeUnfoldTime => ropeUnfoldTime;

        /// <summary>
        /// Checks if the player is in the middle of an adventure
        /// </summary>
        public bool IsMidDadventure
        {
            get => isMidDadventure;
            private set => isMidDadventure = value;
        }

        /// <summary>
        /// Stops HungerBar from changing its value since a quest doesn't require it
        /// </summary>
        public bool HungerStopped = false;

        /// <summary>
        /// Defines if Player's at the basecamp
        /// </summary>
        [HideInInspector] public bool IsAtCamp;

        /// <summary>
        /// Changes player's state to newState
        /// </summary>
        /// <param name="newState">New state which is going to be the player's state</param>
        public void ChangeState(PlayerState newState)
        {
            CurrentState = newState;
            CurrentState.OnEnter();
        }

        private void SetStates()
        {
            RunState = new PlayerRunState(this);
            IdleState = new PlayerIdleState(this);
            FallingState = new PlayerFallingState(this);
            JumpState = new PlayerJumpState(this);
            HangingIdleState = new PlayerHangingIdleState(this);
            LadderState = new PlayerLadderState(this);
            LedgeJumpState = new PlayerLedgeJumpState(this);
            SwingingState = new PlayerSwingingState(this, grappleHookJoint, grappleRopeRenderer);
            GrappleJumpState = new PlayerGrappleJumpState(this);
            DeathState = new PlayerDeathState(this);
            SleepingState = new PlayerSleepingState(this);

            CurrentState = IdleState;
        }


        private void Update()
        {
            CurrentState?.OnUpdate();
        }

        private void FixedUpdate()
        {
            CurrentState?.OnFixedUpdate();
        }

        protected override void Awake()
        {
            base.Awake();

            if (!ReferenceEquals(Instance, null))
            {
                Debug.LogWarning("There should be only one Player instance");
            }
            Instance = this;

            SetStates();

            CurrentHunger = maxHunger;
        }

        private void LateUpdate()
        {
            CurrentState?.OnLateUpdate();

            WasHurtThisFrame = false;
            thisFrameHitsSource.Clear();
        }

        private void OnDestroy()
        {
            Instance = null;
        }

        /// <summary>
        /// Decreases player's hunger over time.
        ///
        /// Actively damages the player if Hunger reaches 0.
        /// </summary>
        public void ApplyHunger()
        {
            if (HungerStopped)
            {
                return;
            }

            if (CurrentHunger > 0)
            {
                CurrentHunger = Mathf.Max(0, CurrentHunger - MaxHunger / (timeToFullyDepleteHunger / Time.fixedDeltaTime));
            }
            else
            {
                TakeDamage(MaxHealth / (timeToFullyDepleteHealth / Time.fixedDeltaTime), "hunger");
            }

            hudController.SetHungerValue(CurrentHunger);
        }

        /// <summary>
        /// Increases player's hunger.
        /// </summary>
        /// <param name="value">value by which the hunger is increased.</param>
        public void AddHunger(float value)
        {
            if (value <= 0)
            {
                return;
            }

            CurrentHunger += value;
            if (CurrentHunger > maxHunger)
            {
                CurrentHunger = maxHunger;
            }
            hudController.SetHungerValue(CurrentHunger);
        }

        /// <summary>
        /// Checks if currently performed facing direction and axis value are the same 
        /// and flip player if they're not.
        /// </summary>
        public void ConditionalFlip()
        {
            if (inputScript.AxisXData.AxisValue == 0)
            {
                return;
            }

            if (Mathf.Sign(inputScript.AxisXData.AxisValue) != Mathf.Sign(FacingDirection))
            {
                Flip();
            }
        }

        /// <summary>
        /// Alters default TakeDamage as it needs to insure correct set health UI representation 
        /// and provide value added to the set ThisFrameHitsSource
        /// </summary>
        /// <param name="value">value of the damage</param>
        /// <param name="source">source of the damage</param>
        public override void TakeDamage(float value, string source)
        {
            if (value <= 0)
            {
                return;
            }

            base.TakeDamage(value, source);

            WasHurtThisFrame = true;
            hudController.SetHealthValue(CurrentHealth);
            thisFrameHitsSource.Add(source);
        }

        /// <summary>
        /// Aleters default ApplyHeal as it needs to insure correct set health UI representation. 
        /// </summary>
        public override void ApplyHeal(float heal)
        {
            base.ApplyHeal(heal);

            hudController.SetHealthValue(CurrentHealth);
        }

        public void OnDadventureStart()
        {
            IsMidDadventure = true;

            if (PersistentDataManager.InventoryController.GetItemsWithID("amuletUpgrade").Count > 1)
            {
                inventoryController.AddItem(ItemPresetsGallery.GetItem("secondChanceAmulet"));
            }

            inventoryGUIController.RefreshGUI();
        }

        /// <summary>
        /// Calculates fall damage depending on the height, and then reduces health by the calculated value
        /// </summary>
        public override void ApplyFallDamage(float blocksFallen)
        {
            if (blocksFallen < minimumFallDamageHeight)
            {
                return;
            }

            var damageModifier = (PersistentDataManager.InventoryController.GetItemsWithID("bootsUpgrade").First() as
                UpgradeItem).GetCurrentValue();

            var damage = Mathf.Pow(blocksFallen - minimumFallDamageHeight, 2) * fallDamageMuliplier * damageModifier;

            TakeDamage(damage, "fallDamage");
        }

        /// <summary>
        /// Calculates fall damage depending on the height, and then reduces health by the calculated value multiplied by <paramref name="multiplier"/>
        /// </summary>
        public override void ApplyFallDamage(float blocksFallen, float multiplier)
        {
            if (blocksFallen < minimumFallDamageHeight)
            {
                return;
            }

            var damageModifier = (PersistentDataManager.InventoryController.GetItemsWithID("bootsUpgrade").First() as
                UpgradeItem).GetCurrentValue();

            var damage = Mathf.Pow(blocksFallen - minimumFallDamageHeight, 2) * fallDamageMuliplier * damageModifier;

            TakeDamage(damage * multiplier, "fallDamage");
        }

        public void OnLadderClimbAnimationEnd()
        {
            LadderState.ClimbAnimationEnded = true;
        }

        public override void Flip()
        {
            base.Flip();

            tiredSpeechBubble.transform.localScale = new Vector3(-tiredSpeechBubble.transform.localScale.x,
                tiredSpeechBubble.transform.localScale.y, tiredSpeechBubble.transform.localScale.z);
        }
    }
}
