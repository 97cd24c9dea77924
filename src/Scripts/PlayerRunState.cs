/*
 * The run state drives horizontal velocity toward axis input times the ground move speed. It goes
 * back to idle once the axis reads exactly zero, mirroring the idle state's switch to running.
 */
using Zenvarex.Entites.Player;

public class PlayerRunState : PlayerGroundedState
{
    //----CONSTRUCTOR----
    public PlayerRunState(PlayerController playerScript) : base(playerScript) { }

    //----STATE METHODS----
    public override void OnEnter()
    {
        base.OnEnter();

        if (CheckForTransitions())
            return;

        playerController.Animator.SetBool("run", true);

    }

    public override void OnUpdate()
    {
        if (CheckForTransitions())
        {
            // The run flag is only cleared on leaving from an update, since an exit during OnEnter
            // returns before the flag is set.
            playerController.Animator.SetBool("run", false);
            return;
        }

        base.OnUpdate();
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();

        playerController.AproachVelocityX(playerController.InputController.AxisXData.AxisValue * playerController.OnGroundMovementInfo.MoveSpeed, playerController.OnGroundMovementInfo);
    }




    protected override bool CheckForTransitions()
    {
        if (base.CheckForTransitions())
            return true;

        if (playerController.InputController.AxisXData.AxisValue == 0)
        {
            playerController.ChangeState(playerController.IdleState);
            return true;
        }

        return false;
    }
}
