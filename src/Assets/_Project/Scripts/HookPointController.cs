/*
 * Lets the player grapple to hook points in the scene. Every instance adds itself to a shared
 * static list in Awake and removes itself in OnDestroy. Its material is given a radius taken from
 * the grapple range, and each frame it is given the player's position.
 */
using Zenvarex.Entites.Player;
using System.Collections.Generic;
using UnityEngine;

public class HookPointController : MonoBehaviour
{
    /// <summary>
    /// Holds an instance from its Awake until its OnDestroy, so other code can walk every live hook
    /// point without searching the scene.
    /// </summary>
    public static List<HookPointController> HookPoints { get; private set; } = new List<HookPointController>();

    [SerializeField] private float grappleRange;

    [SerializeField] private Rigidbody2D rigidBody;

    [SerializeField] private SpriteRenderer spriteRenderer;

    public Rigidbody2D RigidBody => rigidBody;
    public float GrappleRange => grappleRange;

    private void Awake()
    {
        HookPoints.Add(this);

        // For example, a grappleRange of 10 gives 10 / 20 - 0.02 = 0.48.
        spriteRenderer.material.SetFloat("_Radius", grappleRange / 20.0f - 0.02f);
    }

    private void Update()
    {
        // Reads the player singleton every frame, so a PlayerController instance must exist for as
        // long as hook points update.
        var playerPosition = PlayerController.Instance.RigidBody.position;
        spriteRenderer.material.SetVector("_PlayerPosition", playerPosition);
    }

    private void OnDestroy()
    {
        HookPoints.Remove(this);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.magenta;
        Gizmos.DrawWireSphere(transform.position, grappleRange);
    }
}
