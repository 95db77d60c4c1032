/*
 * Makes a dead body match the enemy it replaces. UpdateTransform moves the ragdoll root onto the
 * enemy. CopyPose then copies the local pose of each enemy child onto the ragdoll child with the
 * same name. Next, the part named like the hit part is found anywhere under the ragdoll and, if it
 * has a Rigidbody, pushed away from the attacker. Last, the drop list is handed to the pickup.
 * Matching is by name only, so the ragdoll's bones must carry the enemy's bone names.
 */
using Belderix.Generic;
using Belderix.Inventory;
using System.Collections.Generic;
using UnityEngine;

namespace Belderix.AI
{
    /// <summary>
    /// The dead body that replaces an enemy: it takes the enemy's pose, its hit part is pushed away
    /// from the attacker, and its pickup offers the enemy's drops.
    /// </summary>
    public class RagdollSettings : MonoBehaviour
    {
        public List<InventoryType> dropItemList;
        public List<GameObject> bodyParts;
        [SerializeField] PickUpItem pickUpItem;
        [SerializeField] float hitForce = 10;
        /// <summary>
        /// Example: with hitForce 10 and explosionMultiplier 5, an explosion pushes with 50 and a
        /// plain hit with 10.
        /// </summary>
        [SerializeField] float explosionMultiplier = 5;

        public void UpdateTransform(Transform enemy, Transform hitPart, Transform attacker, bool isExplosion)
        {
            // The root is placed first so the copied local poses end up at the enemy's spot.
            transform.position = enemy.position;
            transform.rotation = enemy.rotation;
            CopyPose(enemy, transform);
            if (hitPart && attacker)
            {
                Transform part = FindPart(transform, hitPart.name);
                Rigidbody rb = part ? part.GetComponent<Rigidbody>() : null;
                if (rb)
                {
                    // If the part and the attacker share a position, the normalized vector is zero
                    // and no push is applied.
                    Vector3 direction = (part.position - attacker.position).normalized;
                    rb.AddForce(direction * hitForce * (isExplosion ? explosionMultiplier : 1));
                }
            }
            if (pickUpItem)
            {
                pickUpItem.SetPickUpItem(dropItemList);
            }
        }

        void CopyPose(Transform from, Transform to)
        {
            // The walk only goes down where names match, so an enemy child with no ragdoll twin
            // skips its whole subtree.
            for (int i = 0; i < from.childCount; i++)
            {
                Transform source = from.GetChild(i);
                Transform target = FindChild(to, source.name);
                if (target)
                {
                    target.localPosition = source.localPosition;
                    target.localRotation = source.localRotation;
                    CopyPose(source, target);
                }
            }
        }

        static Transform FindChild(Transform parent, string name)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                if (parent.GetChild(i).name == name)
                    return parent.GetChild(i);
            }
            return null;
        }

        /// <summary>
        /// Searches depth-first, checking the root before its children, and returns the first
        /// match.
        /// </summary>
        static Transform FindPart(Transform root, string name)
        {
            if (root.name == name)
                return root;
            for (int i = 0; i < root.childCount; i++)
            {
                Transform found = FindPart(root.GetChild(i), name);
                if (found)
                    return found;
            }
            return null;
        }
    }
}
