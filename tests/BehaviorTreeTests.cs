/*
 * Checks the behaviour-tree nodes with scripted leaves, so each test can count which branches a
 * composite visited and how it combined their results. The tests cover composites and decorators,
 * a sequence that remembers its running branch, a root that ticks only leaves queued by its latest
 * evaluation, and delay nodes that wait on frame time.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Zenvarex.BehaviorTree;
using Zenvarex.BehaviorTree.AdvancedNodes;
using Zenvarex.BehaviorTree.BasicNodes;

// J11: the behaviour-tree nodes as a library, driven through the stand-in's frame time.
public class BehaviorTreeTests
{
    /// <summary>
    /// A leaf whose statuses are set in advance; Evaluated and Ticked count calls so a test can see
    /// whether a parent reached this leaf.
    /// </summary>
    sealed class Scripted : LeafNode
    {
        readonly Queue<NodeStatus> results;
        public int Evaluated, Ticked;
        public Scripted(params NodeStatus[] results) => this.results = new Queue<NodeStatus>(results);
        /// <summary>
        /// Hands out the queued statuses in order but keeps the last one for good: with (R, S) the
        /// first call gives Running and every later call gives Success. When tickQueue is set, each
        /// evaluation also enqueues this leaf for the root's Tick.
        /// </summary>
        public override NodeStatus Evaluate() { Evaluated++; tickQueue?.Add(this); return results.Count > 1 ? results.Dequeue() : results.Peek(); }
        public override void Tick() => Ticked++;
    }

    /// <summary>
    /// Short names keep the expected results readable.
    /// </summary>
    static readonly NodeStatus S = NodeStatus.Success, F = NodeStatus.Failure, R = NodeStatus.Running;

    [Fact]
    public void CompositesAndDecoratorsCombineTheirBranches()
    {
        Assert.Equal(S, new Selector().AddBranch(new Scripted(F)).AddBranch(new Scripted(S)).Evaluate());
        Assert.Equal(R, new Selector().AddBranch(new Scripted(F)).AddBranch(new Scripted(R)).Evaluate());
        Assert.Equal(F, new Selector().AddBranch(new Scripted(F)).Evaluate());
        Assert.Equal(F, new Sequence().AddBranch(new Scripted(S)).AddBranch(new Scripted(F)).Evaluate());
        Assert.Equal(R, new Sequence().AddBranch(new Scripted(R)).AddBranch(new Scripted(F)).Evaluate());
        var last = new Scripted(F);
        // A failing first branch does not stop the Succeder: the last branch is still evaluated
        // exactly once, and the result is Success anyway.
        Assert.Equal(S, new Succeder().AddBranch(new Scripted(F)).AddBranch(last).Evaluate());
        Assert.Equal(1, last.Evaluated);
        Assert.Equal(F, new Inverter().SetBranch(new Scripted(S)).Evaluate());
        Assert.Equal(S, new Inverter().SetBranch(new Scripted(F)).Evaluate());
        Assert.Equal(R, new Inverter().SetBranch(new Scripted(R)).Evaluate());
        // A Failure from the child becomes Running, so the decorator only finishes when the child
        // succeeds.
        Assert.Equal(R, new RunningUntilSuccess().SetBranch(new Scripted(F)).Evaluate());
        Assert.Equal(S, new RunningUntilSuccess().SetBranch(new Scripted(S)).Evaluate());
        Assert.Equal(S, new DebugNode("hello").Evaluate());
    }

    [Fact]
    public void SequenceWithMemoryResumesAtTheRunningBranch()
    {
        var first = new Scripted(S);
        var second = new Scripted(R, S);
        var third = new Scripted(F, S);
        var node = new SequenceWithMemory().AddBranch(first).AddBranch(second).AddBranch(third);
        // First call: first succeeds and second runs, so the result is Running and third is not
        // reached. Second call: it resumes at second without re-running first (counts 1 and 2);
        // second succeeds and third fails, so the result is Failure.
        Assert.Equal(R, node.Evaluate());
        Assert.Equal(F, node.Evaluate());
        Assert.Equal((1, 2), (first.Evaluated, second.Evaluated));
        // After a Failure it starts again from the first branch: first goes to 2, second to 3, and
        // third's next status, Success, makes the whole sequence succeed.
        Assert.Equal(S, node.Evaluate());
        Assert.Equal((2, 3, 2), (first.Evaluated, second.Evaluated, third.Evaluated));
    }

    [Fact]
    public void RootTicksOnlyWhatThisEvaluationQueued()
    {
        var running = new Scripted(R);
        var root = new RootNode();
        root.SetBranch(new Selector().AddBranch(running));
        root.FinalizeTreeSetup();
        // The leaf is queued on both evaluations, yet Tick runs it once, so each evaluation must
        // start from an empty queue.
        root.Evaluate();
        root.Evaluate();
        root.Tick();
        Assert.Equal(1, running.Ticked);
    }

    [Fact]
    public void DelaysWaitForFrameTime()
    {
        // Resets frame time so the frame counts below begin at zero.
        Engine.Reset();
        var delay = new DelayNode(0.1f);
        var random = new RandomDelayNode(0.2f, 0.3f);
        int frames = 0;
        // The first call starts the wait and reports Running; each loop pass then advances one
        // frame.
        Assert.Equal(R, delay.Evaluate());
        while (delay.Evaluate() == R) { Engine.RunFrame(); frames++; }
        Assert.InRange(frames, 5, 6);
        // Once a delay has finished, the next call starts a new wait.
        Assert.Equal(R, delay.Evaluate());
        random.Evaluate();
        for (frames = 0; random.Evaluate() == R; frames++) Engine.RunFrame();
        // 0.2 to 0.3 s takes two to three times the 5 to 6 frames that 0.1 s took.
        Assert.InRange(frames, 10, 15);
    }
}
