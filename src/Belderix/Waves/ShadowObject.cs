/*
 * Adds each marker to the wave handler's shadow list on Start; its wave type decides whether an
 * enemy is spawned there.
 */
using Belderix.AI;
using Belderix.AI.FPS;
using Belderix.Controller;
using UnityEngine;

namespace Belderix.Waves
{
    public class ShadowObject : MonoBehaviour
    {
        public WavesType waveType;

		private void Start()
        {
            GameController.Instance.wavesHandler.waveEnemy.shadowList.Add(this);
        }
    }
}
