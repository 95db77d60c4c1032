using Belderix;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HudTests : SceneTest
{
    [Fact]
    public void StartPopupSetsTargetAndKillCount()
    {
        EngineLoop.Run(0.5f);
        int target = GameController.Instance.maxLevelEnemies;
        Assert.InRange(target, 2, 4);
        Assert.Contains("Kill :" + target, scene.startMessage.GetComponentInChildren<Text>().text);
        Assert.Equal("0/" + target, scene.killCount.GetComponentInChildren<Text>().text);
    }
}
