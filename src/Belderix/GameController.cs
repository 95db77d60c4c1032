using Belderix.Inventory;
using Belderix.UI;
using Belderix.Waves;
using UnityEngine;

namespace Belderix
{
    /// <summary>
    /// Scene-wide hub: the player, its input, the game data and the scripts that register
    /// themselves here.
    /// </summary>
    public class GameController : MonoBehaviour
    {
        public FPSPlayer fpsPlayer;
        public InputControl inputControl;
        public GameData gameData;
        public MainMenuManager menuManager;
        [HideInInspector] public RFPSUIController uiController;
        [HideInInspector] public WavesHandler wavesHandler;
        [HideInInspector] public PlayerInventoryAction ivAction;
        [HideInInspector] public int maxLevelEnemies;

        static GameController _instance;
        public static GameController Instance
        {
            get
            {
                if (!_instance)
                {
                    _instance = FindObjectOfType<GameController>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Time is frozen while a pause or end panel is up.
        /// </summary>
        public bool IsPaused
        {
            get { return Time.timeScale == 0; }
        }

        public void OnGameCompleted()
        {
            uiController.OnGameCompleted();
        }

        public void ChangeWeapon(int slot, float ammount)
        {
            fpsPlayer.PlayerWeaponsComponent.SelectWeapon(slot, (int)ammount);
        }

        public void ChangePlayerState()
        {
            fpsPlayer.thirdPerson = !fpsPlayer.thirdPerson;
        }
    }
}
