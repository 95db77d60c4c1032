// Stand-in for the RFPS player asset: the player's health, thirst, hunger and shield, and its
// mouse look and weapons.
using UnityEngine;

public class FPSPlayer : MonoBehaviour
{
    public float hitPoints = 100;
    public float maximumHitPoints = 200;
    public float thirstPoints;
    public float hungerPoints;
    public float shield;
    public bool thirdPerson;
    public SmoothMouseLook MouseLookComponent;
    public PlayerWeapons PlayerWeaponsComponent;

    public void UpdateHealth(float amount) => hitPoints = Mathf.Clamp(hitPoints + amount, 0, maximumHitPoints);

    public void UpdateThirst(float amount) => thirstPoints = Mathf.Clamp(thirstPoints + amount, 0, 100);

    public void UpdateHunger(float amount) => hungerPoints = Mathf.Clamp(hungerPoints + amount, 0, 100);

    public void UseShield(float amount) => shield += amount;
}
