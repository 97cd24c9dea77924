/*
 * Player death state that first checks whether a second-chance amulet revives the player, both on
 * entry and on every update. Without a revive, it plays the death animation and slows horizontal
 * movement toward zero. Once the level's scene transition time has passed, it notifies the
 * inventory and loads scene 0.
 */
using Zenvarex.Entites.Player;
using System.Linq;
using UnityEngine;

public class PlayerDeathState : PlayerState
{
    private float enterTime;

    public PlayerDeathState(PlayerController playerScript) : base(playerScript) { }

    public override void OnEnter()
    {
        // Stamped before the revive check so the delay is measured from entry.
        enterTime = Time.time;

        base.OnEnter();

        // A revive on entry returns before the death animation flag is set.
        if (CheckForTransitions()) return;

        playerController.Animator.SetBool("death", true);
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();

        playerController.AproachVelocityX(0f, playerController.ForcedStandstillMovement);
    }

    public override void OnUpdate()
    {
        if (CheckForTransitions()) return;

        base.OnUpdate();

        if(Time.time > enterTime + LevelManager.Instance.SceneTransitionTime)
        {
            playerController.InventoryController.OnPlayerDeath();
            LevelManager.Instance.LoadScene(0);
        }
    }

    protected override bool CheckForTransitions()
    {
        if (base.CheckForTransitions())
        {
            return true;
        }

        // Takes the first amulet found, and the revive branch runs only when DeleteItem reports a
        // removal.
        InventoryItem deathSaveItem = playerController.InventoryController.GetItemsWithID("secondChanceAmulet").FirstOrDefault();
        if (playerController.InventoryController.DeleteItem(deathSaveItem))
        {
            playerController.InventoryGUIController.RefreshGUI();

            // Heal is the upgrade's current value times max health, so 0.5 and 100 give 50, and
            // the upgrade is read from the persistent inventory rather than the player's.
            float healAmount = (PersistentDataManager.InventoryController.GetItemsWithID("amuletUpgrade").FirstOrDefault() as UpgradeItem).GetCurrentValue() * playerController.MaxHealth;
            playerController.ApplyHeal(healAmount);

            playerController.ChangeState(playerController.IdleState);
            return true;
        }

        return false;
    }
}
