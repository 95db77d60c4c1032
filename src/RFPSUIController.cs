/*
 * Gameplay HUD controller. It registers itself with the game controller in Awake and forwards HUD
 * button presses to the input control. It opens the pause, fail and complete panels by activating
 * each one and running its Action coroutine, and it drives the progress, timer, kill-count and
 * generic-button widgets. Two coroutine chains keep their own state: bomb defusing measures how
 * long the button is held against defuseTime and raises OnBombDefused, and the countdown set by
 * StartTimer raises End at zero unless StopTimer is called first.
 */
using Belderix;
using Belderix.Achievements;
using Belderix.Controller;
using Belderix.Generic;
using Belderix.GamePlay;
using Belderix.Inventory;
using Belderix.Statistics;
using Belderix.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class RFPSUIController : MonoBehaviour {

	[SerializeField] Image iconImage;
	[SerializeField] Image sprintIcon;

	[SerializeField] Paused _pause;
	[SerializeField] GameFailed _gameFailed;
	[SerializeField] GameCompleted _gameCompleted;

	[HideInInspector] public GameObject leftCoverButton;
	[HideInInspector] public GameObject rightCoverButton;

	[SerializeField, Header("------------Game Start PopUp----------"),Space]
	StartMessage startMessage;
	[SerializeField] List<GameObject> hideOnThirstAlert;

	[SerializeField, Space,Header("------------ProgressBar----------")]
	GameObject progressDialog;
	[SerializeField] Image progressImage;
	[SerializeField] Image progressIcon;
	[SerializeField] Text progressMsg;

	[SerializeField,Header("------------Defuse Bomb----------"),Space]
	GameObject defuseButton;
	/// <summary>
	/// Seconds the defuse button must be held; ShowDefuseBombButton replaces it only when the
	/// button is assigned.
	/// </summary>
	float defuseTime = 10;
	float currentTime;
	float startTime;
	/// <summary>
	/// True while the defuse button is held; each defuse pass reads it to decide whether to
	/// continue.
	/// </summary>
	bool isDefusing;

	[SerializeField, Space, Header("------------Timer----------")]
	GameObject TimerObject;
	[SerializeField] Text timerText;
	System.TimeSpan timeSpan;

	[Header("------------Generic----------"), SerializeField, Space]
    Button genericButton;
	Image buttonImage;
    public delegate void ButtonClick();
    /// <summary>
    /// Static, so subscriptions are shared across instances and stay until they are removed.
    /// </summary>
    public static event ButtonClick onClick;
	public delegate void Timer();
	/// <summary>
	/// Raised by the countdown when it reaches zero without StopTimer having been called.
	/// </summary>
	public event Timer End;

	[SerializeField, Header("------------Time Counter----------"), Space]
	TimerDetail _timerDetail;
	[Serializable, SerializeField]
	class TimerDetail
	{
		public float currentTime;
		public float tempTime;
		/// <summary>
		/// Countdown length in seconds; StartTimer overwrites it.
		/// </summary>
		public float maxTime = 10;
	}
	public static event ButtonClick OnBombDefused;

	bool isPaused;
	IEnumerator timeCounter;
	IEnumerator bombDefusing;

	[SerializeField,Header("------------InApp Store----------"),Space]
	Belderix.InAppStore.InAppStore inappStore;

	[SerializeField, Header("------------Kill Count----------"),Space]
	Belderix.Controller.UIElement killCount;

	void Awake()
	{
		// Registering in Awake makes this reference available on the game controller before Start
		// methods run.
		GameController.Instance.uiController = this;
	}

	void Start()
	{
		if (genericButton)
		{
			genericButton.onClick.AddListener(() => { OnGenericButtonClick(); });
		}
		if (AdsManager.Instance)
		{
			AdsManager.Instance.SetCanvas(gameObject);
			AdsManager.Instance.ShowBannerTop();
		}
		if (RfpsSoundController.Instance)
		{
			RfpsSoundController.Instance.PlayMusic(RfpsSoundController.SoundType.GamePlay);
		}
	}

	public void ChangeWeaponIcon(Sprite sprite)
	{
		if (iconImage)
		{
			iconImage.sprite = sprite;
		}
	}

	public void OnCoverButtonClick(bool isTrue)
	{
		GameController.Instance.inputControl.Crouch(isTrue);
	}

	public void OnNextCoverButtonClick()
	{
		GameController.Instance.inputControl.NextDestination();
	}

	public void OnFireButtonClick(bool isTrue)
	{
		GameController.Instance.inputControl.Fire(isTrue);
	}

	public void OnReloadButtonClick()
	{
		GameController.Instance.inputControl.RelodWeapon();
	}

	public void OnZoomButtonClick()
	{
		GameController.Instance.inputControl.ZoomWeapon();
	}

	public void OnNextWeaponButtonClick(bool isTrue)
	{
		GameController.Instance.inputControl.SelectNextWeapon(isTrue);
	}

	public void OnPrevWeaponButtonClick(bool isTrue)
	{
		GameController.Instance.inputControl.SelectPreviousWeapon(isTrue);
	}
	public void OnGameTypeButtonClick()
	{
		GameController.Instance.inputControl.ChangeGameType();
	}

	public void OnLeftCoverButtonClick()
	{
		GameController.Instance.inputControl.LeftDestination();
	}
	public void OnRightCoverButtonClick()
	{
		GameController.Instance.inputControl.RightDestination();
	}

	public void OnGrenadeButtonClick(bool hold)
	{
		GameController.Instance.inputControl.SelectGrenade(hold);
	}

	public void OnProneButtonClick(bool isProne)
	{
		GameController.Instance.inputControl.Prone(isProne);
	}

	public void OnJumpButtonClick(bool isJump)
	{
		GameController.Instance.inputControl.Jump(isJump);
	}

	public void OnSprintButtonClick()
	{
		GameController.Instance.inputControl.Sprint();
	}

	public void SprintIcon(bool isTrue)
	{
		if (sprintIcon)
		{
			sprintIcon.gameObject.SetActive(isTrue);
		}
	}


	public void OnInventoryButtonClick()
	{
		InventorySystem.Instance.ShowPlayerInventory();
	}

	public void OnPauseButtonClick()
	{
		_pause.gameObject.SetActive(true);
		StartCoroutine(_pause.Action());
		if (AdsManager.Instance)
		{
			AdsManager.Instance.OnGamePause();
		}
	}

	public void FpsToTps()
	{
		if (GameController.Instance)
		{
			GameController.Instance.ChangePlayerState();
		}
	}

    public void OnGameFailed()
    {
		if (AdsManager.Instance)
		{
			AdsManager.Instance.OnGameFail();
		}
		_gameFailed.gameObject.SetActive(true);
		StartCoroutine(_gameFailed.Action());
	}

    public void OnGameCompleted()
	{
		if (AdsManager.Instance)
		{
			AdsManager.Instance.OnGameComplete();
		}
		_gameCompleted.gameObject.SetActive(true);
		StartCoroutine(_gameCompleted.Action());
	}

	public void SetCoverButton(bool isActive)
	{
		// These fields are hidden from the Inspector and never assigned in this class, so they
		// must be set before this call.
		leftCoverButton.SetActive(isActive);
		rightCoverButton.SetActive(isActive);
	}

	public void ShowStartMessage()
	{
		startMessage.gameObject.SetActive(true);
	}

	public void ThirstAlert(bool isAlert)
	{
		foreach(GameObject obj in hideOnThirstAlert)
		{
			if (obj)
			{
				obj.SetActive(!isAlert);
			}
		}
	}

	public void HungerAlert(bool isAlert)
	{
		foreach (GameObject obj in hideOnThirstAlert)
		{
			if (obj)
			{
				obj.SetActive(!isAlert);
			}
		}
	}

	/// <summary>
	/// ShowProgress(false) hides the dialog and also resets the text to the default, the fill to 0
	/// and the icon to null.
	/// </summary>
	public void ShowProgress(bool isActive = true, float value = 0, string msg = "Progress..", Sprite icon = null)
	{
		progressDialog.SetActive(isActive);
		progressMsg.text = msg;
		progressImage.fillAmount = value;
		progressIcon.sprite = icon;
	}

	public void ShowProgressBar(float value)
	{
		progressImage.fillAmount = value;
	}

	public void ShowProgressBar(float value,string msg)
	{
		progressImage.fillAmount = value;
		progressMsg.text = msg;
	}

	public void ShowDefuseBombButton(bool isActive,float _defuseTime)
	{
		if (defuseButton)
		{
			defuseTime = _defuseTime;
			defuseButton.SetActive(isActive);
		}
	}

	public void OnDefuseButtonClick(bool isPressed)
	{
		// Stored before the branch, so a running pass sees a release on its next frame and closes
		// the dialog.
		isDefusing = isPressed;
		if (isPressed)
		{
			startTime = Time.time;
			currentTime = 0;
			ShowProgress(isPressed, currentTime, "Defusing Bomb ..", GameController.Instance.gameData.BombDefusingIcon);
			// A new press stops the running pass, so one chain times the defuse.
			if (bombDefusing != null)
			{StopCoroutine(bombDefusing);}
			bombDefusing = BombDefusing();
			StartCoroutine(bombDefusing);
		}
		else
		{
			StopCoroutine(BombDefusing());
		}
	}

	IEnumerator BombDefusing()
	{
		// Elapsed time is measured from the press, not from this pass, so restarting a pass each
		// frame keeps the running total.
		currentTime = Time.time - startTime;
		// Example: with defuseTime 10 and 2.5 s held, the fill is 0.25 and the text reads
		// "Defusing Bomb 25 %".
		ShowProgressBar(currentTime/defuseTime, "Defusing Bomb "+ (currentTime / defuseTime*100).ToString("00")+" %");
		yield return null;
		// Each pass covers one frame and starts a fresh pass while the button is held and time
		// remains; the stored reference lets a new press stop the chain.
		if (currentTime<defuseTime && isDefusing)
		{
			StopCoroutine(BombDefusing());
			bombDefusing = BombDefusing();
			StartCoroutine(bombDefusing);
		}
		else if (isDefusing)
		{
			// Reached after a full hold: the event is raised, the finished message shows, the
			// button hides, and the dialog closes one second later.
			if (OnBombDefused != null)
			{
				OnBombDefused();
			}
			ShowProgressBar(currentTime / defuseTime, "Bomb Has Been Defused..");
			defuseButton.SetActive(false);
			yield return new WaitForSeconds(1);
			ShowProgress(false);
			StopCoroutine(BombDefusing());
		}
		else
		{
			// Released early: the dialog closes and no event is raised.
			ShowProgress(false);
			StopCoroutine(BombDefusing());
		}
	}

	public void ShowTimerText(float timeSec)
	{
		// Only the TimeSpan minute and second parts are shown, so 125 s and 3725 s both read "02 :
		// 05".
		timeSpan = System.TimeSpan.FromSeconds(timeSec);
		timerText.text = timeSpan.Minutes.ToString("00") + " : " + timeSpan.Seconds.ToString("00");
		// A zero or negative time hides the timer.
		if (timeSec > 0)
		{TimerObject.SetActive(true);}
		else
		{TimerObject.SetActive(false);}
	}

	public void ShowTimerText(float timeSec, bool isActive)
	{
		timeSpan = System.TimeSpan.FromSeconds(timeSec);
		timerText.text = timeSpan.Minutes.ToString("00") + " : " + timeSpan.Seconds.ToString("00");
		// Here the caller decides visibility, so a zero time can stay on screen.
		TimerObject.SetActive(isActive);
	}

	public void ShowTimerText(float timeSec,string description)
	{
		timeSpan = System.TimeSpan.FromSeconds(timeSec);
		timerText.text = timeSpan.Minutes.ToString("00") + " : " + timeSpan.Seconds.ToString("00") + " "+ description;
		if (timeSec > 0)
		{TimerObject.SetActive(true);}
		else
		{TimerObject.SetActive(false);}
	}
	public void ShowButton(Sprite sprite,bool isShow)
	{
		// The button's image is cached the first time it is needed.
		if (!buttonImage)
		{buttonImage = genericButton.image;}
		buttonImage.sprite = sprite;
        genericButton.gameObject.SetActive(isShow);
    }

	void OnGenericButtonClick()
	{
		if (onClick != null)
		{onClick();}
	}

	IEnumerator TimeCounter()
	{
		// Waits until game time has begun, so tempTime records a real start stamp.
		yield return new WaitUntil(() => Time.time > 0);
		_timerDetail.tempTime = Time.time;
		// Counter is polled every frame and updates the display until time runs out; StopTimer
		// ends the wait early instead.
		yield return new WaitUntil(() => Counter() || isPaused);
		if (isPaused)
		{ShowTimerText(0);}
		else
		{
			if (End != null)
			{End();}
		}
		StopCoroutine(TimeCounter());
	}

	bool Counter()
	{
		// Example: maxTime 10, started at 3 s, now 8.5 s gives 4.5 s left.
		_timerDetail.currentTime = _timerDetail.maxTime - (Time.time - _timerDetail.tempTime);
		ShowTimerText(_timerDetail.currentTime);
		if (_timerDetail.currentTime <= 0)
		{return true;}
		return false;
	}

	public void StartTimer(float totalTime)
	{
		// Cleared first, otherwise an earlier StopTimer would end the new countdown on its first
		// check.
		isPaused = false;
		_timerDetail.maxTime = totalTime;
		// A restart stops the running countdown, so End fires once.
		if (timeCounter != null)
		{StopCoroutine(timeCounter);}
		timeCounter = TimeCounter();
		StartCoroutine(timeCounter);
	}

	public void StopTimer()
	{
		isPaused = true;
	}

	public void ShowInAppStore()
    {
		if(inappStore != null)
        {
			inappStore.gameObject.SetActive(true);
		}
    }
	public void ShowKillCount(int Kill, int Max)
    {
		// Shown on first use, so the counter stays hidden until a start message or a kill sets its
		// value.
		if(!killCount.gameObject.activeSelf)
        {
			killCount.gameObject.SetActive(true);
        }
        killCount.SetTextValue(Kill, Max);
		killCount.SetImageValue(Kill, Max);
	}
}
