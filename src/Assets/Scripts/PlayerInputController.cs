/*
 * Receives Input System callbacks and turns them into time-stamped input state that other code
 * polls. The horizontal axis is reduced to -1, 0 or 1 with a deadzone, and each change records
 * when the new direction began and when the others ended. Buttons keep press and release times
 * plus one-frame flags, so callers can ask whether a press or release fell within a buffer window
 * and, if they choose, consume it. LateUpdate clears the jump, ledge-drop and interaction flags
 * after the frame's polling.
 */
using Zenvarex.Entites.Player;
using System;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerInputController : MonoBehaviour
{
    /// <summary>
    /// Window lengths in seconds, exposed only through the read-only properties below, because the
    /// buffer queries take their window as an argument.
    /// </summary>
    [SerializeField] private float matchingXAxisLedgeHangBuforTime = 0.6f;
    [SerializeField] private float jumpInputBuforTime = 0.1f;
    [SerializeField] private float grappleBuforTime = 0.1f;
    /// <summary>
    /// Absolute axis values below this count as neutral.
    /// </summary>
    [SerializeField] private float xAxisDeadzone = 0.2f;
    public float MatchingXAxisLedgeHangBuforTime => matchingXAxisLedgeHangBuforTime;
    public float JumpInputBuforTime => jumpInputBuforTime;
    public float GrappleBuforTime => grappleBuforTime;

    /// <summary>
    /// Times start at negative infinity, so any elapsed-time check treats an event that never
    /// happened as infinitely long ago, and AxisValue starts at 0.
    /// </summary>
    private AxisInputInfo axisXData = new AxisInputInfo(float.NegativeInfinity);
    private ButtonInputInfo jumpInputData = new ButtonInputInfo(float.NegativeInfinity);
    private ButtonInputInfo ledgeDropInputData = new ButtonInputInfo(float.NegativeInfinity);
    private ButtonInputInfo interactionInputData = new ButtonInputInfo(float.NegativeInfinity);
    private ButtonInputInfo ladderLoweringInputData = new ButtonInputInfo(float.NegativeInfinity);
    public AxisInputInfo AxisXData => axisXData;
    public ButtonInputInfo JumpInputData => jumpInputData;
    public ButtonInputInfo LedgeDropInputData => ledgeDropInputData;
    public ButtonInputInfo InteractionInputData => interactionInputData;
    public ButtonInputInfo LadderLoweringInputData => ladderLoweringInputData;
    public void SetHorizontalInput(InputAction.CallbackContext context)
    {
        float value = context.ReadValue<float>();

        // With the default 0.2 deadzone, a raw 0.5 becomes 1, -0.7 becomes -1 and -0.1 becomes 0.
        int valueInt = 0;
        if (Mathf.Abs(value) >= xAxisDeadzone)
        {
            valueInt = Mathf.RoundToInt(Mathf.Sign(value));
        }

        // An unchanged direction returns early, keeping its original start time so callers can
        // measure how long it has been held.
        if (valueInt == axisXData.AxisValue)
        {
            return;
        }

        // Entering a direction stamps its start time and the end time of both other values, even
        // the one that was not the previous value.
        if (valueInt == 1) // Positive
        {
            axisXData.PositiveAxisStartTime = Time.time;
            axisXData.NeutralAxisEndTime = Time.time;
            axisXData.NegativeAxisEndTime = Time.time;
        }
        else if (valueInt == 0) // Neutral
        {
            axisXData.PositiveAxisEndTime = Time.time;
            axisXData.NeutralAxisStartTime = Time.time;
            axisXData.NegativeAxisEndTime = Time.time;
        }
        else if (valueInt == -1) // Negative
        {
            axisXData.PositiveAxisEndTime = Time.time;
            axisXData.NeutralAxisEndTime = Time.time;
            axisXData.NegativeAxisStartTime = Time.time;
        }
        else
        {
            throw new Exception("Axis x can't have value other than 0, 1, and -1");
        }

        axisXData.AxisValue = valueInt;
    }
    public void SetDroppingLedgeInput(InputAction.CallbackContext context)
    {
        // Only the started and canceled phases are recorded, and performed callbacks change
        // nothing.
        if (context.started) ledgeDropInputData.OnStarted();
        else if (context.canceled) ledgeDropInputData.OnCanceled();
    }
    public void SetJumpInput(InputAction.CallbackContext context)
    {
        if (context.started) jumpInputData.OnStarted();
        else if (context.canceled) jumpInputData.OnCanceled();
    }
    public void SetInteractionInput(InputAction.CallbackContext context)
    {
        if (context.started) interactionInputData.OnStarted();
        else if (context.canceled) interactionInputData.OnCanceled();
    }
    public void SetLadderLoweringInput(InputAction.CallbackContext context)
    {
        if (context.started) ladderLoweringInputData.OnStarted();
        else if (context.canceled) ladderLoweringInputData.OnCanceled();
    }

    /// <summary>
    /// Runs after Update, so flags set by callbacks before or during this frame's Update stay
    /// visible to polling and are then cleared.
    /// </summary>
    private void LateUpdate()
    {
        jumpInputData.OnLateUpdate();
        ledgeDropInputData.OnLateUpdate();
        interactionInputData.OnLateUpdate();
    }

    /// <summary>
    /// Current quantised axis value plus, for each of the three values, the last time it started
    /// and the last time it ended.
    /// </summary>
    public class AxisInputInfo
    {
        public int AxisValue;

        public float NegativeAxisEndTime;
        public float NeutralAxisEndTime;
        public float PositiveAxisEndTime;

        public float NegativeAxisStartTime;
        public float NeutralAxisStartTime;
        public float PositiveAxisStartTime;

        public AxisInputInfo(float defaultTime)
        {
            NegativeAxisEndTime = defaultTime;
            NeutralAxisEndTime = defaultTime;
            PositiveAxisEndTime = defaultTime;
            NegativeAxisStartTime = defaultTime;
            NeutralAxisStartTime = defaultTime;
            PositiveAxisStartTime = defaultTime;
        }

        /// <summary>
        /// Maps 1, 0 and -1 to the matching start time, and any other value throws.
        /// </summary>
        public float GetStartTimeOf(int axisValue)
        {
            if (axisValue == 1)
            {
                return PositiveAxisStartTime;
            }
            else if (axisValue == 0)
            {
                return NeutralAxisStartTime;
            }
            else if (axisValue == -1)
            {
                return NegativeAxisStartTime;
            }
            else
            {
                throw new Exception("Axis cannot have value other than 1, 0 and -1");
            }
        }
        public float GetEndTimeOf(int axisValue)
        {
            if (axisValue == 1)
            {
                return PositiveAxisEndTime;
            }
            else if (axisValue == 0)
            {
                return NeutralAxisEndTime;
            }
            else if (axisValue == -1)
            {
                return NegativeAxisEndTime;
            }
            else
            {
                throw new Exception("Axis cannot have value other than 1, 0 and -1");
            }
        }
    }

    /// <summary>
    /// State of one button: ActiveNow is true between a start and a cancel, the times hold the
    /// latest start and cancel, and the flags mark a start or cancel that happened this frame.
    /// </summary>
    public class ButtonInputInfo
    {
        private bool pressedThisFrame;
        private bool canceledThisFrame;

        public bool ActiveNow { get; private set; }
        public float activationTime;
        private float cancelationTime;

        public ButtonInputInfo(float defaultTime)
        {
            activationTime = defaultTime;
            cancelationTime = defaultTime;
        }

        /// <summary>
        /// True if the release came within bufforTime seconds before now or in this frame, so a
        /// release at 3.00 with a 0.1 buffer answers true until Time.time passes 3.10.
        /// </summary>
        public bool CancelledInBuffor(float bufforTime, bool expireAfter)
        {
            bool result = Time.time <= cancelationTime + bufforTime || canceledThisFrame;

            // With expireAfter, a true result consumes the release, so later queries return false
            // until the next cancel.
            if (expireAfter && result)
            {
                canceledThisFrame = false;
                cancelationTime = float.NegativeInfinity;
            }

            return result;
        }
        public bool ActivatedInBuffor(float bufforTime, bool expireAfter = true)
        {
            // The flag keeps a press visible this frame even with a zero buffer, until LateUpdate
            // clears it.
            bool result = Time.time <= activationTime + bufforTime || pressedThisFrame;

            if(expireAfter && result)
            {
                // Resetting both the flag and the time means one press gives at most one true
                // answer from consuming queries.
                pressedThisFrame = false;
                activationTime = float.NegativeInfinity;
            }

            return result;
        }
        public void OnStarted()
        {
            pressedThisFrame = true;
            activationTime = Time.time;
            ActiveNow = true;
        }
        public void OnCanceled()
        {
            canceledThisFrame = true;
            cancelationTime = Time.time;
            ActiveNow = false;
        }
        public void OnLateUpdate()
        {
            pressedThisFrame = false;
            canceledThisFrame = false;
        }
    }
}
