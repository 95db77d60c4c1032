/*
 * Item kinds for pickups and inventory; None comes first, so it is the default.
 */
namespace Belderix.Generic
{
    public enum InventoryType
    {
        None,
        Knife, M1911, ShotGun, MP5, Ak47, M4, Sniper, RPG_7, HE_Grenade,
        BoxerPant, Wig, Cap, Helmet, Glasses, Mask, Pant, Trouser, Shirt, Jacket, Bag, Sandals, Boots, Sneakers,
        Drinks, Foods, Shield, Health, Bomb, DefuseKit, LockKey,
    }
}
