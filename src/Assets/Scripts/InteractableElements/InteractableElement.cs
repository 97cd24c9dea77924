/*
 * Base for hold-to-interact objects. Each frame, Update hides the icon and progress bar; if the
 * element is active, it looks for a player to start a hold and then advances that hold. A hold
 * starts when the player is within interactionDistance of the offset point, not dead, and holding
 * the interaction input. Once it lasts longer than interactionDuration, the subclass's
 * OnInteraction runs. Leaving range, releasing input or a hit from a disallowed source drops the
 * hold.
 */
using Zenvarex.Entites.Player;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public abstract class InteractableElement : MonoBehaviour
{
    [SerializeField] private Slider progressBarSlider;
    [SerializeField] private GameObject progressBar;
    [SerializeField] private Image interactionIcon;

    [Header("Progress bar")]
    [SerializeField] private bool showProgessBar = true;
    [Header("Interaction icon")]
    [SerializeField] private bool showInteractionIcon = true;

    [Header("Options")]
    [SerializeField] private bool interactionEnabled = true;
    [SerializeField] private float interactionDistance;
    [SerializeField] protected float interactionDuration;
    [SerializeField] private bool stopWhenHurt = true;
    [SerializeField] private string[] allowedDamageSources;
    [SerializeField] private Vector2 interactionPointOffset;

    private PlayerController currentlyProcessedPlayer;
    /// <summary>
    /// Time.time when the current hold began; it is set together with currentlyProcessedPlayer.
    /// </summary>
    private float interactionStart = float.PositiveInfinity;

    protected abstract void OnInteraction(PlayerController player);

    /// <summary>
    /// Resetting the UI first keeps it hidden on frames where the element is inactive or no player
    /// is in range.
    /// </summary>
    protected virtual void Update()
    {
        if(interactionIcon != null)
        {
            interactionIcon.enabled = false;
        }
        if(progressBar != null)
        {
            progressBar.SetActive(false);
        }
        if (progressBarSlider != null)
        {
            progressBarSlider.value = 100;
        }

        if(!ElementActiveCondition())
        {
            return;
        }

        GetPlayersToProcess();

        ProcessCurrentPlayer();
    }
    protected virtual void Awake()
    {
        if (progressBar != null)
        {
            progressBar.SetActive(false);
        }

        if (interactionIcon != null)
        {
            interactionIcon.enabled = showInteractionIcon;
        }
    }
    protected virtual bool ProcessedPlayerCondition(PlayerController player)
    {
        if(!player.InputController.InteractionInputData.ActiveNow)
        {
            return false;
        }

        // Cancels only when a hit this frame came from a source not listed in
        // allowedDamageSources. For example, hits from {"fall"} with allowed {"fall"} leave Except
        // empty, so the hold continues.
        if(player.WasHurtThisFrame && stopWhenHurt && player.ThisFrameHitsSource.Except(allowedDamageSources).Any())
        {
            return false;
        }

        return true;
    }
    protected virtual bool SearchPlayerCondition(PlayerController player)
    {
        if(Vector2.Distance(player.transform.position, transform.position + (Vector3)interactionPointOffset) > interactionDistance)
        {
            return false;
        }

        if(player.CurrentState is PlayerDeathState)
        {
            return false;
        }

        return true;
    }
    protected virtual bool ElementActiveCondition()
    {
        if(!interactionEnabled)
        {
            return false;
        }

        return true;
    }

    private void ProcessCurrentPlayer()
    {
        if(currentlyProcessedPlayer == null)
        {
            return;
        }

        if(interactionIcon != null)
        {
            interactionIcon.enabled = false;
        }
        if(progressBarSlider != null)
        {
            // Counts down from 100 to 0 over the hold: with interactionDuration 2 and 0.5 s
            // elapsed, 100 - 0.5*100/2 = 75.
            progressBarSlider.value = 100 - (Time.time - interactionStart) * 100 / interactionDuration;
        }
        if (progressBar != null)
        {
            progressBar.SetActive(showProgessBar);
        }

        // Range and input are checked again every frame. Failing either drops the player, and the
        // next hold starts again from zero.
        if (!SearchPlayerCondition(currentlyProcessedPlayer))
        {
            currentlyProcessedPlayer = null;
            return;
        }
        if (!ProcessedPlayerCondition(currentlyProcessedPlayer))
        {
            currentlyProcessedPlayer = null;
            return;
        }
        // OnInteraction fires and the player is released. If the input is still held, a new hold
        // starts next frame unless ElementActiveCondition now fails.
        if(Time.time > interactionStart + interactionDuration)
        {
            OnInteraction(currentlyProcessedPlayer);
            currentlyProcessedPlayer = null;
            return;
        }
    }
    private void GetPlayersToProcess()
    {
        // Only one player is processed at a time, and only PlayerController.Instance is ever
        // considered.
        if(currentlyProcessedPlayer != null)
        {
            return;
        }

        if (progressBar != null)
        {
            progressBar.SetActive(false);
        }

        if (progressBarSlider != null)
        {
            progressBarSlider.value = 100;
        }

        if (!SearchForPlayer())
        {
            return;
        }

        // The icon shows whenever the player is in range, even before input is pressed;
        // ProcessCurrentPlayer hides it again once a hold starts.
        if (interactionIcon != null)
        {
            interactionIcon.enabled = showInteractionIcon;
        }

        if (!ProcessedPlayerCondition(PlayerController.Instance))
        {
            return;
        }

        currentlyProcessedPlayer = PlayerController.Instance;
        interactionStart = Time.time;
    }
    private bool SearchForPlayer()
    {
        if (SearchPlayerCondition(PlayerController.Instance))
        {
            return true;
        }

        return false;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position + (Vector3)interactionPointOffset, interactionDistance);
    }
}
