/*
 * Builds item buttons from one prefab and moves items from a pickup list into the player's
 * inventory and back out. getPickItem makes a hidden button under the pickup list; a click adds
 * the item to playerItems, hides the button and raises ItemPick. ShowPlayerInventory toggles the
 * panel. Each time, it destroys the earlier buttons and, when opening, makes one button per held
 * item. A click on one removes the item, destroys its button and raises ItemUse. Both events pass
 * the catalogue amount for the type, or 0 if the catalogue lacks it.
 */
using Belderix.Generic;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Belderix.Inventory
{
    /// <summary>
    /// The pickup list and the player's inventory. Taking an item raises ItemPick, using one raises
    /// ItemUse, each with the amount the catalogue gives its type.
    /// </summary>
    public class InventorySystem : MonoBehaviour
    {
        [System.Serializable]
        public class ItemDetail
        {
            public InventoryType type;
            public float ammount;
            public Sprite icon;
        }

        public delegate void ItemEvent(InventoryType type, float ammount);
        /// <summary>
        /// These events are static, so their subscribers are shared by every instance; each one is
        /// raised only when something has subscribed.
        /// </summary>
        public static event ItemEvent ItemPick;
        public static event ItemEvent ItemUse;

        [SerializeField] List<ItemDetail> catalogue;
        [SerializeField] Button itemButton;
        [SerializeField] Transform pickListParent;
        [SerializeField] GameObject inventoryPanel;
        [SerializeField] Transform inventoryListParent;
        /// <summary>
        /// Duplicates are allowed, and each entry gets its own button when the panel opens.
        /// </summary>
        List<InventoryType> playerItems = new List<InventoryType>();
        List<GameObject> inventoryButtons = new List<GameObject>();

        static InventorySystem _instance;
        public static InventorySystem Instance
        {
            get
            {
                if (!_instance)
                {
                    _instance = FindObjectOfType<InventorySystem>();
                }
                return _instance;
            }
        }

        ItemDetail GetDetail(InventoryType type)
        {
            foreach (var item in catalogue)
            {
                if (item.type.Equals(type))
                {
                    return item;
                }
            }
            // An unlisted type gets a fresh entry with amount 0 and no icon, so callers never
            // receive null.
            return new ItemDetail { type = type };
        }

        Button CreateButton(InventoryType type, Transform parent)
        {
            Button button = Instantiate(itemButton, parent);
            button.gameObject.name = type.ToString();
            button.image.sprite = GetDetail(type).icon;
            // Passing true also finds the label when it sits on an inactive child.
            button.GetComponentInChildren<Text>(true).text = type.ToString();
            return button;
        }

        /// <summary>
        /// A hidden button for the pickup list; its click takes the item into the player's inventory.
        /// </summary>
        public GameObject getPickItem(InventoryType type)
        {
            Button button = CreateButton(type, pickListParent);
            // The lambda captures this button, so a click hides exactly the button that was
            // clicked.
            button.onClick.AddListener(() =>
            {
                playerItems.Add(type);
                button.gameObject.SetActive(false);
                if (ItemPick != null)
                {
                    ItemPick(type, GetDetail(type).ammount);
                }
            });
            button.gameObject.SetActive(false);
            return button.gameObject;
        }

        /// <summary>
        /// Opens or closes the inventory panel, listing the held items; clicking one uses it.
        /// </summary>
        public void ShowPlayerInventory()
        {
            bool show = !inventoryPanel.activeSelf;
            // Old buttons are destroyed whether the panel is opening or closing, so no stale list
            // survives a toggle.
            foreach (var old in inventoryButtons)
            {
                Destroy(old);
            }
            inventoryButtons.Clear();
            inventoryPanel.SetActive(show);
            if (!show)
            {
                return;
            }
            foreach (var type in playerItems)
            {
                Button button = CreateButton(type, inventoryListParent);
                button.onClick.AddListener(() =>
                {
                    // Remove drops only the first equal entry; with two Health items held, one
                    // stays.
                    playerItems.Remove(type);
                    // Taking the button out of the list keeps the next toggle from destroying it a
                    // second time.
                    inventoryButtons.Remove(button.gameObject);
                    Destroy(button.gameObject);
                    if (ItemUse != null)
                    {
                        ItemUse(type, GetDetail(type).ammount);
                    }
                });
                button.gameObject.SetActive(true);
                inventoryButtons.Add(button.gameObject);
            }
        }
    }
}
