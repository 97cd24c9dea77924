/*
 * Runs the camp level's extra behaviour. When the level starts, hunger stops, the player is marked
 * as being at camp and the inventory's OnSectionTraversed is called. When the next level ends,
 * hunger resumes, the game is saved and the at-camp flag is cleared. A barrier object stays active
 * until the tent reports Slept, then Update turns it off once.
 */
using Zenvarex.Entites.Player;
using UnityEngine;

public class CampLevelScript : LevelScriptExtension
{
    [SerializeField] private GameObject barrierBeforeCampfireUsed;
    [SerializeField] private TentController tentController;

    private bool barrierDeleted;

    protected override void Awake()
    {
        base.Awake();

        // Only the tilemap renderer is disabled here, so the barrier is invisible but its
        // GameObject stays active until Update deactivates it.
        barrierBeforeCampfireUsed.GetComponent<UnityEngine.Tilemaps.TilemapRenderer>().enabled = false;
        levelScript.AddOnStartAction(stopHunger);
        levelScript.AddOnStartAction(setPlayerIsAtCamp);
        levelScript.AddOnStartAction(invokeInventoryOnSectionTraversed);
        // With delegate subscription order, the save runs after hunger has resumed and before the
        // at-camp flag is cleared.
        OnNextLevelEndActions += resumeHunger;
        OnNextLevelEndActions += saveGame;
        OnNextLevelEndActions += setPlayerIsNotAtCamp;
    }

    private void Update()
    {
        // The flag makes the barrier switch happen once, so SetActive is not called again every
        // frame after the tent has been slept in.
        if (barrierDeleted) return;
        if (!tentController.Slept) return;

        barrierDeleted = true;
        barrierBeforeCampfireUsed.SetActive(false);
    }

    /// <summary>
    /// None of these actions use their script argument; each one acts only on the PlayerController
    /// or PersistentDataManager singletons.
    /// </summary>
    private readonly AdditionalLevelAction resumeHunger = script =>
    {
        PlayerController.Instance.HungerStopped = false;
    };

    private readonly AdditionalLevelAction stopHunger = script =>
    {
        PlayerController.Instance.HungerStopped = true;
    };

    private readonly AdditionalLevelAction saveGame = script =>
    {
        PersistentDataManager.Instance.Save();
    };

    private readonly AdditionalLevelAction setPlayerIsAtCamp = script =>
    {
        PlayerController.Instance.IsAtCamp = true;
    };
    private readonly AdditionalLevelAction setPlayerIsNotAtCamp = script =>
    {
        PlayerController.Instance.IsAtCamp = false;
    };
    private readonly AdditionalLevelAction invokeInventoryOnSectionTraversed = script =>
    {
        PlayerController.Instance.InventoryController.OnSectionTraversed();
    };
}
