// Stand-in for the RFPS input controller: each call sets the player's matching input state.
// Fire(true) also fires the player's gun once along the mouse look.
using Belderix;
using Belderix.AI;
using UnityEngine;

public class InputControl : MonoBehaviour
{
    public bool fireHold, crouchHold, proneHold, jumpHold, sprintHold, grenadeHold;
    public bool reloadPress, zoomPress, selectNextPress, selectPrevPress, openPress, kickPress;
    public bool gameTypeToggle;
    public int coverDestination;

    public void Fire(bool hold)
    {
        fireHold = hold;
        if (!hold) return;
        FPSPlayer player = GameController.Instance.fpsPlayer;
        Transform eye = player.MouseLookComponent.transform;
        RaycastHit hit;
        if (Physics.Raycast(new Ray(eye.position, eye.forward), out hit, 200, player.PlayerWeaponsComponent.hitLayers))
        {
            DamageManager part = hit.collider.GetComponent<DamageManager>();
            if (part) part.ApplyDamage(player.PlayerWeaponsComponent.damage, player.transform, false);
        }
    }

    public void Crouch(bool hold) => crouchHold = hold;
    public void Prone(bool hold) => proneHold = hold;
    public void Jump(bool hold) => jumpHold = hold;
    public void SelectGrenade(bool hold) => grenadeHold = hold;
    public void RelodWeapon() => reloadPress = true;
    public void ZoomWeapon() => zoomPress = !zoomPress;
    public void SelectNextWeapon(bool press) => selectNextPress = press;
    public void SelectPreviousWeapon(bool press) => selectPrevPress = press;
    public void ChangeGameType() => gameTypeToggle = !gameTypeToggle;
    public void NextDestination() => coverDestination++;
    public void LeftDestination() => coverDestination--;
    public void RightDestination() => coverDestination++;
    public void OpenAnimation() => openPress = true;
    public void OpenKickAnimation() => kickPress = true;

    public void Sprint()
    {
        sprintHold = !sprintHold;
        GameController.Instance.uiController.SprintIcon(sprintHold);
    }

    /// <summary>Shows the drink model, and hides it again a second later.</summary>
    public void DrinkAnimation()
    {
        GameController.Instance.ivAction.OnPlayerDrinkModel(true);
        Invoke("HideDrink", 1);
    }

    void HideDrink() => GameController.Instance.ivAction.OnPlayerDrinkModel(false);
}
