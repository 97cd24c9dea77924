/*
 * Behavior tree leaf that succeeds while the enemy's current health is above zero and fails at
 * zero or below, and its Tick does nothing.
 */
using Zenvarex.BehaviorTree;
using Zenvarex.Entities.Enemies;

public class IsAliveNode : LeafNode<EnemyController>
{
    public IsAliveNode(EnemyController controller) : base(controller) { }
    public override NodeStatus Evaluate()
    {
        if (controller.CurrentHealth > 0)
        {
            return NodeStatus.Success;
        }
        else
        {
            return NodeStatus.Failure;
        }
    }

    public override void Tick()
    {
    }
}
