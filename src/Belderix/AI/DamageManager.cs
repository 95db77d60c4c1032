/*
 * Sits on a body part collider and forwards hits to the Enemy found among its parents on enable.
 * Damage is scaled by this part's multiplier, so 40 on a part with 2.5 arrives as 100. The same
 * DamageDetail instance is refilled and passed on every hit, so a receiver that keeps it sees
 * later values.
 */
using UnityEngine;

namespace Belderix.AI
{
    public class DamageManager : MonoBehaviour
    {
        [SerializeField]
        BodyPart currentPart;
        [Range(0.1f, 10f)]
        [Tooltip("Specify with body Parts  if it is head than Damage multiplier is max ")]
        [SerializeField]
        float damageMultiplier = 1;
        Transform myTransform;
        Enemy _enemy;
        DamageDetail currentDetail = new DamageDetail();

        /// <summary>
        /// When no Enemy parent was found, the hit is ignored.
        /// </summary>
        public void ApplyDamage(float damage, Transform attacker,bool isExplosion,Belderix.Generic.InventoryType damageWeapon = Belderix.Generic.InventoryType.None) {
            if (_enemy) {
                currentDetail.attackerTransfrom = attacker;
                currentDetail.damageValue = damage * damageMultiplier;

                currentDetail.hitBodyPart = currentPart;

                currentDetail.hitTransform = myTransform;

                currentDetail.hitWeaponType = damageWeapon;

                currentDetail.isExplosion = isExplosion;
                _enemy.ApplyDamage(currentDetail);
            }
        }
        private void OnEnable () {
            myTransform = transform;
            _enemy = gameObject.GetComponentInParent<Enemy>();
        }
    }
    
    public class DamageDetail {
        public float damageValue;
        public BodyPart hitBodyPart;
        public Belderix.Generic.InventoryType hitWeaponType;
        public Transform hitTransform;
        public Transform attackerTransfrom;
        public bool isExplosion;
    }
}  
