/*
 * Drives a world pickup that holds a list of inventory types. It shows either one container model
 * or, for weapons, each weapon object that matches its contents. PickUpItemUI builds a parallel
 * list of inventory UI entries once, toggles them, and ties Picked to InventorySystem.ItemPick for
 * as long as they are shown. A matching pick removes the type from both lists and runs Effect,
 * which plays the particle, hides a picked weapon and, once nothing is left, resets the build flag
 * and disables the pickup. SetPickUpItem swaps in new contents at runtime.
 */
using Belderix.Generic;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Belderix.Inventory
{
    public class PickUpItem : MonoBehaviour
    {
        /// <summary>
        /// ShowItem uses a value of this enum as an index into models, so models must follow the
        /// order Box, Bag, MysteryBox; Weapon is never used as an index.
        /// </summary>
        public enum ModelType { Box, Bag, MysteryBox, Weapon }
        [System.Serializable]
        [SerializeField]
        class Item
        {
            public string name;
            public InventoryType type;
            public GameObject itemObject;
        }
        [SerializeField]
        ModelType modelType;
        [SerializeField]
        List<GameObject> models;
        [SerializeField]
        GameObject particle;
        [SerializeField]
        List<InventoryType> pickUpItems;
        [SerializeField]
        List<Item> totalItems;
        /// <summary>
        /// Runs parallel to pickUpItems, so entry i here belongs to type i there; Picked removes
        /// the same index from both to keep them aligned.
        /// </summary>
        List<GameObject> pickUpList = new List<GameObject>();
        GameObject pickedObject;
        /// <summary>
        /// Makes CreatList build only once; Effect clears it when the last item is taken so the
        /// next activation builds again.
        /// </summary>
        bool isCreated;

        private void OnEnable()
        {
            ShowItem();
        }

        /// <summary>
        /// Create Pickup List
        /// </summary>
        void CreatList()
        {
            if (isCreated)
                return;
            isCreated = true;
            ShowItem();
            pickUpList.Clear();
            for (int i = 0; i < pickUpItems.Count; i++)
            {
                pickUpList.Add(InventorySystem.Instance.getPickItem(pickUpItems[i]));
            }
        }


        /// <summary>
        /// Set Pickup Items
        /// </summary>
        void ShowItem()
        {
            for (int i = 0; i < models.Count; i++)
            {
                models[i].SetActive(false);
            }
            if (modelType != ModelType.Weapon)
            {
                // An enum's GetHashCode gives its integer value, so MysteryBox gives 2 and turns
                // on models[2].
                models[modelType.GetHashCode()].SetActive(true);
            }
            else
            {
                for (int r = 0; r < pickUpItems.Count; r++)
                {
                    for (int k = 0; k < totalItems.Count; k++)
                    {
                        // Only weapon objects whose type is among the contents and that have an
                        // object assigned are turned on.
                        if (totalItems[k].type.Equals(pickUpItems[r]) && totalItems[k].itemObject)
                        {
                            totalItems[k].itemObject.SetActive(true);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Show Pickup List
        /// </summary>
        /// <param name="isActive"></param>
        public void PickUpItemUI(bool isActive)
        {
            CreatList();
            for (int i = 0; i < pickUpList.Count; i++)
            {
                // Entries that are null or destroyed are skipped.
                if (pickUpList[i])
                    pickUpList[i].SetActive(isActive);
            }
            // The handler is attached only while the list is shown, so only this visible pickup
            // reacts to picks.
            if (isActive)
            {
                InventorySystem.ItemPick += Picked;
            }
            else
            {
                InventorySystem.ItemPick -= Picked;
            }
        }

        /// <summary>
        /// Inventory Action on Event is Fire 
        /// </summary>
        /// <param name="type"></param>
        /// <param name="ammount"></param>
        void Picked(InventoryType type, float ammount)
        {
            for (int i = 0; i < pickUpItems.Count; i++)
            {
                // Only the first match is removed before returning. With [M4, Health, M4], picking
                // M4 leaves [Health, M4].
                if (pickUpItems[i].Equals(type))
                {
                    pickUpItems.RemoveAt(i);
                    pickUpList.RemoveAt(i);
                    if (modelType.Equals(ModelType.Weapon))
                    {
                        for (int k = 0; k < totalItems.Count; k++)
                        {
                            if (totalItems[k].type.Equals(type) && totalItems[k].itemObject)
                            {
                                // pickedObject is set only for the weapon model; for other types
                                // it keeps whatever it held before.
                                pickedObject = totalItems[k].itemObject;
                                StopCoroutine(Effect());
                                StartCoroutine(Effect());
                                return;
                            }
                        }
                    }
                    StopCoroutine(Effect());
                    StartCoroutine(Effect());
                    return;
                }
            }
        }


        /// <summary>
        /// Close Item with Particle Pickup Effect
        /// </summary>
        /// <returns></returns>
        IEnumerator Effect()
        {
            // The particle shows for about 1 second, and the weapon disappears at the halfway
            // point.
            particle.SetActive(true);
            yield return new WaitForSeconds(0.5f);
            if (pickedObject != null)
                pickedObject.SetActive(false);
            yield return new WaitForSeconds(0.5f);
            particle.SetActive(false);

            // An empty pickup deactivates itself, and OnEnable refreshes the models when it is
            // shown again.
            if (pickUpItems.Count < 1)
            {
                isCreated = false;
                gameObject.SetActive(false);
            }
            StopCoroutine(Effect());
        }

        /// <summary>
        /// Set New Pickup Items at Runtime
        /// </summary>
        /// <param name="inventoryList">Inventory Item List</param>
        /// <param name="modelType">which type of model it is</param>
        public void SetPickUpItem(List<InventoryType> inventoryList, ModelType modelType = ModelType.MysteryBox)
        {
            // The list is kept by reference, so the removals in Picked also shrink the caller's
            // list.
            pickUpItems = inventoryList;
            this.modelType = modelType;
            gameObject.SetActive(true);
        }

    }
}
