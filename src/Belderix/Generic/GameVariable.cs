/*
 * Empty MonoBehaviour with no fields or methods of its own.
 */
using Belderix.Controller;
using UnityEngine;
using UnityEngine.UI;
namespace Belderix.Generic
{
    public class GameVariable : MonoBehaviour
    {
    }
}
