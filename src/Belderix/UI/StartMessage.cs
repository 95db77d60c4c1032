/*
 * Shows the mission start popup. Each enable slides the popup to the centre, picks a kill target,
 * and writes that target into the game controller and the kill-count display. StartMission slides
 * the popup up off-screen and deactivates it half a second later.
 */
using Belderix.Controller;
using Belderix.Statistics;
using UnityEngine;
using UnityEngine.UI;

namespace Belderix.UI
{
    public class StartMessage : MonoBehaviour
    {
        [SerializeField] private GameObject _PopUp;
        [SerializeField] private Text description;
        private int randomEnemy;

		private void OnEnable()
		{
            if (_PopUp == null)
            {
                _PopUp = gameObject;
            }
            LeanTween.move(_PopUp.GetComponent<RectTransform>(), new Vector3(0,0,0), 0.25f).setEase(LeanTweenType.easeInOutBack);
            Message();
        }

		void Message()
        {
            // The integer Random.Range excludes its upper bound, so the target is 2, 3 or 4.
            randomEnemy = Random.Range(2, 5);
            description.text = "Kill :" + randomEnemy + "  Enemy \n It is the survival of the fittest situation where you have to gun down all the passengers landed along, before they take on you. Make sure you are the last man standing to win the game!";
            // This value is the level's win condition, which the wave handler checks on each kill.
            GameController.Instance.maxLevelEnemies = randomEnemy;
            GameController.Instance.uiController.ShowKillCount(0, randomEnemy);
        }

        public void StartMission()
        {
            LeanTween.move(_PopUp.GetComponent<RectTransform>(), new Vector3(0, 800, 0), 0.25f).setEase(LeanTweenType.easeInOutBack);
            // The 0.5 s delay lets the 0.25 s slide-out finish before the object is deactivated.
            Invoke("Close", 0.5f);
        }

        void Close()
        {
            CancelInvoke("Close");
            gameObject.SetActive(false);
        }
    }
}
