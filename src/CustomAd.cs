using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The house ad: shows its image, and a tap on it opens its link.
/// </summary>
public class CustomAd : MonoBehaviour
{
    [SerializeField] Image adImage;

    public void SetCustomAd(string link, Sprite sprite)
    {
        adImage.sprite = sprite;
        GetComponent<Button>().onClick.AddListener(() => Application.OpenURL(link));
    }
}
