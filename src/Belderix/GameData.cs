/*
 * Holds the HUD icons for doors and bomb defusing, plus the level's key flag and its bomb and
 * defuse-kit counts. The setters overwrite these counts rather than add to them.
 */
using UnityEngine;

namespace Belderix
{
    /// <summary>
    /// The HUD icons and what the player carries in this level.
    /// </summary>
    [System.Serializable]
    public class GameData
    {
        public Sprite DoorOpenIcon;
        public Sprite DoorCloseIcon;
        public Sprite BombDefusingIcon;
        [SerializeField] bool hasKey;
        [SerializeField] int bombs;
        [SerializeField] int defuseKits;

        public bool HasKey
        {
            get { return hasKey; }
            set { hasKey = value; }
        }

        public void SetBomb(int count)
        {
            bombs = count;
        }

        public void SetDefuseKit(int count)
        {
            defuseKits = count;
        }
    }
}
