/*
 * Exercises enemy combat in a built scene: wave spawning around the player, kill counting in the
 * HUD and in PlayerPrefs, spawns held by the pause menu, enemy weapon handling and AI states,
 * pooled bullets, damage, ragdoll drops, mission kill routing, and particle and rotation helpers.
 * Each test moves game time forward with EngineLoop.Run and then checks objects reached through
 * the inherited scene field. Several tests change the enemy prefab before the first Run, so that
 * enemies spawned afterwards start with that change. RunUntil's result is always asserted true,
 * which means its condition had to hold within the given time.
 */
using System.Collections.Generic;
using System.Linq;
using Belderix;
using Belderix.AI;
using Belderix.Generic;
using Belderix.Inventory;
using Belderix.Mission;
using ParticleFX01;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CombatTests : SceneTest
{
    /// <summary>
    /// Enemy component on the scene's enemy prefab; tests set fields on it before the first Run so
    /// that enemies spawned later start with those values.
    /// </summary>
    Enemy prefab => scene.enemyPrefab.GetComponent<Enemy>();

    [Fact]
    public void WavesSpawnNearPlayerUpToWaveLimitAndNeverReuseAPoint()
    {
        // One second is enough for the first wave: two enemies, each within 20 units of the
        // origin, two spawn points (shadows) switched off as used, shadow 4 still on, and three
        // points left in the wave's list.
        EngineLoop.Run(1);
        Enemy[] enemies = Enemies();
        Assert.Equal(2, enemies.Length);
        Assert.All(enemies, e => Assert.True(Vector3.Distance(e.transform.position, Vector3.zero) <= 20));
        Assert.Equal(2, scene.shadows.Count(s => !s.gameObject.activeSelf));
        Assert.True(scene.shadows[4].gameObject.activeSelf);
        Assert.Equal(3, scene.waves.waveEnemy.shadowList.Count);

        // After one kill the wave is back to two enemies, but shadow 4 stays active and the list
        // shrinks from three to two, so the replacement takes a fresh point instead of a used one.
        Shoot(enemies[0]);
        EngineLoop.Run(0.5f);
        Assert.Equal(2, Enemies().Length);
        Assert.True(scene.shadows[4].gameObject.activeSelf);
        Assert.Equal(2, scene.waves.waveEnemy.shadowList.Count);
    }

    [Fact]
    public void KillsCountInHudAndStatsAndCompleteTheGameAtTarget()
    {
        EngineLoop.Run(1);
        // The kill label reads count/target, e.g. "1/3" after the first kill when maxLevelEnemies
        // is 3, and both PlayerPrefs counters rise to 1 with that kill.
        int target = GameController.Instance.maxLevelEnemies;
        Shoot(Enemies()[0]);
        Assert.Equal("1/" + target, scene.killCount.GetComponentInChildren<Text>().text);
        Assert.Equal(1, PlayerPrefs.GetInt("AchievementEnemyKill"));
        Assert.Equal(1, PlayerPrefs.GetInt("StatisticsEnemyKill"));
        // Starts at 1 because the first kill already happened; the short Run before each shot
        // gives the wave time between kills.
        for (int i = 1; i < target; i++)
        {
            EngineLoop.Run(0.1f);
            Shoot(Enemies()[0]);
        }
        // Reaching the target shows the completed panel at once, and half a second later game time
        // is frozen at timeScale 0.
        Assert.True(scene.gameCompleted.gameObject.activeSelf);
        EngineLoop.Run(0.5f);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void SpawningHoldsWhileThePauseMenuIsUp()
    {
        EngineLoop.Run(1);
        // With the pause menu up, one kill leaves a single enemy even a second later, so nothing
        // spawns; 0.2 seconds after resuming there are two again.
        scene.hud.OnPauseButtonClick();
        EngineLoop.Run(0.5f);
        Shoot(Enemies()[0]);
        EngineLoop.Run(1);
        Assert.Single(Enemies());
        scene.pause.OnResumeButtonClick();
        EngineLoop.Run(0.2f);
        Assert.Equal(2, Enemies().Length);
    }

    [Fact]
    public void EnemyEquipsStartWeaponAfterSwitchTimeThenShootsThePlayer()
    {
        EngineLoop.Run(1);
        Enemy enemy = Enemies()[0];
        // The pistol starts inactive, so it is found only through the includeInactive overload;
        // once the log reports a hit on the player it must be active with fewer than 12 rounds
        // left.
        Weapon pistol = enemy.GetComponentInChildren<Weapon>(true);
        Assert.False(pistol.gameObject.activeSelf);
        Assert.True(RunUntil(() => Logged("Collide with : Player"), 4));
        Assert.True(pistol.gameObject.activeSelf);
        Assert.True(pistol.bulletLeft < 12);
        Animator animator = enemy.GetComponent<Animator>();
        Assert.Equal(1, animator.GetInteger("WeaponType"));
        // The arms layer weight must lie above zero and at most 0.5 while WeaponType reads 1.
        Assert.InRange(animator.GetLayerWeight(1), 0.0001f, 0.5f);
        // With timeScale at zero, LerpArmsLayer runs on a worker task and must still return within
        // two seconds.
        Time.timeScale = 0;
        Assert.True(System.Threading.Tasks.Task.Run(enemy.LerpArmsLayer).Wait(2000));
    }

    [Fact]
    public void EnemyAimsAtAPlayerStandingHigherAndTurnsTheBoneTheSceneGaveIt()
    {
        // Points the prefab's headBone at the DamageManager transform, which the last assertion
        // reads back after SetHeadEulerAngle.
        GameScene.Set(prefab, "headBone", scene.enemyPrefab.GetComponentInChildren<DamageManager>(true).transform);
        EngineLoop.Run(1);
        scene.player.transform.position = new Vector3(0, 3, 0);
        Enemy ahead = Enemies().First(e => e.transform.position.x == 0);
        // IsAimed is non-public on the AI base class, so it is reached through reflection and
        // invoked on the enemy at x == 0 after the player is lifted to y = 3.
        var isAimed = typeof(Belderix.AI.AI).GetMethod("IsAimed", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        Assert.True(RunUntil(() => (bool)isAimed.Invoke(ahead, null), 1));
        ahead.SetHeadEulerAngle(new Vector3(0, 30, 0));
        // The last argument compares the y angle to three decimal places.
        Assert.Equal(30f, ahead.GetComponentInChildren<DamageManager>().transform.eulerAngles.y, 3);
    }

    [Fact]
    public void StationaryEnemyFiresFromWhereItStands()
    {
        // The behaviour is set on the prefab before spawning; the enemy must reach FIRE within
        // four seconds without leaving its spawn position.
        prefab.currentBehavior = Belderix.AI.AI.Behaviour.StationaryAttack;
        EngineLoop.Run(1);
        Enemy enemy = Enemies()[1];
        Vector3 start = enemy.transform.position;
        Assert.True(RunUntil(() => enemy.currentState == Belderix.AI.AI.State.FIRE, 4));
        Assert.Equal(start, enemy.transform.position);
    }

    [Fact]
    public void CoverEnemyTakesTheFreePointCrouchesThenRisesToFire()
    {
        prefab.currentBehavior = Belderix.AI.AI.Behaviour.CoverAttack;
        EngineLoop.Run(1);
        Enemy enemy = Enemies().First(e => e.transform.position.x == 0);
        // The enemy at x == 0 must reach COVER within eight seconds, mark the cover point
        // occupied, stand within one unit of it with MoveState 2, and then reach FIRE within four
        // more seconds.
        Assert.True(RunUntil(() => enemy.currentState == Belderix.AI.AI.State.COVER, 8));
        Assert.True(scene.cover.inCover);
        Assert.True(Vector3.Distance(enemy.transform.position, scene.cover.transform.position) < 1);
        Assert.Equal(2, enemy.GetComponent<Animator>().GetInteger("MoveState"));
        Assert.True(RunUntil(() => enemy.currentState == Belderix.AI.AI.State.FIRE, 4));
    }

    [Fact]
    public void HitFromBeyondAlertDistanceAlertsTheEnemy()
    {
        prefab.currentBehavior = Belderix.AI.AI.Behaviour.StationaryAttack;
        // Three seconds lets the stationary enemies settle; with the player moved 30 units back
        // along z, bulletLeft must not change over a second.
        EngineLoop.Run(3);
        scene.player.transform.position = new Vector3(0, 0, -30);
        EngineLoop.Run(1);
        Enemy enemy = Enemies()[0];
        int left = enemy.GetComponentInChildren<Weapon>().bulletLeft;
        EngineLoop.Run(1);
        Assert.Equal(left, enemy.GetComponentInChildren<Weapon>().bulletLeft);
        // After the hit, the enemy's bulletLeft must drop within a second, showing it fires again
        // at that range.
        Shoot(enemy, 10);
        EngineLoop.Run(1);
        Assert.True(enemy.GetComponentInChildren<Weapon>().bulletLeft < left);
    }

    [Fact]
    public void OutOfAmmoSwitchesToFirstHeavyWeaponWithRounds()
    {
        // The prefab's pistol gets a single round, so the first shot empties it and the enemy has
        // to switch.
        scene.enemyPrefab.GetComponentInChildren<Weapon>(true).bulletLeft = 1;
        EngineLoop.Run(1);
        Enemy enemy = Enemies()[0];
        Assert.True(RunUntil(() => Logged("current Weapon :AK47"), 5));
        // The null-conditional covers the moment when GetComponentInChildren finds no active
        // Weapon during the switch.
        Assert.True(RunUntil(() => enemy.GetComponentInChildren<Weapon>()?.type == Weapon.WeaponType.AK47, 2));
    }

    [Fact]
    public void BulletSpeedsUpToMaxAndVanishesAfterItsLife()
    {
        // A bullet taken at the origin is inactive half a second later, and the next request
        // returns the very same object, so the pool hands out deactivated bullets again.
        GameObject hit = scene.pool.getPoolGameObject(Belderix.PoolObjectType.Bullet, Vector3.zero, Quaternion.identity);
        hit.SetActive(true);
        EngineLoop.Run(0.5f);
        Assert.False(hit.activeSelf);
        GameObject bullet = scene.pool.getPoolGameObject(Belderix.PoolObjectType.Bullet, new Vector3(0, 50, 0), Quaternion.identity);
        Assert.Same(hit, bullet);
        bullet.SetActive(true);
        // After one second the bullet moves at speed 60 or more and is past z = 20; it is still
        // active at 2.7 seconds and must vanish within the next half second, which bounds its life
        // between the two.
        EngineLoop.Run(1);
        Assert.True(bullet.GetComponent<BulletHandler>().speed >= 60);
        Assert.True(bullet.transform.position.z > 20);
        EngineLoop.Run(1.7f);
        Assert.True(bullet.activeSelf);
        Assert.True(RunUntil(() => !bullet.activeSelf, 0.5f));
    }

    [Fact]
    public void PlayerShotOnTheHeadTakesDoubleDamageShownAboveTheEnemy()
    {
        EngineLoop.Run(1);
        Enemy ahead = Enemies().First(e => e.transform.position.x == 0);
        // The fire button hits the enemy straight ahead: its TextMesh shows "-40" and
        // currentHealth, read by reflection, is 60 afterwards.
        scene.hud.OnFireButtonClick(true);
        Assert.Equal("-40", ahead.GetComponentInChildren<TextMesh>().text);
        Assert.Equal(60f, Field<float>(ahead, "currentHealth"));
    }

    [Fact]
    public void DeadEnemyBecomesRagdollWithSamePartsAndTwoDifferentDrops()
    {
        EngineLoop.Run(1);
        Enemy enemy = Enemies()[0];
        Shoot(enemy);
        EngineLoop.Run(0.1f);
        // A destroyed Unity object compares as false, so this passes once the enemy is gone; a
        // RagdollSettings then holds every body part active and two distinct drop types.
        Assert.False(enemy);
        RagdollSettings ragdoll = Object.FindObjectOfType<RagdollSettings>();
        Assert.All(ragdoll.bodyParts, p => Assert.True(p.activeSelf));
        Assert.Equal(2, ragdoll.dropItemList.Distinct().Count());
        PickUpItem pick = ragdoll.GetComponentInChildren<PickUpItem>();
        // Opening the ragdoll's pickup UI must list exactly two buttons in the inventory.
        pick.PickUpItemUI(true);
        Assert.Equal(2, scene.inventory.GetComponentsInChildren<Button>().Length);
    }

    [Fact]
    public void DropListWithOneDistinctTypeDoesNotFreezeTheGame()
    {
        // Keeps only the first onDeathDropList entry; the ragdoll must then carry a single drop,
        // and reaching the assertion at all shows the game did not hang.
        Field<List<InventoryType>>(prefab, "onDeathDropList").RemoveRange(1, 2);
        EngineLoop.Run(1);
        Shoot(Enemies()[0]);
        Assert.Single(Object.FindObjectOfType<RagdollSettings>().dropItemList);
    }

    [Fact]
    public void MissionKillsCountTowardTheirMissionNotTheWaves()
    {
        // With every enemy weapon and the start weapon set to Sniper, two kills leave the wave
        // count at "0/target" yet still complete the game.
        foreach (Weapon w in scene.enemyPrefab.GetComponentsInChildren<Weapon>(true)) w.type = Weapon.WeaponType.Sniper;
        GameScene.Set(prefab, "startWeapon", Weapon.WeaponType.Sniper);
        EngineLoop.Run(1);
        Shoot(Enemies()[0]);
        Shoot(Enemies()[0]);
        Assert.Equal("0/" + GameController.Instance.maxLevelEnemies, scene.killCount.GetComponentInChildren<Text>().text);
        Assert.True(scene.gameCompleted.gameObject.activeSelf);

        // Reset and Build give a fresh scene, and s is used from here on; a gangster enemy killed
        // during a HostageRescue mission with target 1 completes it.
        EngineLoop.Reset();
        GameScene s = GameScene.Build();
        GameScene.Set(s.enemyPrefab.GetComponent<Enemy>(), "isGangster", true);
        s.missions.currentMission.type = MissionType.HostageRescue;
        s.missions.currentMission.target = 1;
        EngineLoop.Run(1);
        Shoot(Enemies()[0]);
        Assert.True(s.gameCompleted.gameObject.activeSelf);

        EngineLoop.Reset();
        s = GameScene.Build();
        // With an M4 start weapon, the kill counts toward the wave, giving "1/target".
        GameScene.Set(s.enemyPrefab.GetComponent<Enemy>(), "startWeapon", Weapon.WeaponType.M4);
        EngineLoop.Run(1);
        Enemy unarmed = Enemies()[0];
        Shoot(unarmed);
        Assert.False(unarmed);
        Assert.Equal("1/" + GameController.Instance.maxLevelEnemies, s.killCount.GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void EffectsDeactivateWhenDeadAndRotate()
    {
        GameObject fx = new GameObject("Fx");
        // OnlyDeactivate switches this effect off; the other one has no flag and is destroyed
        // instead. Both must still be there at 0.5 s and gone by 1.6 s.
        fx.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
        GameObject gone = new GameObject("Gone");
        gone.AddComponent<CFX_AutoDestructShuriken>();
        Rotating spin = new GameObject("Spin").AddComponent<Rotating>();
        spin.rotationSpeed = new Vector3(0, 90, 0);
        EngineLoop.Run(0.5f);
        Assert.True(fx.activeSelf);
        EngineLoop.Run(1.1f);
        Assert.False(fx.activeSelf);
        Assert.False(gone);
        // At 90 degrees per second for 1.6 s the y angle is about 144; ForcedRotation(1) adds
        // another 90, e.g. 144 to 234.
        Assert.InRange(spin.transform.eulerAngles.y, 140, 146);
        spin.ForcedRotation(1);
        Assert.InRange(spin.transform.eulerAngles.y, 230, 236);
    }
}
