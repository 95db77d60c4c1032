/*
 * Runs the in-game pause panel. Start wires the resume, home and replay buttons and applies the
 * stored sound state. Action slides the first child to the screen centre and then freezes time.
 * Every exit path restores the time scale and hides the panel before the ads manager loads a
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Belderix.UI;
namespace Belderix.GamePlay
{
	public class Paused : MonoBehaviour
	{
		[SerializeField] private Button resumeButton;
		[SerializeField] private Button homeButton;
		[SerializeField] private Button replayButton;
		[SerializeField] private MainMenuManager menuManager;
		[SerializeField] private Slider sensitivitySlider;
		[SerializeField] private Image soundImage;

		// Start is called before the first frame update
		void Start()
		{
			if (resumeButton)
			{resumeButton.onClick.AddListener(() => {OnResumeButtonClick(); });}
			if (homeButton)
			{homeButton.onClick.AddListener(() => { OnHomeButtonClick(); } );}
			if (replayButton)
			{replayButton.onClick.AddListener(() => { OnReplayButtonClick(); });}
			SetSound();
		}

		public System.Collections.IEnumerator Action()
		{
			LeanTween.move(transform.GetChild(0).transform.gameObject, new Vector3(Screen.width/2,Screen.height/2,0), 0.25f).setEase(LeanTweenType.easeInOutBack); ;
			// WaitForSeconds uses scaled time, so it has to finish before time is frozen; the 0.25
			// s slide lands inside this 0.3 s wait.
			yield return new WaitForSeconds(0.3f);
			Time.timeScale = 0;
			StopCoroutine(Action());
		}

		public void OnResumeButtonClick()
		{
			DeActive();
		}

		public void OnReplayButtonClick()
		{
			DeActive();
			if (AdsManager.Instance)
			{
				AdsManager.Instance.OnReplayButton();
				AdsManager.Instance.LoadScene(2);
			}
		}

		public void OnHomeButtonClick()
		{
			DeActive();
			if (AdsManager.Instance)
			{
				AdsManager.Instance.OnHomeButton();
				AdsManager.Instance.LoadScene(1);
			}
		}

		void DeActive()
		{
			// Time scale is restored before hiding; without this the resumed game or the next
			// scene would stay frozen at 0.
			Time.timeScale = 1;
			gameObject.SetActive(false);
		}

		public void OnSensitivityValueChanged()
		{
			menuManager.SensitivityValue = sensitivitySlider.value;
		}

		public void OnSoundButtonClick()
		{
			menuManager.IsSoundOn = !menuManager.IsSoundOn;
			SetSound();
		}

		void SetSound()
		{
			// The icon, pause flag and volume all come from the menu manager, so a toggle changes
			// the stored state first and then reapplies it here.
			soundImage.sprite = menuManager.getSoundIcon(menuManager.IsSoundOn);
			soundImage.SetNativeSize();
			AudioListener.pause = !menuManager.IsSoundOn;
			AudioListener.volume = menuManager.SoundVolume;
		}
	}
}
