using Belderix;
using System.Collections;
using UnityEngine;
/// <summary>
/// Door opened by key or by kick, optionally turning the player to face it first, with the
/// open/close prompt shown in the UI.
/// </summary>
public class KeySystem : MonoBehaviour
{
    public delegate void System(bool isUnlcok);
    public static event System Unlock;//Event fire to Unlock when key System 

    [SerializeField] bool isKey;//Key is  Avilable or not
    [SerializeField]
    GameObject openRotationObj;//Game Object which is going to rotate
    [SerializeField]
    Vector3 openAngle;//angle which to rotate
    Vector3 startAngle;
    [SerializeField]
    [Range(0, 5)]
    float openSpeed = 3, animationDelay, animationKickDelay;
    float tempTime;
    bool isOpen;//It is already open or not
    [SerializeField] bool openThroughKick;//it is open With kick
    [SerializeField] bool isRotatePlayer;//open or close rotate to player
    [SerializeField] Transform playerPos;
    Transform playerTrans;//position for fps
    Sprite openSprite, closeSprite;

    /// <summary>
    /// Store start angle and open/close icon sprites
    /// </summary>
    void Start()
    {
        startAngle = openRotationObj.transform.localEulerAngles;
        openSprite = GameController.Instance.gameData.DoorOpenIcon;
        closeSprite = GameController.Instance.gameData.DoorCloseIcon;
    }

    /// <summary>
    /// Open Close Button is Show Up
    /// </summary>
    /// <param name="isActive"></param>
    public void ShowButton(bool isActive)
    {
        // A kicked-open door never offers the prompt again because kicking never closes it.
        if (openThroughKick && isOpen && isActive)
            return;
        // Key state is read fresh each time, so picking up the key mid-game unlocks all doors.
        isKey = GameController.Instance.gameData.HasKey;
        if (isKey)
        {
            if (isActive)
            {
                RFPSUIController.onClick += OnButtonClick;
            }
            else
            {
                RFPSUIController.onClick -= OnButtonClick;

            }
            GameController.Instance.uiController.ShowButton(isOpen ? closeSprite : openSprite, isActive);

        }
        else
        {
            if (isActive)
            {
                Belderix.Controller.Dialog.Instance.Show("Don't have Key", "OK", "Watch Video", "You dont have key to unlock find Key aur Watch Video to Unlock", null, true);
                // Subscribes once however often the prompt is shown, so one press counts once.
                Belderix.Controller.Dialog.NoButton -= WatchVideo;
                Belderix.Controller.Dialog.NoButton += WatchVideo;
            }
        }
    }

    /// <summary>
    /// A destroyed door no longer answers the prompt's Watch Video
    /// </summary>
    void OnDestroy()
    {
        Belderix.Controller.Dialog.NoButton -= WatchVideo;
    }

    /// <summary>
    /// Watch Video To Unlock this Door
    /// </summary>
    void WatchVideo()
    {
        print("Watch video");
        Belderix.Controller.Dialog.NoButton -= WatchVideo;
        AdsManager.Instance.OnRewardedVideoCallBack += OnVideoWatched;
        AdsManager.Instance.ShowUnityAds_RewardedVideo(RewardType.Key, 1);
    }

    /// <summary>
    /// A completed video gives the key, so the door can be opened
    /// </summary>
    void OnVideoWatched(RewardVideoResults result, RewardType rewardType, int value)
    {
        AdsManager.Instance.OnRewardedVideoCallBack -= OnVideoWatched;
        if (result == RewardVideoResults.Completed)
        {
            GameController.Instance.gameData.HasKey = true;
        }
    }

    /// <summary>
    /// Active this system button On Click
    /// </summary>
    void OnButtonClick()
    {
        if (isRotatePlayer)
        {
            RFPS_PlayerRotate();
        }
        else
        {
            Open();
        }
        // One click per prompt; ShowButton(true) must run again to act a second time.
        RFPSUIController.onClick -= OnButtonClick;
        GameController.Instance.uiController.ShowButton(openSprite, false);
    }

    void Open()
    {
        StopCoroutine(AnimationDelay());
        StartCoroutine(AnimationDelay());
    }

    /// <summary>
    /// Open Rotation with Given Speed
    /// </summary>
    /// <returns></returns>
    IEnumerator OpenRotation()
    {

        tempTime += Time.deltaTime;

        //Quaternion to Euler for less Error
        openRotationObj.transform.localRotation = Quaternion.Slerp(Quaternion.Euler(startAngle), Quaternion.Euler(openAngle), tempTime * openSpeed);
        yield return null;
        // Completion relies on exact Euler equality, so openAngle must match how Unity reports the
        // final rotation, for example in 0-360 form.
        if (openRotationObj.transform.localEulerAngles == openAngle)//if Rotation is Completed
        {
            isOpen = true;
            StopCoroutine(OpenRotation());
        }
        else
        {
            StopCoroutine(OpenRotation());
            // Restarts itself each frame until the angle matches; tempTime keeps growing across
            // restarts.
            StartCoroutine(OpenRotation());
        }
    }
    /// <summary>
    /// Close Open Rotation
    /// </summary>
    /// <returns></returns>
    IEnumerator CloseRotation()
    {
        tempTime += Time.deltaTime;
        //Quaternion to Euler for less Error
        openRotationObj.transform.localRotation = Quaternion.Slerp(Quaternion.Euler(openAngle), Quaternion.Euler(startAngle), tempTime * openSpeed);
        yield return null;
        if (openRotationObj.transform.localEulerAngles == startAngle)//if Rotation is Completed
        {
            isOpen = false;
            StopCoroutine(CloseRotation());

        }
        else
        {
            StopCoroutine(CloseRotation());
            StartCoroutine(CloseRotation());
        }
    }
   
    IEnumerator AnimationDelay()
    {
        // Shared timer reset so the open or close slerp starts from zero.
        tempTime = 0;
        if (openThroughKick)
        {
            GameController.Instance.inputControl.OpenKickAnimation();
            yield return new WaitForSeconds(animationKickDelay);
            // Kicks only open; an already open door just plays the kick animation.
            if (!isOpen)
            {
                StopCoroutine(OpenRotation());
                StartCoroutine(OpenRotation());
            }
        }
        else
        {
            GameController.Instance.inputControl.OpenAnimation();
            yield return new WaitForSeconds(animationDelay);

            if (isOpen)
            {
                StopCoroutine(CloseRotation());
                StartCoroutine(CloseRotation());
            }
            else
            {
                StopCoroutine(OpenRotation());
                StartCoroutine(OpenRotation());
            }
        }
        StopCoroutine(AnimationDelay());
    }

    /// <summary>
    /// Rotate Player with this door
    /// </summary>
    void RFPS_PlayerRotate()
    {

        playerTrans = GameController.Instance.fpsPlayer.MouseLookComponent.gameObject.transform;
        tempTime = 0;
        StopCoroutine(RotatePlayer());
        StartCoroutine(RotatePlayer());
    }

    /// <summary>
    /// Rotate Player with Speed
    /// </summary>
    /// <returns></returns>
    IEnumerator RotatePlayer()
    {
        tempTime += Time.deltaTime;
        // Using tempTime as the t value makes the turn speed up over time; Euler-angle slerp can
        // take the long way round near the 0/360 wrap.
        playerTrans.localEulerAngles = Vector3.Slerp(playerTrans.localEulerAngles, playerPos.localEulerAngles, tempTime);
        yield return null;
        // The door opens only after the player angles exactly equal playerPos.
        if (playerTrans.localEulerAngles == playerPos.localEulerAngles)
        {
            //After Rotation Completed Open Door
            Open();
            StopCoroutine(RotatePlayer());
        }
        else
        {
            //Run Till Rotation not finish
            StopCoroutine(RotatePlayer());
            StartCoroutine(RotatePlayer());
        }
    }
}
