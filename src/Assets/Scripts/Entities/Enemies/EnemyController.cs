/*
 * Base class for tree-driven enemies. Each frame's Update evaluates the tree for decisions, and
 * each FixedUpdate ticks it for physics work.
 */
using Zenvarex.BehaviorTree.BasicNodes;

namespace Zenvarex.Entities.Enemies
{
    public abstract class EnemyController : Entites.EntityController
    {
        protected RootNode behaviorTreeRoot;

        protected abstract RootNode SetupTree();

        protected virtual void FixedUpdate()
        {
            behaviorTreeRoot.Tick();
        }

        protected virtual void Update()
        {
            behaviorTreeRoot.Evaluate();
        }

        protected override void Awake()
        {
            base.Awake();

            // This runs after base.Awake, so SetupTree can already rely on health and gravity
            // scale being initialised.
            behaviorTreeRoot = SetupTree();
        }
    }
}
