/*
 * Sets up the first level. When the level starts, hunger stops and MaxHunger is added to hunger.
 * When the next level ends, hunger resumes and the player's OnDadventureStart is called.
 */
using Zenvarex.Entites.Player;
using UnityEngine;

public class StartLevelScript : LevelScriptExtension
{
    protected override void Awake()
    {
        base.Awake();

        levelScript.AddOnStartAction(stopHunger);
        levelScript.AddOnStartAction(setMaxHunger);
        OnNextLevelEndActions += resumeHunger;
        OnNextLevelEndActions += startDadventure;
    }

    private readonly AdditionalLevelAction setMaxHunger = script =>
    {
        // Adds MaxHunger through AddHunger rather than assigning the value directly.
        PlayerController.Instance.AddHunger(PlayerController.Instance.MaxHunger);
    };
    private readonly AdditionalLevelAction resumeHunger = script =>
    {
        PlayerController.Instance.HungerStopped = false;
    };
    private readonly AdditionalLevelAction startDadventure = script =>
    {
        PlayerController.Instance.OnDadventureStart();
    };
    private readonly AdditionalLevelAction stopHunger = script =>
    {
        PlayerController.Instance.HungerStopped = true;
    };
}
