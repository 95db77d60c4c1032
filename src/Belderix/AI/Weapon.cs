using UnityEngine;

namespace Belderix.AI
{
    /// <summary>
    /// An enemy's weapon: each shot spends a round and sends a pooled bullet from the muzzle.
    /// </summary>
    public class Weapon : MonoBehaviour
    {
        public enum WeaponType { Grenade, Knife, Pistol, Shotgun, MP5, AK47, M4, Sniper }

        public WeaponType type;
        [Range(1f, 200f)]
        public float range = 30;
        public int animtionIndex;
        public bool isShotgun;
        public int bulletLeft = 30;
        public LayerMask hitLayers;
        [SerializeField] Transform muzzle;

        public void Fire()
        {
            if (bulletLeft < 1)
                return;
            bulletLeft--;
            Transform from = muzzle ? muzzle : transform;
            GameObject bullet = PoolingManager.Instance.getPoolGameObject(PoolObjectType.Bullet, from.position, from.rotation);
            if (bullet)
                bullet.SetActive(true);
        }
    }
}
