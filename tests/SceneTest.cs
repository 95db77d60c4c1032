using System;
using System.Linq;
using Belderix.AI;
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
        AdsManager.initialized = false;
        scene = GameScene.Build();
    }

    protected static bool Logged(string text) => EngineLoop.Log.Any(l => l.Contains(text));

    /// <summary>Plays frames until the condition holds, for at most the given seconds.</summary>
    protected static bool RunUntil(Func<bool> condition, float seconds)
    {
        for (float t = 0; t < seconds; t += 1f / 60)
        {
            if (condition()) return true;
            EngineLoop.Run(1f / 60);
        }
        return condition();
    }

    /// <summary>The wave enemies, without the snipers placed in the scene.</summary>
    protected static Enemy[] Enemies() => EngineLoop.Objects.Where(g => g.activeInHierarchy && g.name != "Sniper").SelectMany(g => g.GetComponents<Enemy>()).ToArray();

    protected static T Field<T>(object target, string name)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly);
            if (f != null) return (T)f.GetValue(target);
        }
        throw new ArgumentException(name);
    }

    /// <summary>Shoots the enemy's head part as the player's weapon does, and plays a frame.</summary>
    protected void Shoot(Enemy enemy, float damage = 100)
    {
        enemy.GetComponentInChildren<DamageManager>().ApplyDamage(damage, scene.player.transform, false);
        EngineLoop.Run(1f / 60);
    }
}
