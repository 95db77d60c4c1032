// Stand-in for the RFPS mouse look: the camera transform the player looks and shoots through.
using UnityEngine;

public class SmoothMouseLook : MonoBehaviour
{
}
