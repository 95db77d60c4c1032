using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays the example's scene from its start.</summary>
public abstract class SceneTest
{
    protected readonly GameScene scene;

    protected SceneTest()
    {
        EngineLoop.Reset();
        scene = GameScene.Build();
    }

    protected static bool Logged(string text) => EngineLoop.Log.Any(l => l.Contains(text));
}
