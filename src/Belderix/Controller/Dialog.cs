/*
 * Shows one of two serialized dialog boxes, small or full-screen, and relays presses of its
 * buttons through two static events. Show picks the box, hides every optional part of it, then
 * turns back on only the parts whose arguments are not null. A small box with no buttons hides
 * itself through a delayed DeActive call. YesEventFire and NoEventFire raise the events for
 * whatever handlers are attached at that moment.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Belderix.Controller
{
    public class Dialog : MonoBehaviour
    {


        [SerializeField]
        DialogBox smallPopUp, largePopUp;
        DialogBox currentDialogBox = new DialogBox();
        static Dialog _instance;
        /// <summary>
        /// Looked up with FindObjectOfType only when the cache is empty or its object has been
        /// destroyed, because Unity's object check treats a destroyed object as false.
        /// </summary>
        public static Dialog Instance
        {
            get
            {
                if (!_instance)
                {
                    _instance = FindObjectOfType<Dialog>();
                }
                return _instance;
            }
        }
        public delegate void ButtonClick();
        /// <summary>
        /// Static, so a handler stays attached across dialogs until its owner removes it; a press
        /// does not clear the list.
        /// </summary>
        public static event ButtonClick YesButton;
        public static event ButtonClick NoButton;

        public void Show(string title = "Congrats", string positiveButtonText = null, string negativeButtonText = null, string instruction = null, Sprite image = null, bool fullScreen = false)
        {
            // Only the full-screen path hides the other box; the small path leaves the large box
            // as it is.
            if (fullScreen)
            {
                smallPopUp.gameObject.SetActive(false);
                currentDialogBox = largePopUp;
                largePopUp.gameObject.SetActive(true);
                // While sprint is held, opening a full-screen dialog calls the sprint button
                // handler.
                if (GameController.Instance.inputControl.sprintHold)
                    GameController.Instance.uiController.OnSprintButtonClick();
            }
            else
            {
                currentDialogBox = smallPopUp;
                smallPopUp.gameObject.SetActive(true);
            }
            // Resetting every optional part first keeps nothing over from an earlier call. For
            // example, Show("Don't have Key", "OK", "Watch Video", text, null, true) ends with
            // both buttons and the instruction visible and no image.
            currentDialogBox.displayImage.gameObject.SetActive(false);
            currentDialogBox.negativeButton.gameObject.SetActive(false);
            currentDialogBox.instructionText.gameObject.SetActive(false);
            currentDialogBox.positiveButton.gameObject.SetActive(false);
            currentDialogBox.headingText.text = title;
            if (image != null)
            {
                currentDialogBox.displayImage.gameObject.SetActive(true);
                currentDialogBox.displayImage.overrideSprite = image;
                // Resizes the image to the sprite's pixel size.
                currentDialogBox.displayImage.SetNativeSize();
            }
            if (negativeButtonText != null)
            {
                currentDialogBox.negativeButton.gameObject.SetActive(true);
                currentDialogBox.negativeButton.GetComponentInChildren<Text>().text = negativeButtonText;
            }
            if (positiveButtonText != null)
            {
                currentDialogBox.positiveButton.gameObject.SetActive(true);
                currentDialogBox.positiveButton.GetComponentInChildren<Text>().text = positiveButtonText;
            }
            if (title != null)
            {
                currentDialogBox.headingText.text = title;
            }
            if (instruction != null)
            {
                currentDialogBox.instructionText.gameObject.SetActive(true);
                currentDialogBox.instructionText.text = instruction;
            }

            // A small dialog without buttons closes itself after 3 seconds; full-screen dialogs
            // stay until closed. A new dialog drops the close still pending for the last one.
            CancelInvoke("DeActive");
            // Show("Congrats") leaves both button texts null and fullScreen false, so the box
            // hides after 3 seconds.
            if (positiveButtonText == null && negativeButtonText == null && !fullScreen)
            {
                print("i am hre");
                Invoke("DeActive", 3);

            }
            if (AdsManager.Instance)
            {
                // For example, a "Congrats" title sends "Title :Congrats / PopUp".
                AdsManager.Instance.SetEvent("Title :" + title + " / PopUp");
            }
        }

        private void DeActive()
        {
            getActivePopup().SetActive(false);
            CancelInvoke("DeActive");
        }

        public void YesEventFire()
        {
            if (YesButton != null)
            {
                YesButton();
            }
        }
        public void NoEventFire()
        {
            if (NoButton != null)
            {
                NoButton();
            }
        }

        /// <summary>
        /// Falls back to the large box when no box is current, hiding the small one on the way.
        /// </summary>
        public GameObject getActivePopup()
        {
            if (currentDialogBox != null)
            {
                return currentDialogBox.gameObject;
            }
            else
            {
                smallPopUp.gameObject.SetActive(false);
                return largePopUp.gameObject;
            }

        }
    }
}
