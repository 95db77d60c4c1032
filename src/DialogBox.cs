/*
 * Fills in a popup and acts on its buttons according to the name it was given. SetPopUpDetails
 * renames the object to popUpName and sets the heading. It hides each button, the instruction and
 * the image when the matching value is null or empty. The shorter overloads pass null for the
 * negative button and the instruction. The click handlers switch on the name to call AdsManager or
 * write PlayerPrefs, and always close the box; an unknown name just closes it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One popup box: Dialog's small and large layouts and AdsManager's popups. The popup's buttons act
/// by the box's name, then close it.
/// </summary>
public class DialogBox : MonoBehaviour
{
    const string RemoveAdsSku = "remove_ads";

    public Text headingText;
    public Text instructionText;
    public Image displayImage;
    public Button positiveButton;
    public Button negativeButton;

    public void SetPopUpDetails(string popUpName, string heading, string positiveButtonText, string negativeButtonText, string instruction, Sprite image)
    {
        // The click handlers switch on this name, so popUpName must match one of their case
        // strings to do more than close.
        gameObject.name = popUpName;
        headingText.text = heading;
        SetButton(positiveButton, positiveButtonText);
        SetButton(negativeButton, negativeButtonText);
        instructionText.gameObject.SetActive(!string.IsNullOrEmpty(instruction));
        instructionText.text = instruction;
        displayImage.gameObject.SetActive(image != null);
        displayImage.sprite = image;
    }

    public void SetPopUpDetails(string popUpName, string heading, string positiveButtonText, string instruction, Sprite image)
    {
        SetPopUpDetails(popUpName, heading, positiveButtonText, null, instruction, image);
    }

    public void SetPopUpDetails(string popUpName, string heading, string positiveButtonText, Sprite image)
    {
        SetPopUpDetails(popUpName, heading, positiveButtonText, null, null, image);
    }

    void SetButton(Button button, string text)
    {
        button.gameObject.SetActive(!string.IsNullOrEmpty(text));
        button.GetComponentInChildren<Text>(true).text = text;
    }

    public void OnPositiveButtonClick()
    {
        switch (gameObject.name)
        {
            case "AgePopUp":
                // On the age popup, the positive button records no consent, while the negative
                // button goes on to the consent popup.
                AdsManager.Instance.SetConsent(false);
                break;
            case "Consent":
                AdsManager.Instance.SetConsent(true);
                break;
            case "RateUsPopUp":
                PlayerPrefs.SetString("RateUsClicked", "true");
                break;
            case "RemoveAdsPopUp":
                // Removing before adding keeps exactly one subscription, even if the popup is
                // clicked more than once.
                AdsManager.Instance.OnItemPurchased -= OnRemoveAdsPurchased;
                AdsManager.Instance.OnItemPurchased += OnRemoveAdsPurchased;
                AdsManager.Instance.PurchaseProduct(RemoveAdsSku);
                break;
        }
        // Destroy takes effect at the end of the frame, after the switch has run.
        Destroy(gameObject);
    }

    public void OnNegativeButtonClick()
    {
        switch (gameObject.name)
        {
            case "AgePopUp":
                AdsManager.Instance.ShowConsentPopup();
                break;
            case "Consent":
                AdsManager.Instance.SetConsent(false);
                break;
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Static so it keeps answering after the box is gone. It unsubscribes only on a successful
    /// remove_ads result, so a failed purchase leaves it ready for the next try.
    /// </summary>
    static void OnRemoveAdsPurchased(bool result, string productID)
    {
        if (result && productID == RemoveAdsSku)
        {
            PlayerPrefs.SetString("RemoveAds", "true");
            AdsManager.Instance.OnItemPurchased -= OnRemoveAdsPurchased;
        }
    }
}
