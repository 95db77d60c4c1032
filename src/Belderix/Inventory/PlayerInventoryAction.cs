/*
 * Applies inventory events to the player. Use events from InventorySystem equip weapons, put on
 * clothing models, apply drinks, food, shields and health, or store bombs and defuse kits through
 * GameController. Pick events only set the key flag. Worn clothing looks up its PlayerItem, turns
 * on its model and hides the models of its similar types. Pants and footwear also update
 * lowerBodyType and footType, which together choose which of three leg and foot meshes
 * GameSetActive leaves on. Handlers are attached only between OnEnable and OnDisable.
 */
using System.Collections.Generic;
using UnityEngine;
using Belderix.Generic;
namespace Belderix.Inventory
{
    public class PlayerInventoryAction : MonoBehaviour
    {
        /// <summary>
        /// Links an inventory type to the model shown on the player; similarTypes lists the types
        /// whose models are hidden when this one is put on.
        /// </summary>
        [System.Serializable]
        public class PlayerItem
        {
            
            [SerializeField]
            string name;
            public InventoryType type;
            public GameObject itemObject;
            public List<InventoryType> similarTypes;
        }
        /// <summary>
        /// Holds the item last looked up for a wearable; every wearable use overwrites it.
        /// </summary>
        PlayerItem currentItem;
        public List<PlayerItem> itemsList;
        /// <summary>
        /// Together these record the lower-body and foot items currently worn, and LowerBody and
        /// Foot read each other's value to pick the mesh.
        /// </summary>
        [SerializeField]
        InventoryType lowerBodyType = InventoryType.BoxerPant, footType = InventoryType.None;
        /// <summary>
        /// After GameSetActive, at most one of the first three is on; all three are off when pants
        /// or trousers meet boots or sneakers.
        /// </summary>
        [SerializeField]
        GameObject onlyLegs, legsFoot, onlyFoot, drinkModel;

       
        private void OnEnable()
        {
            // Only fills an empty slot, so the first enabled instance stays registered.
            if (GameController.Instance.ivAction == null)
            {
                GameController.Instance.ivAction = this;
            }
            // Attaching here and detaching in OnDisable stops a disabled player from reacting and
            // stops handlers from piling up over repeated enables.
            InventorySystem.ItemUse += InventoryAction;
            InventorySystem.ItemPick += InventoryAdd;
        }
        private void OnDisable()
        {
            InventorySystem.ItemUse -= InventoryAction;
            InventorySystem.ItemPick -= InventoryAdd;
        }

        /// <summary>
        /// Inventory Action on Event is Fire 
        /// </summary>
        /// <param name="type"></param>
        /// <param name="ammount"></param>
        void InventoryAction(InventoryType type, float ammount)
        {

            // The meaning of ammount depends on the case: it goes unchanged to weapons, health and
            // shield, is negated for thirst and hunger, and is cast to int for grenades, bombs and
            // defuse kits, so 2.7 becomes 2.
            switch (type)
            {
                // Each weapon type passes its own fixed index to ChangeWeapon.
                case InventoryType.Knife:
                    GameController.Instance.ChangeWeapon(1, ammount);
                    break;
                case InventoryType.M1911:
                    GameController.Instance.ChangeWeapon(2, ammount);
                    break;
                case InventoryType.M4:
                    GameController.Instance.ChangeWeapon(6, ammount);
                    break;
                case InventoryType.RPG_7:
                    GameController.Instance.ChangeWeapon(8, ammount);
                    break;
                case InventoryType.MP5:
                    GameController.Instance.ChangeWeapon(4, ammount);
                    break;
                case InventoryType.Sniper:
                    GameController.Instance.ChangeWeapon(7, ammount);
                    break;
                case InventoryType.Ak47:
                    GameController.Instance.ChangeWeapon(5, ammount);
                    break;
                case InventoryType.ShotGun:
                    GameController.Instance.ChangeWeapon(3, ammount);
                    break;
                case InventoryType.HE_Grenade:
                    GameController.Instance.fpsPlayer.PlayerWeaponsComponent.SetGrenade((int)ammount);
                    break;
                case InventoryType.BoxerPant:
                case InventoryType.Wig:
                case InventoryType.Cap:
                case InventoryType.Helmet:
                case InventoryType.Glasses:
                case InventoryType.Mask:
                case InventoryType.Pant:
                case InventoryType.Trouser:
                case InventoryType.Shirt:
                case InventoryType.Jacket:
                case InventoryType.Bag:
                case InventoryType.Sandals:
                case InventoryType.Boots:
                case InventoryType.Sneakers:
                    // A type with no PlayerItem entry is ignored completely, including the health
                    // change.
                    currentItem = GetCurrentItem(type);
                    if (currentItem != null)
                    {
                        currentItem.itemObject.SetActive(true);
                        // Putting on a wearable adds ammount to health.
                        GameController.Instance.fpsPlayer.UpdateHealth(ammount);
                        if (currentItem.similarTypes.Count > 0)
                        {
                            // Runs after the new model is turned on, so any item whose type is in
                            // the list is hidden.
                            DeActiveSimilarList(currentItem.similarTypes);
                        }
                        // Only lower-body and foot items change the leg meshes; the other
                        // wearables stop here.
                        switch (type)
                        {
                            case InventoryType.Pant:
                            case InventoryType.Trouser:
                            case InventoryType.BoxerPant:
                                LowerBody(type);
                                break;
                            case InventoryType.Sandals:
                            case InventoryType.Boots:
                            case InventoryType.Sneakers:
                                Foot(type);
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                case InventoryType.Drinks:
                    GameController.Instance.inputControl.DrinkAnimation();
                    // Drinking 20 calls UpdateThirst(-20), lowering thirst; Foods below reuse the
                    // drink animation and lower hunger the same way.
                    GameController.Instance.fpsPlayer.UpdateThirst(-ammount);
                    break;
                case InventoryType.Foods:
                    GameController.Instance.inputControl.DrinkAnimation();

                    GameController.Instance.fpsPlayer.UpdateHunger(-ammount);
                    break;
                case InventoryType.Shield:
                    GameController.Instance.fpsPlayer.UseShield(ammount);
                    break;
                case InventoryType.Health:
                    GameController.Instance.fpsPlayer.UpdateHealth(ammount);
                    break;
                case InventoryType.Bomb:
                    GameController.Instance.gameData.SetBomb((int)ammount);
                    break;
                case InventoryType.DefuseKit:
                    GameController.Instance.gameData.SetDefuseKit((int)ammount);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Get Player Item
        /// </summary>
        /// <param name="_type"></param>
        /// <returns></returns>
        PlayerItem GetCurrentItem(InventoryType _type)
        {
            // Returns the first entry whose type matches, or null when none matches.
            PlayerItem thisItem = null;
            foreach (var item in itemsList)
            {
                if (item.type.Equals(_type))
                {
                    thisItem = item;
                    return thisItem;
                }
            }
            return thisItem;
        }

        /// <summary>
        /// Deactive Similar Type From bag
        /// </summary>
        /// <param name="types"></param>
        void DeActiveSimilarList(List<InventoryType> types)
        {
            // Hides every entry whose type appears in the list, including duplicate entries.
            foreach (var t in types)
            {
                foreach (var i in itemsList)
                {
                    if (i.type.Equals(t))
                    {
                        i.itemObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// inventory Add Action
        /// </summary>
        /// <param name="type"></param>
        /// <param name="ammount"></param>
        void InventoryAdd(InventoryType type, float ammount)
        {
            // Only LockKey does anything on pickup; the key flag is what KeySystem reads before
            // letting a door be opened.
            switch (type)
            {
                case InventoryType.LockKey:
                    GameController.Instance.gameData.HasKey = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Set GameObject Active
        /// </summary>
        /// <param name="legs"></param>
        /// <param name="legFoot"></param>
        /// <param name="foot"></param>
        void GameSetActive(bool legs = false, bool legFoot = false, bool foot = false)
        {
            // Exactly the flags passed as true stay on; GameSetActive() with no arguments turns
            // all three off.
            onlyFoot.SetActive(foot);
            onlyLegs.SetActive(legs);
            legsFoot.SetActive(legFoot);
        }

        /// <summary>
        /// Foot Armour Action legs Armour is neccesarry for Foot Armour
        /// </summary>
        /// <param name="_type"></param>
        void Foot(InventoryType _type)
        {
            // Boots or sneakers turn on onlyLegs with BoxerPant, nothing with Pant or Trouser, and
            // legsFoot with None. Sandals turn on legsFoot with BoxerPant or None, and onlyFoot
            // with Pant or Trouser. footType is recorded even when another lower-body value leaves
            // the meshes untouched.
            switch (_type)
            {
                case InventoryType.Boots:
                case InventoryType.Sneakers:
                    footType = _type;
                    switch (lowerBodyType)
                    {
                        case InventoryType.BoxerPant:
                            GameSetActive(legs: true);
                            break;
                        case InventoryType.Pant:
                        case InventoryType.Trouser:
                            GameSetActive();
                            break;
                        case InventoryType.None:
                            GameSetActive(legFoot: true);
                            break;
                        default:
                            break;
                    }
                    break;
                case InventoryType.Sandals:
                    footType = _type;
                    switch (lowerBodyType)
                    {
                        case InventoryType.BoxerPant:
                            GameSetActive(legFoot: true);
                            break;
                        case InventoryType.Pant:
                        case InventoryType.Trouser:
                            GameSetActive(foot: true);
                            break;
                        case InventoryType.None:
                            GameSetActive(legFoot: true);
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;

            }

        }

        /// <summary>
        /// lower body Armour Action
        /// </summary>
        /// <param name="_type"></param>
        void LowerBody(InventoryType _type)
        {
            // This is the mirror of Foot. BoxerPant turns on legsFoot with Sandals or None and
            // onlyLegs with Boots or Sneakers. Pant or Trouser turns on onlyFoot with Sandals or
            // None and nothing with Boots or Sneakers. For example, Trouser with Sandals leaves
            // only onlyFoot on.
            switch (_type)
            {
                case InventoryType.BoxerPant:
                    lowerBodyType = _type;
                    switch (footType)
                    {
                        case InventoryType.Sandals:
                        case InventoryType.None:
                            GameSetActive(legFoot: true);
                            break;
                        case InventoryType.Boots:
                        case InventoryType.Sneakers:
                            GameSetActive(legs: true);
                            break;

                        default:
                            break;
                    }
                    break;
                case InventoryType.Pant:
                case InventoryType.Trouser:
                    lowerBodyType = _type;
                    switch (footType)
                    {

                        case InventoryType.Sandals:
                        case InventoryType.None:
                            GameSetActive(foot: true);
                            break;
                        case InventoryType.Boots:
                        case InventoryType.Sneakers:
                            GameSetActive();
                            break;
                        default:
                            break;
                    }
                    break;
                case InventoryType.None:
                    break;
                default:
                    break;

            }

        }

        /// <summary>
        /// Player Drink ModelSet Active or not
        /// </summary>
        /// <param name="isActive"></param>
        public void OnPlayerDrinkModel(bool isActive)
        {
            // The drink model is optional; without it the call does nothing.
            if (drinkModel)
            {
                drinkModel.SetActive(isActive);
            }
        }
    }
}
