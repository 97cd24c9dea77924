/*
 * Plays the cat's movement, hunger, health and death through the host's commands, checking states,
 * velocities and HUD values after each step. The last three tests call the player and input
 * controllers directly with chosen numbers to check acceleration, fall damage and input handling.
 * Bar and Fill read HUD fields by their names, so those names have to match the HUD controller's
 * fields.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenvarex.Entites.Player;

// J1-J9: the cat's jobs played through the example's scenes with the start's commands; then the rules they rest on.
public class PlayerTests
{
    static PlayerController Cat => Play.Cat;
    static Vector2 Pos => Cat.RigidBody.position;
    static Vector2 Vel => Cat.RigidBody.velocity;
    /// <summary>
    /// Looks up a field named after the bar, such as healthBarSlider.
    /// </summary>
    static Slider Bar(string name) => Host.Get<Slider>(Cat.HUDController, name + "BarSlider");
    static Color Fill(string name) => Host.Get<Image>(Cat.HUDController, name + "BarFill").color;
    /// <summary>
    /// Sums the red, green and blue differences, ignores alpha, and allows a total of 0.02.
    /// </summary>
    static void Near(Color expected, Color actual) => Assert.True(Mathf.Abs(expected.r - actual.r) + Mathf.Abs(expected.g - actual.g) + Mathf.Abs(expected.b - actual.b) < 0.02f, $"{expected} != {actual}");

    [Fact]
    public void J1_WalkAndTurn()
    {
        var host = Play.Start();
        host.Do("right 30");
        Assert.IsType<PlayerRunState>(Cat.CurrentState);
        // After 30 frames the cat runs at the full speed of 6, facing right.
        Assert.Equal((6f, 1), (Vel.x, Cat.FacingDirection));
        // One frame of left input turns the cat at once while it still moves right, slowing to
        // between 1 and 5.
        host.Do("left 1");
        Assert.Equal(-1, Cat.FacingDirection);
        Assert.InRange(Vel.x, 1f, 5f);
        host.Do("wait 10");
        Assert.IsType<PlayerIdleState>(Cat.CurrentState);
        Assert.Equal(0, Vel.x);
    }

    [Fact]
    public void J2_JumpAndLand()
    {
        var host = Play.Start();
        float ground = Pos.y;
        host.Do("jump");
        Assert.IsType<PlayerJumpState>(Cat.CurrentState);
        host.Do("wait 25");
        Assert.IsType<PlayerFallingState>(Cat.CurrentState);
        // After 25 frames the cat is falling, having risen between 2 and 2.5 above the ground.
        Assert.InRange(Pos.y - ground, 2f, 2.5f);
        host.Do("wait 30");
        Assert.IsType<PlayerIdleState>(Cat.CurrentState);
        Assert.Equal(ground, Pos.y, 2);
    }

    [Fact]
    public void J3_FallDamage()
    {
        var host = Play.Start();
        host.Visit("cliff");
        // Walks right in 3-frame steps, up to 100 times, until the cat leaves the cliff edge.
        for (int i = 0; i < 100 && !(Cat.CurrentState is PlayerFallingState); i++) host.Do("right 3");
        host.Do("wait 60");
        Assert.IsType<PlayerIdleState>(Cat.CurrentState);
        Assert.InRange(Cat.CurrentHealth, 75f, 76f); // fell 10: (10 - 6.5)^2 * 2 = 24.5
        Assert.Equal(Cat.CurrentHealth, Bar("health").value);

        host = Play.Start();
        host.Visit("cliff");
        host.Do("right 90");
        Assert.InRange(Cat.CurrentHealth, 87.5f, 88f); // landed on the soft tiles: half of it
    }

    [Fact]
    public void J4_LedgeHang()
    {
        var host = Play.Start();
        host.Visit("ridge");
        host.Do("right 40");
        // A jump near the wall has to catch the ledge within 30 frames.
        host.Do("right jump");
        host.Do("right 30");
        Assert.IsType<PlayerHangingIdleState>(Cat.CurrentState);
        host.Do("jump");
        Assert.IsType<PlayerLedgeJumpState>(Cat.CurrentState);
        // A jump from a hang pushes away from the wall (left) and up.
        Assert.True(Vel.x < 0 && Vel.y > 0);
        host.Do("wait 40");
        host.Do("right jump");
        host.Do("right 30");
        Assert.IsType<PlayerHangingIdleState>(Cat.CurrentState);
        // Drop lets go of the ledge into a fall.
        host.Do("drop");
        Assert.IsType<PlayerFallingState>(Cat.CurrentState);
    }

    [Fact]
    public void J5_Ladder()
    {
        var host = Play.Start();
        var start = host.Visit("ridge").GetStartPosition();
        host.Do("right 66");
        Assert.IsType<PlayerLadderState>(Cat.CurrentState);
        float climbed = Pos.y;
        Assert.True(climbed > start.y + 1.5f);
        // Climbing down for 3 frames lowers the cat on the ladder.
        host.Do("lower 3");
        Assert.True(Pos.y < climbed);
        host.Do("jump");
        // Jumping off the ladder uses the ledge-jump state.
        Assert.IsType<PlayerLedgeJumpState>(Cat.CurrentState);
        host.Do("wait 40");
        host.Do("right 90");
        Assert.True(Cat.CurrentState is PlayerIdleState || Cat.CurrentState is PlayerRunState);
        // The cat ends on the ledge 4.4 above the level's start.
        Assert.Equal(start.y + 4.4f, Pos.y, 2);
    }

    [Fact]
    public void J6_Grapple()
    {
        var host = Play.Start();
        var hook = host.Visit("gap").Find("Hook Point").GetComponent<HookPointController>();
        var joint = Cat.GetComponent<DistanceJoint2D>();
        var rope = Cat.GetComponent<LineRenderer>();
        host.Do("right 40");
        host.Do("right jump");
        host.Do("right 20");
        // The jump starts in grapple range of the hook point.
        Assert.InRange(Vector2.Distance(Pos, hook.RigidBody.position), 0, hook.GrappleRange);
        // Jumping in range attaches the joint to the hook and shows the rope.
        host.Do("jump");
        Assert.IsType<PlayerSwingingState>(Cat.CurrentState);
        Assert.True(joint.enabled && rope.enabled);
        Assert.Same(hook.RigidBody, joint.connectedBody);
        host.Do("wait 40");
        host.Do("jump");
        Assert.IsType<PlayerGrappleJumpState>(Cat.CurrentState);
        // A second jump releases: both joint and rope are turned off.
        Assert.False(joint.enabled || rope.enabled);
    }

    [Fact]
    public void J7_HungerAndHealth()
    {
        var host = Play.Start();
        host.Visit("meadow");
        Assert.True(Cat.IsMidDadventure);
        // 1500 frames take hunger to about half.
        host.Frames(1500);
        Assert.InRange(Cat.CurrentHunger, 45f, 55f);
        Assert.Equal(Cat.CurrentHunger, Bar("hunger").value);
        // The hunger fill runs from red at 0 to yellow at 100 in proportion to hunger.
        Near(Color.Lerp(Color.red, Color.yellow, Cat.CurrentHunger / 100), Fill("hunger"));
        host.Frames(1500);
        Assert.Equal(0, Cat.CurrentHunger);
        float health = Cat.CurrentHealth;
        host.Frames(300); // 30 s to empty health: 20 in 6 s
        Assert.InRange(health - Cat.CurrentHealth, 19f, 21f);
        Assert.Equal(Cat.CurrentHealth, Bar("health").value);
        // The health fill runs from red at 0 to green at 100.
        Near(Color.Lerp(Color.red, Color.green, Cat.CurrentHealth / 100), Fill("health"));
    }

    [Fact]
    public void J8_Death()
    {
        var host = Play.Start();
        host.Visit("meadow");
        Play.Give("cowCheese");
        var dying = Cat;
        // 200 damage is more than full health.
        Cat.TakeDamage(200, "enemy");
        host.Frame();
        Assert.IsType<PlayerDeathState>(Cat.CurrentState);
        // After 110 frames a new cat exists in scene 0 and is no longer on an adventure.
        host.Frames(110);
        Assert.NotSame(dying, Cat);
        Assert.Equal(0, SceneManager.activeSceneIndex);
        Assert.False(Cat.IsMidDadventure);
        var cheese = (CheeseItem)PersistentDataManager.InventoryController.GetItemsWithID("cowCheese").Single();
        Assert.Equal(0.1f, cheese.ValueMultiplier, 3); // 0.2 on death * sack 0.5
        Assert.Contains("cowCheese", File.ReadAllText(Play.SaveFile));

        host = Play.Start();
        // 20 coins are enough to buy the amulet upgrade.
        for (int i = 0; i < 20; i++) PersistentDataManager.InventoryController.ForceAddItem(ItemPresetsGallery.GetItem("coin"));
        host.Do("inventory");
        // Looks the slot up by item ID so the click does not rely on slot order.
        int amulet = Host.OpenSlots().FindIndex(s => Host.Get<InventoryItem>(s, "correspondingItem").ItemID == "amuletUpgrade");
        host.Do($"click {amulet + 1}");
        host.Do("inventory");
        host.Visit("meadow");
        Assert.Single(Cat.InventoryController.GetItemsWithID("secondChanceAmulet"));
        // With the amulet, lethal damage leaves the cat alive at 50 health and uses the amulet up.
        Cat.TakeDamage(200, "enemy");
        host.Frame();
        Assert.IsType<PlayerIdleState>(Cat.CurrentState);
        Assert.Equal(50, Cat.CurrentHealth);
        Assert.Empty(Cat.InventoryController.GetItemsWithID("secondChanceAmulet"));
    }

    [Fact]
    public void J9_TiredBubble()
    {
        var host = Play.Start();
        host.Visit("meadow");
        Assert.False(Cat.TiredSpeechBubble.enabled);
        host.Do("right 190"); // within 2 of the activator at local x 25
        Assert.True(Cat.TiredSpeechBubble.enabled);
        // After moving away the bubble stays on for at least 20 frames and is off 50 frames later.
        host.Do("left 30");
        host.Do("wait 20");
        Assert.True(Cat.TiredSpeechBubble.enabled);
        host.Do("wait 50");
        Assert.False(Cat.TiredSpeechBubble.enabled);
    }

    [Fact]
    public void AproachVelocityXAcceleratesBrakesAndDrags()
    {
        Play.Start();
        // MoveSpeed 6, Acceleration 1, Deceleration 2 and Drag 1.5; each From call is one step,
        // and the vertical speed of 3 must stay unchanged.
        var info = new MovementInfo { MoveSpeed = 6, Acceleration = 1, Deceleration = 2, Drag = 1.5f };
        float From(float velocity, float target)
        {
            Cat.RigidBody.velocity = new Vector2(velocity, 3);
            Cat.AproachVelocityX(target, info);
            Assert.Equal(3, Vel.y);
            return Vel.x;
        }
        // Speeding up towards the target: 2 + 1 = 3.
        Assert.Equal(3, From(2, 6));
        // From rest towards -6: 0 - 1 = -1.
        Assert.Equal(-1, From(0, -6));
        // 5.5 + 1 would pass 6, so the result stops at the target.
        Assert.Equal(6, From(5.5f, 6));
        // Moving against the target uses deceleration: 3 - 2 = 1.
        Assert.Equal(1, From(3, -6));
        // -6 + 2 = -4, again deceleration.
        Assert.Equal(-4, From(-6, 6));
        // Above the target the drag applies: 6 - 1.5 = 4.5.
        Assert.Equal(4.5f, From(6, 3));
        // 1 - 2 would pass the target of 0, so the result stops at 0.
        Assert.Equal(0, From(1, 0));
    }

    [Fact]
    public void FallDamageStartsAtTheMinimumHeightAndIsScaledByBoots()
    {
        Play.Start();
        // A fall under the 6.5 minimum does no damage.
        Cat.ApplyFallDamage(6.4f);
        Assert.Equal(100, Cat.CurrentHealth);
        // (10.5 - 6.5)^2 * 2 = 32.
        Cat.ApplyFallDamage(10.5f);
        Assert.Equal(100 - 32, Cat.CurrentHealth, 3); // (10.5 - 6.5)^2 * 2
        PersistentDataManager.InventoryController.ForceAddItem(ItemPresetsGallery.GetItem("bootsUpgrade"));
        Cat.ApplyFallDamage(10.5f);
        // One boots upgrade scales the same fall to 32 * 0.6 = 19.2.
        Assert.Equal(68 - 32 * 0.6f, Cat.CurrentHealth, 3);
    }

    [Fact]
    public void InputHasAnAxisDeadzoneAndUsesUpABufferedJump()
    {
        Play.Start();
        var input = Cat.InputController;
        void Axis(float value) => input.SetHorizontalInput(new InputAction.CallbackContext(InputActionPhase.Performed, value));
        Axis(0.5f);
        // The axis is snapped to -1, 0 or 1; 0.5 counts as pressed and 0.1 falls inside the
        // deadzone.
        Assert.Equal(1, input.AxisXData.AxisValue);
        Axis(0.1f);
        Assert.Equal(0, input.AxisXData.AxisValue);
        Axis(-0.5f);
        Assert.Equal(-1, input.AxisXData.AxisValue);
        input.SetJumpInput(new InputAction.CallbackContext(InputActionPhase.Started, 1));
        // A buffered jump reads true once within the buffer time, and the read uses it up.
        Assert.True(input.JumpInputData.ActivatedInBuffor(input.JumpInputBuforTime));
        Assert.False(input.JumpInputData.ActivatedInBuffor(input.JumpInputBuforTime));
    }
}
