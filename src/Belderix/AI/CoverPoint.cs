/*
 * GetCoverPoint in AI skips points whose inCover flag is set.
 */
using UnityEngine;

namespace Belderix.AI{
    public class CoverPoint : MonoBehaviour {

        public bool inCover;
    }
}
