/*
 * Serializable bundle of movement tuning values, editable in the Unity inspector.
 */
using System;
using UnityEngine;

[Serializable]
public struct MovementInfo
{
    public float MoveSpeed;
    public float Acceleration;
    public float Deceleration;
    public float Drag;
}
