/*
 * Spawns enemies at registered marker objects as the player comes near them. Enabling the
 * component registers it with the game controller and starts or resumes spawning; disabling stops
 * all its coroutines. EnemyWaves makes one pass over the shadow list per frame, replacing active
 * enemy-type markers within range with pooled enemies while the caps allow, then starts a new
 * pass. EnemyKilled frees an alert slot, updates achievements, statistics and the kill display,
 * and completes the level at the game controller's kill target.
 */
using Belderix.AI.FPS;
using Belderix.AI;
using Belderix.Controller;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Belderix.Waves
{
    public class WavesHandler : MonoBehaviour
    {
        [System.Serializable]
        public class WaveEnemy
        {
            public List<ShadowObject> shadowList;
            /// <summary>
            /// Cap on spawned plus killed enemies for the run; once reached, the spawn passes stop
            /// restarting.
            /// </summary>
            [Range(1, 50)]public int maxEnemy = 5;
            /// <summary>
            /// Cap on enemies alive at once; every kill decrements alertEnemies and frees a slot.
            /// </summary>
            [Range(1, 10)] public int maximumInWave = 2;
            [Range(5, 100)] public float spawnPlayerDistance = 10;
        }

        /// <summary>
        /// Static, so it is shared by all handlers and is reset only by StartWave.
        /// </summary>
        public static int killedEnemies = 0;
        private bool isStart;
        public WaveEnemy waveEnemy;

        [SerializeField] private int maxEnemies;
        private Transform playerTrans;
        private float playerDistance;

        private GameObject obj;
        private int alertEnemies;

		private void OnEnable()
		{
            GameController.Instance.wavesHandler = this;
            // The first enable runs StartWave; later enables only start a new spawn pass and keep
            // the counts.
            PauseWave(false);
		}

		private void OnDisable()
		{
            PauseWave(true);
        }

		public void StartWave()
        {
            isStart = true;
            alertEnemies = 0;
            killedEnemies = 0;
            if (waveEnemy.maxEnemy > waveEnemy.shadowList.Count) 
            { 
            }
            playerTrans = GameController.Instance.fpsPlayer.transform;
            maxEnemies = waveEnemy.maxEnemy;
            StartCoroutine(EnemyWaves());
        }

        public void PauseWave(bool isPaused)
		{
            if (isPaused)
            {
                StopAllCoroutines();
            }
			else
			{
                if (!isStart)
                {
                    StartWave();
                }
				else
				{
                    StartCoroutine(EnemyWaves());
                }
			}
        }

        public void EnemyKilled()
        {
            alertEnemies--;
            killedEnemies++;
            GameController.Instance.menuManager.UpdateAchievements(Achievements.Type.EnemyKill, 1);
            GameController.Instance.menuManager.UpdateStatistics(Statistics.Type.EnemyKill, 1);
            GameController.Instance.uiController.ShowKillCount(killedEnemies, GameController.Instance.maxLevelEnemies);
            // The level ends on the target picked by the start message, not on waveEnemy.maxEnemy;
            // with a target of 3 it completes on the third kill.
            if (killedEnemies >= GameController.Instance.maxLevelEnemies)
            {
                GameController.Instance.OnGameCompleted();
                StopAllCoroutines();
            }
        }

        IEnumerator EnemyWaves()
        {
            if (alertEnemies < waveEnemy.maximumInWave)
            {
                for (int i = 0; i < waveEnemy.shadowList.Count; i++)
                {
                    if (waveEnemy.shadowList[i])
                    {
                        if (waveEnemy.shadowList[i].gameObject.activeInHierarchy)
                        {
                            if (waveEnemy.shadowList[i].waveType.Equals(WavesType.Enemy))
                            {
                                // The square root of sqrMagnitude is the straight-line distance
                                // from the player to the marker.
                                playerDistance = Mathf.Sqrt((playerTrans.transform.position - waveEnemy.shadowList[i].transform.position).sqrMagnitude);
                                if (playerDistance <= waveEnemy.spawnPlayerDistance && alertEnemies < waveEnemy.maximumInWave && alertEnemies + killedEnemies < waveEnemy.maxEnemy)
                                {
                                    // Spawning waits while the game controller reports a pause, so
                                    // no enemy appears behind the pause panel.
                                    yield return new WaitUntil(() => !GameController.Instance.IsPaused);
                                    alertEnemies++;
                                    obj = PoolingManager.Instance.getPoolGameObject(PoolObjectType.Enemy, waveEnemy.shadowList[i].transform.position, waveEnemy.shadowList[i].transform.localRotation);
                                    obj.SetActive(true);
                                    waveEnemy.shadowList[i].gameObject.SetActive(false);
                                    // Removing an entry shifts later entries down one place, so i
                                    // is stepped back to visit the entry that moved into this
                                    // index.
                                    waveEnemy.shadowList.Remove(waveEnemy.shadowList[i]);
                                    i--;
                                }
                            }
                        }
                    }
                }
            }
            yield return null;
            // Example: maxEnemy 5 with 2 alert and 3 killed gives 5, so no further pass is
            // started.
            if (alertEnemies + killedEnemies >= waveEnemy.maxEnemy)
            {
                StopCoroutine(EnemyWaves());
            }
            else
            {
                StopCoroutine(EnemyWaves());
                StartCoroutine(EnemyWaves());
            }
        }

    }
}
