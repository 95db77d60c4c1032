/*
 * Reads and writes settings straight through PlayerPrefs on every access, and keeps running totals
 * for achievements and statistics.
 */
using UnityEngine;

namespace Belderix.UI
{
    /// <summary>
    /// Settings, achievements and statistics, kept in PlayerPrefs.
    /// </summary>
    public class MainMenuManager : MonoBehaviour
    {
        [SerializeField] Sprite soundOnIcon, soundOffIcon;

        public float SensitivityValue
        {
            // A key that was never stored reads as 1, so the defaults are full sensitivity and
            // full volume.
            get { return PlayerPrefs.GetFloat("Sensitivity", 1); }
            set { PlayerPrefs.SetFloat("Sensitivity", value); }
        }

        public bool IsSoundOn
        {
            // Stored as 1 or 0 because PlayerPrefs has no bool type.
            get { return PlayerPrefs.GetInt("Sound", 1) == 1; }
            set { PlayerPrefs.SetInt("Sound", value ? 1 : 0); }
        }

        public float SoundVolume
        {
            get { return PlayerPrefs.GetFloat("SoundVolume", 1); }
            set { PlayerPrefs.SetFloat("SoundVolume", value); }
        }

        public Sprite getSoundIcon(bool isOn)
        {
            return isOn ? soundOnIcon : soundOffIcon;
        }

        public void UpdateAchievements(Achievements.Type type, int value)
        {
            // The key is the prefix plus the enum name, as in AchievementEnemyKill. A missing key
            // reads 0, so two calls with value 1 leave 2.
            PlayerPrefs.SetInt("Achievement" + type, PlayerPrefs.GetInt("Achievement" + type) + value);
        }

        public void UpdateStatistics(Statistics.Type type, int value)
        {
            // A separate prefix (StatisticsEnemyKill) keeps these totals apart from achievements
            // that share the same enum name.
            PlayerPrefs.SetInt("Statistics" + type, PlayerPrefs.GetInt("Statistics" + type) + value);
        }
    }
}
