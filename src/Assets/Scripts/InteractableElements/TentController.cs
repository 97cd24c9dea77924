/*
 * Tent that can be slept in once, and only while the linked campfire is lit. Interacting puts the
 * player into the sleeping state and starts a crossfade coroutine. After the level's sleeping
 * transition time, that coroutine sets the day cycle time, puts out the campfire, ends sleeping
 * and triggers the fade back.
 */
using Zenvarex.Entites.Player;
using System.Collections;
using UnityEngine;

public class TentController : InteractableElement
{
    [SerializeField] private CampfireController campfire;
    public bool Slept { get; private set; }

    protected override bool ElementActiveCondition()
    {
        if (!base.ElementActiveCondition())
        {
            return false;
        }

        if(!campfire.IsFired)
        {
            return false;
        }

        if(Slept)
        {
            return false;
        }

        return true;
    }
    protected override void OnInteraction(PlayerController player)
    {
        // Set before the coroutine starts, so ElementActiveCondition reports inactive at once and
        // a second sleep is blocked.
        Slept = true;

        player.ChangeState(player.SleepingState);
        StartCoroutine(FadeCoroutine());
    }

    private IEnumerator FadeCoroutine()
    {
        LevelManager.Instance.CrossfadeAnimator.SetTrigger("Transition");

        yield return new WaitForSeconds(LevelManager.Instance.SleepingTransitionTime);

        LevelManager.Instance.SetDayCycleTime(1f);
        campfire.Extinguish();

        // Ends sleeping through the player singleton rather than the player passed to
        // OnInteraction.
        PlayerController.Instance.SleepingState.FinishSleeping();

        LevelManager.Instance.CrossfadeAnimator.SetTrigger("End");
    }
}
