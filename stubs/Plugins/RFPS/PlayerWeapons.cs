// Stand-in for the RFPS player weapons: the equipped slot, its ammunition and the grenades.
using UnityEngine;

public class PlayerWeapons : MonoBehaviour
{
    public int currentWeapon;
    public int ammo;
    public int grenades;
    public float damage = 20;
    public LayerMask hitLayers = ~0;

    public void SelectWeapon(int slot, int bullets)
    {
        currentWeapon = slot;
        ammo = bullets;
        Debug.Log("Player weapon slot " + slot + " with " + bullets);
    }

    public void SetGrenade(int count) => grenades = count;
}
