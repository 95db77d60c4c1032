using UnityEngine;

namespace Belderix.InAppStore
{
    /// <summary>
    /// The store panel the HUD opens.
    /// </summary>
    public class InAppStore : MonoBehaviour
    {
    }
}
