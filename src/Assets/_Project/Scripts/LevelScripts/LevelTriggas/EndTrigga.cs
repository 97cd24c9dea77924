/*
 * Each frame until it fires, checks whether the player is within radius of this object. When the
 * player is, it loads scene 0 and destroys itself.
 */
using UnityEngine;
using Zenvarex.Entites.Player;

public class EndTrigga : MonoBehaviour
{
    [SerializeField] private float radius;

    private bool triggered;

    private void Update()
    {
        if (triggered) return;
        if (Vector2.Distance(PlayerController.Instance.RigidBody.position, transform.position) <= radius)
        {
            // Set before Trigga runs, so the scene load is requested only once.
            triggered = true;
            Trigga();
        }
    }

    private void Trigga()
    {
        LevelManager.Instance.LoadScene(0);
        Destroy(gameObject);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position, radius);
    }
}
