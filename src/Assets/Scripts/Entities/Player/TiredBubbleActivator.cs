/*
 * Shows the player's tired bubble while the player is within activatorDistance. The bubble stays
 * visible until one second passes with no activation.
 */
using UnityEngine;

using Zenvarex.Entites.Player;

/// <summary>
/// Class that specifies when PlayerController shows the tired speech bubble
/// </summary>
public class TiredBubbleActivator : MonoBehaviour
{
    /// <summary>
    /// This flag is static, so all activators share it. Update sets it, and the first LateUpdate
    /// that frame consumes it.
    /// </summary>
    private static bool activated;

    [SerializeField] private float activatorDistance;

    private void Start()
    {
        // The bubble starts hidden. This relies on PlayerController.Instance having been set in
        // the player's Awake.
        PlayerController.Instance.TiredSpeechBubble.enabled = false;
    }

    private void Update()
    {
        if (Vector2.Distance(transform.position, PlayerController.Instance.RigidBody.position) <= activatorDistance)
        {
            activated = true;
        }
    }

    private void LateUpdate()
    {
        if (!activated)
        {
            return;
        }
        activated = false;

        PlayerController.Instance.TiredSpeechBubble.enabled = true;
        // A new countdown is started for every frame the flag was consumed.
        StartCoroutine(TurningOffCoroutine());

    }


    private System.Collections.IEnumerator TurningOffCoroutine()
    {
        var countdown = 1f;
        while (true)
        {
            countdown -= Time.deltaTime;
            if (countdown <= 0)
            {
                PlayerController.Instance.TiredSpeechBubble.enabled = false;
                yield break;
            }

            // Coroutines resume after Update and before LateUpdate. A set flag therefore means the
            // player is still near, and the one-second countdown restarts.
            if (activated)
            {
                countdown = 1f;
            }

            yield return null;
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, activatorDistance);
    }
}
