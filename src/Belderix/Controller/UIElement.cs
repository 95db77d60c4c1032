using UnityEngine;
using UnityEngine.UI;

namespace Belderix.Controller
{
    /// <summary>
    /// A counter on the HUD: its text reads "value/max" and its image fills to value/max.
    /// </summary>
    public class UIElement : MonoBehaviour
    {
        [SerializeField] Text valueText;
        [SerializeField] Image valueImage;

        public void SetTextValue(int value, int max)
        {
            if (valueText)
            {
                valueText.text = value + "/" + max;
            }
        }

        public void SetImageValue(int value, int max)
        {
            if (valueImage)
            {
                valueImage.fillAmount = max > 0 ? (float)value / max : 0;
            }
        }
    }
}
