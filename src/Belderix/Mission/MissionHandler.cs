/*
 * Tracks mission progress. UpdateMission counts only calls whose type matches the current mission
 * and, once the count reaches the target, calls GameController.Instance.OnGameCompleted.
 */
using UnityEngine;

namespace Belderix.Mission
{
    public enum MissionType { HostageRescue, SniperEnemy }

    /// <summary>
    /// Counts the kills of the current mission and completes the game at its target.
    /// </summary>
    public class MissionHandler : MonoBehaviour
    {
        [System.Serializable]
        public class MissionDetail
        {
            public MissionType type;
            public int target = 1;
        }

        public MissionDetail currentMission;
        /// <summary>
        /// Starts at 0 and is never reset in this class.
        /// </summary>
        int completed;

        static MissionHandler _instance;
        public static MissionHandler Instance
        {
            get
            {
                if (!_instance)
                {
                    _instance = FindObjectOfType<MissionHandler>();
                }
                return _instance;
            }
        }

        public void UpdateMission(MissionType type)
        {
            if (type != currentMission.type)
                return;
            completed++;
            // Example: with target 3, the third matching call completes the game, and each later
            // matching call completes it again.
            if (completed >= currentMission.target)
            {
                GameController.Instance.OnGameCompleted();
            }
        }
    }
}
