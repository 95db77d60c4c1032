/*
 * Drives a NavMesh enemy: Start caches the agent, collider, audio source and rigidbody, then
 * StartGun equips the configured weapon through the SelectWeapon coroutine. Subclasses supply
 * StartAI and build their behaviour from the protected helpers here, which cover moving
 * (SetAgentPosition, RandomPoint and the walk or run animation setters), sensing (player distance,
 * alert range, raycast detection, turning to aim), cover search and weapon changes. The current
 * weapon is shared state: its range sets the alert distance, the cover search radius and the
 * detection ray length, so most sensing helpers need a weapon selected first. ApplyDamage
 * subtracts health, shows a floating damage number, and on death swaps in a pooled ragdoll,
 * reports the kill and destroys this object.
 */
using UnityEngine;
using System.Collections.Generic;
using Belderix.Mission;
using Belderix.Generic;
namespace Belderix.AI {
    /// <summary>
    /// Abstract base for enemies: subclasses must implement StartAI, and the required NavMeshAgent
    /// is the one Start fetches into agent.
    /// </summary>
    [RequireComponent(typeof(UnityEngine.AI.NavMeshAgent))]
    public abstract class AI : AnimatorAI {

        /// <summary>
        /// Within this class currentState is only set to RELOAD, SWITCH_WEAPON or Death; any other
        /// value comes from code outside it.
        /// </summary>
        public enum State {
            None,
            IDLE,
            WALK,
            CHASE,
            PETROL,
            FIRE,
            RELOAD,
            AIM,
            COVER,
            ALERT,
            SWITCH_WEAPON,
            GRENADE,
            STANDING,
            Death,
        }
        public enum Behaviour {
            StationaryAttack,
            AggressiveAttack,
            CoverAttack,

        }
        public Behaviour currentBehavior;
        [Range(0.2f, 2f)]
        public float runSpeed = 2;
        [Range(5f, 50f)]
        public float randomPointRange = 10;
        /// <summary>
        /// Starts at 10 and becomes the range of each weapon once SelectWeapon finishes its wait;
        /// IsAlert compares the player distance against it.
        /// </summary>
        float alertDistance = 10;
        [Range(1f, 10f)]
        public float coverTime = 2;
        public State currentState;
        [SerializeField]
        Weapon.WeaponType startWeapon;

        [Space]
        [HeaderAttribute("--------Health && Damage------")]
        [Range(50f, 1000f)]
        [SerializeField]
        float maxHealth = 100f;
        [Range(50f, 1000f)]
        [SerializeField]
        private float currentHealth = 100f;

        [HideInInspector]
        public Transform player;
        public Transform aimPoint;

        [SerializeField]
        Weapon GrenadeWeapon;
        [SerializeField]
        Weapon knifeWeapon;
        [SerializeField]
        List<Weapon> heavyWeapons;


        /// <summary>
        /// Set by SelectKnife and SelectGrenade to mark which special weapon was picked last;
        /// NextWeapon clears both.
        /// </summary>
        protected bool hasknife = false;
        protected bool hasGrenade = false;

        protected UnityEngine.AI.NavMeshAgent agent;

        /// <summary>
        /// Used as the wait in SelectWeapon and also as the agent speed while walking in
        /// WalkAnimation.
        /// </summary>
        protected const float weaponSwitchTime = 1.5f;

        protected const float weaponReloadTime = 2f;

        Weapon currentWeapon;
        /// <summary>
        /// The weapon held before the latest SelectWeapon call, which PrevWeapon returns to; it is
        /// null until a second selection has happened.
        /// </summary>
        Weapon prevWeapon;

        int weaponIndex;

        float playerDistance;
        CapsuleCollider capsuleCollider;
        Rigidbody rb;
        bool isCrouch = false;
        Quaternion rotation;
        /// <summary>
        /// Full collider height and agent base offset read once in Start; CrouchAction lerps
        /// between each of these and half of it.
        /// </summary>
        float colliderHeightValue;
        float agentOffsetValue;
        /// <summary>
        /// Each holds the running coroutine so a new call can stop the old one before starting
        /// again.
        /// </summary>
        System.Collections.IEnumerator crouchAction;
        System.Collections.IEnumerator showText;
        AudioSource audioSource;

        public bool useGrenadeInCover;

        [SerializeField]
        LayerMask coverLayerMask;
        Vector3 eularAnagles;
        RaycastHit hit;
        Ray ray;
        [SerializeField]
        TextMesh healthText;
        [SerializeField]
        AudioClip hitSound;
        [SerializeField]
        AudioClip deathSound;
        [SerializeField]
        List<InventoryType> onDeathDropList;
        [SerializeField]
        List<GameObject> bodyParts;
        /// <summary>
        /// Makes HealthText capture the text's start and end positions only on the first hit, so
        /// later hits reuse the original rest position.
        /// </summary>
        bool isValueSet = false;
        [SerializeField]
        bool isGangster;
        Vector3 startPostion;
        Vector3 endPosition;

        GameObject dead;

        Vector3 attackerPos2;
        Vector3 attackDir2;
        LayerMask raymask;
        protected bool isHit = false;
        /// <summary>
        /// Set on the lethal hit so later ApplyDamage calls return at once and the death steps
        /// never run twice.
        /// </summary>
        private bool isDied;

        /// <summary>
        /// Components are cached before StartGun so the weapon coroutine finds them; an override
        /// that skips base.Start leaves agent and collider unset.
        /// </summary>
        protected virtual void Start() {
            agent = gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>();
            capsuleCollider = gameObject.GetComponent<CapsuleCollider>();
            audioSource = gameObject.GetComponent<AudioSource>();
            rb = gameObject.GetComponent<Rigidbody>();
            if (agent)
                agentOffsetValue = agent.baseOffset;
            if (capsuleCollider)
                colliderHeightValue = capsuleCollider.height;
            StartGun();

        }

        protected abstract void StartAI();

        /// <summary>
        /// Aiming gives the arms layer full weight and switches the arms state to 1.
        /// </summary>
        protected void Aim() {
            SetArmsLayer(1);
            ArmsState(1);
        }
        /// <summary>
        /// Only the weapon fires here; this method hides the base class Fire, so the animator Fire
        /// trigger is not set by this call.
        /// </summary>
        protected void Fire() {
            currentWeapon.Fire();
        }
        protected bool getIsCrouch() {
            return isCrouch;
        }
        /// <summary>
        /// The previous height lerp is stopped first so two never fight over the same value; move
        /// state 2 is the crouch pose, 0 the standing one with arms state 1.
        /// </summary>
        public void Crouch(bool _crouch) {
            isCrouch = _crouch;
            if (crouchAction != null)
                StopCoroutine(crouchAction);
            crouchAction = CrouchAction(0.3f, isCrouch);
            StartCoroutine(crouchAction);
            if (isCrouch)
                MoveState(2);
            else {
                MoveState(0);
                ArmsState(1);
            }
        }
        /// <summary>
        /// Over time seconds the agent offset or collider height goes from full to half, or from
        /// half back to full. With a base offset of 1 and time 0.3, crouching at elapsed 0.15 gives
        /// Lerp(1, 0.5, 0.5) = 0.75.
        /// </summary>
        System.Collections.IEnumerator CrouchAction(float time, bool isCrouch) {
            float elapsedTime = 0;
            while (elapsedTime < time) {

                // While the agent is enabled its base offset is lerped; otherwise the collider
                // height is, so only one of the two changes in a given run.
                if (agent && agent.enabled) {
                    if (isCrouch) {
                        agent.baseOffset = Mathf.Lerp(agentOffsetValue, agentOffsetValue / 2, elapsedTime / time);
                    } else {
                        agent.baseOffset = Mathf.Lerp(agentOffsetValue / 2, agentOffsetValue, elapsedTime / time);
                    }
                } else {
                    if (isCrouch) {
                        capsuleCollider.height = Mathf.Lerp(colliderHeightValue, colliderHeightValue / 2, elapsedTime / time);
                    } else {
                        capsuleCollider.height = Mathf.Lerp(colliderHeightValue / 2, colliderHeightValue, elapsedTime / time);
                    }
                }


                elapsedTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            StopCoroutine("CrouchAction");
        }

        /// <summary>
        /// currentWeapon and prevWeapon change at once, while the new weapon is only shown after
        /// the switch wait. During that wait, currentWeapon already points at the new weapon even
        /// though it is still hidden.
        /// </summary>
        System.Collections.IEnumerator SelectWeapon(Weapon _currentWeapon) {
            prevWeapon = currentWeapon;
            currentWeapon = _currentWeapon;

            if (currentWeapon) {
                EquipWeapon();
                print("current Weapon :" + currentWeapon.type.ToString());
                // Heavy weapons are hidden before the wait so the old gun vanishes as the equip
                // animation starts; grenade and knife objects are not touched here.
                foreach (Weapon heavyWeapon in heavyWeapons) {
                    if (heavyWeapon != null && heavyWeapon.gameObject.activeInHierarchy) {
                        heavyWeapon.gameObject.SetActive(false);
                    }
                }

                // The alert distance and the animator setup wait for this delay, so for 1.5
                // seconds the old alert distance still applies.
                yield return new WaitForSeconds(weaponSwitchTime);

                alertDistance = currentWeapon.range;
                currentWeapon.gameObject.SetActive(true);

                //animator states
                WeaponType(currentWeapon.animtionIndex);
                ShotgunAnimation(currentWeapon.isShotgun);
                LerpArmsLayer();
                SetArmsLayer(1);
                SetUpperBodyLayer(0);

                // Weapons with animation index 1 use arms state 0 instead of the default set
                // above.
                if (currentWeapon.animtionIndex == 1) {
                    ArmsState(0);
                    SetUpperBodyLayer(0);
                }


            } else {
                // A null weapon, such as prevWeapon before any second selection, drops the arms
                // and upper-body layer weights to zero.
                SetArmsLayer(0);
                SetUpperBodyLayer(0);
            }
            yield return null;
            StopCoroutine("SelectWeapon");
        }
        public void ReloadWeapon() {
            currentState = State.RELOAD;
        }
        /// <summary>
        /// Picks the first heavy weapon with at least one bullet in list order, which may be the
        /// weapon already held.
        /// </summary>
        public void NextWeapon() {
            currentState = State.SWITCH_WEAPON;
            hasknife = false;
            hasGrenade = false;
            for (int i = 0; i < heavyWeapons.Count; i++) {
                if (heavyWeapons[i].bulletLeft >= 1) {
                    StartCoroutine(SelectWeapon(heavyWeapons[i]));
                    return;
                }
            }
            // When no heavy weapon has ammo, only an error is logged and the state stays
            // SWITCH_WEAPON.
            Debug.LogError("Hands UP Animation");
        }
        /// <summary>
        /// Swaps back to the weapon held before the last selection; after this, prevWeapon holds
        /// the weapon just left, so two calls return to the start.
        /// </summary>
        public void PrevWeapon() {
            currentState = State.SWITCH_WEAPON;
            StartCoroutine(SelectWeapon(prevWeapon));
        }
        /// <summary>
        /// A grenade needs at least one bullet left; otherwise grenades in cover are turned off for
        /// good and the AI falls back to a heavy weapon.
        /// </summary>
        protected void SelectGrenade() {
            if (GrenadeWeapon && GrenadeWeapon.bulletLeft > 0) {
                hasknife = false;
                hasGrenade = true;
                StartCoroutine(SelectWeapon(GrenadeWeapon));
            } else {
                useGrenadeInCover = false;
                NextWeapon();
            }
        }
        /// <summary>
        /// The Pull trigger and full upper-body weight are set before the switch coroutine starts;
        /// with no knife assigned, the AI falls back to a heavy weapon.
        /// </summary>
        protected void SelectKnife() {
            if (knifeWeapon) {
                hasknife = true;
                hasGrenade = false;
                Pull();
                StartCoroutine(SelectWeapon(knifeWeapon));
            } else {
                hasknife = false;
                NextWeapon();
            }
        }
        protected Weapon getCurrentWeapon() {
            return currentWeapon;
        }
        /// <summary>
        /// For gun types the first heavyWeapons entry of that exact type is equipped; if none
        /// matches, no weapon is selected and currentWeapon stays null.
        /// </summary>
        void StartGun() {

            switch (startWeapon) {
                case Weapon.WeaponType.Grenade:
                    StartCoroutine(SelectWeapon(GrenadeWeapon));
                    break;
                case Weapon.WeaponType.Knife:
                    StartCoroutine(SelectWeapon(knifeWeapon));
                    break;
                case Weapon.WeaponType.Pistol:
                case Weapon.WeaponType.Shotgun:
                case Weapon.WeaponType.MP5:
                case Weapon.WeaponType.AK47:
                case Weapon.WeaponType.M4:
                case Weapon.WeaponType.Sniper:
                    for (int i = 0; i < heavyWeapons.Count; i++) {
                        if (heavyWeapons[i].type == startWeapon) {
                            StartCoroutine(SelectWeapon(heavyWeapons[i]));
                            return;
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// The search radius is the weapon range cut to a whole number. A usable point must be
        /// free, farther than a third of the range from the player and nearer than half the range
        /// to this AI. With range 30: radius 30, player distance above 10, own distance below 15.
        /// It returns the first match in the order the overlap test gives, not the nearest, and
        /// null when none fits.
        /// </summary>
        protected CoverPoint GetCoverPoint() {
            Collider[] colliders = Physics.OverlapSphere(transform.position, (int)currentWeapon.range, coverLayerMask);
            print("Lenght" + colliders.Length);
            for (int i = 0; i < colliders.Length; i++) {
                CoverPoint cp = colliders[i].GetComponent<CoverPoint>();
                if (cp) {
                    if (!cp.inCover) {
                        if (Vector3.Distance(player.transform.position, cp.transform.position) > currentWeapon.range / 3) {
                            if (Vector3.Distance(transform.position, cp.transform.position) < currentWeapon.range / 2) {
                                Debug.Log("<color=green> Cover Name :" + cp.gameObject.name + "</color>");
                                return cp;
                            }
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Alert means the player is within alertDistance, inclusive; that distance is 10 until a
        /// weapon switch finishes.
        /// </summary>
        protected bool IsAlert() {
            if (getPlayerDistance() <= alertDistance) {

                return true;
            } else {
                return false;
            }
        }
        /// <summary>
        /// The square root of the squared length is the plain distance; the value is also kept in
        /// playerDistance.
        /// </summary>
        protected float getPlayerDistance() {
            playerDistance = Mathf.Sqrt((player.transform.position - transform.position).sqrMagnitude);
            return playerDistance;
        }
        protected float getAlertDistance() {
            return alertDistance;
        }
        protected bool IsAimed() {

            // Only the turn about the vertical axis is aimed for, as the pitch is zeroed below.
            Vector3 direction = player.position - transform.position;
            direction.y = 0;
            rotation = Quaternion.LookRotation(direction);

            // Each call turns a fraction deltaTime * 20 of the remaining angle, about a third per
            // frame at 60 fps, so it must be called every frame to finish turning.
            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * 20);

            eularAnagles = transform.eulerAngles;

            eularAnagles.x = 0;

            transform.eulerAngles = eularAnagles;

            // The aim point looks straight at the player, then keeps only its local pitch so it
            // tilts up or down while the body handles the turn.
            aimPoint.LookAt(player);

            eularAnagles = aimPoint.transform.localEulerAngles;

            eularAnagles.y = 0;
            eularAnagles.z = 0;
            aimPoint.transform.localEulerAngles = eularAnagles;
            // Aimed means the y component of the body's rotation equals that of the target
            // rotation after this step.
            if (transform.rotation.y == rotation.y)
                return true;
            else
                return false;
        }
        /// <summary>
        /// When no NavMesh point is found, the world origin is returned.
        /// </summary>
        protected Vector3 GetRandomPositon() {

            UnityEngine.Vector3 result;
            if (RandomPoint(transform.position, randomPointRange, out result)) {

                return result;
            } else {
                result = UnityEngine.Vector3.zero;
                return result;
            }

        }
        /// <summary>
        /// Returns a point 3 units behind the AI with no NavMesh check.
        /// </summary>
        protected Vector3 getNavMeshPath() {

            print("random");
            return transform.position - transform.forward * 3;
        }

        /// <summary>
        /// Starts 4 units behind the AI, then samples a NavMesh point around that spot within
        /// randomPointRange; it yields the world origin on failure.
        /// </summary>
        Vector3 getBackwardDestination() {
            Vector3 curPos = transform.position + -transform.forward * 4;

            if (RandomPoint(curPos, randomPointRange, out curPos)) {
                return curPos;
            } else {
                curPos = UnityEngine.Vector3.zero;
                return curPos;
            }
        }

        /// <summary>
        /// Up to 30 tries: each picks a random point inside a sphere of the given radius around
        /// center and snaps it to the nearest NavMesh point within the same radius. It gives the
        /// first hit, or false with the origin.
        /// </summary>
        bool RandomPoint(UnityEngine.Vector3 center, float range, out UnityEngine.Vector3 result) {
            for (int i = 0; i < 30; i++) {
                UnityEngine.Vector3 randomPoint = center + UnityEngine.Random.insideUnitSphere * range;
                UnityEngine.AI.NavMeshHit hit;
                if (UnityEngine.AI.NavMesh.SamplePosition(randomPoint, out hit, range, UnityEngine.AI.NavMesh.AllAreas)) {
                    result = hit.position;
                    return true;
                }
            }
            result = UnityEngine.Vector3.zero;
            return false;
        }
        /// <summary>
        /// Nothing happens unless the agent sits on a NavMesh. Walking sets agent speed 1.5,
        /// running sets 3.
        /// </summary>
        protected void SetAgentPosition(UnityEngine.Vector3 position, bool isWalk = false, bool isBack = false) {
            if (agent && agent.isOnNavMesh) {
                agent.enabled = true;
                agent.isStopped = false;

                // When backing off, the agent does not turn toward its path, so the body keeps
                // facing forward while moving back.
                agent.updateRotation = !isBack;
                if (isWalk) {
                    WalkAnimation(true, isBack);
                } else {
                    RunAnimation(true, isBack);
                }

                agent.SetDestination(position);
                // A partial or invalid path is replaced by a random NavMesh point around the AI,
                // which may be the origin if sampling fails.
                if (agent.pathStatus != UnityEngine.AI.NavMeshPathStatus.PathComplete) {

                    agent.SetDestination(GetRandomPositon());
                }

            }
        }
        /// <summary>
        /// Walking sets move direction and forward speed to 1, and the vertical move input to -1
        /// when backing. Stopping zeroes the animator inputs and also halts the agent.
        /// </summary>
        protected void WalkAnimation(bool isWalk, bool isBack = false) {
            if (isWalk) {
                agent.speed = weaponSwitchTime;
                agent.isStopped = false;
                MoveDirection(1);
                ForwardSpeed(1);

                if (isBack)
                    Move(0, -1);
                else
                    Move(0, 1);
            } else {

                MoveDirection(0);
                ForwardSpeed(0);

                MoveState(0);
                Move(0, 0);
                agent.isStopped = true;
                agent.speed = 0;
            }
        }
        /// <summary>
        /// Running feeds runSpeed to the animator and uses move state 1; the forward move set first
        /// is replaced with -1 when backing.
        /// </summary>
        protected void RunAnimation(bool isRun, bool isBack = false) {
            if (isRun) {
                agent.speed = 3;
                MoveDirection(1);
                agent.isStopped = false;
                ForwardSpeed(runSpeed);
                MoveState(1);
                Move(0, 1);

                if (isBack)
                    Move(0, -1);
                else
                    Move(0, 1);

            } else {

                MoveDirection(0);
                ForwardSpeed(0);

                MoveState(0);
                Move(0, 0);
                agent.speed = 0;
                agent.isStopped = true;
            }
        }
        /// <summary>
        /// Reached means within 0.5 units beyond the stopping distance. Arrival also stops the run
        /// animation and the agent, so calling it has side effects.
        /// </summary>
        protected bool IsReached() {
            if (agent && agent.hasPath)
                if (agent.remainingDistance < 0.5f + agent.stoppingDistance) {
                    RunAnimation(false);
                    return true;
                }
            return false;
        }
        /// <summary>
        /// Without a weapon nothing is detected; otherwise a ray from the aim point, as long as the
        /// weapon range and limited to its hit layers, must first strike a collider tagged Player.
        /// </summary>
        public bool IsDetectEnemy() {
            if (currentWeapon == null) {
                return false;
            }
            return GetRaycastHit(aimPoint.position, aimPoint.forward, currentWeapon.range, currentWeapon.hitLayers);

        }
        /// <summary>
        /// Hit is true only when the first collider on the ray is tagged Player, so anything in
        /// front of the player blocks detection.
        /// </summary>
        private bool GetRaycastHit(Vector3 origin, Vector3 direction, float hitDistance, LayerMask mask) {
            ray = new Ray(origin, direction);
            if (Physics.Raycast(ray, out hit, hitDistance, mask)) {
                if (hit.collider.CompareTag("Player")) {
                    Debug.DrawLine(origin, hit.point, Color.red, 5);
                    return true;
                }
            }
            Debug.DrawLine(origin, direction * hitDistance, Color.green);
            return false;
        }
        /// <summary>
        /// Damage is subtracted and shown first; a result at or below zero starts the death path,
        /// otherwise the hit sound and OnHit trigger play.
        /// </summary>
        public void ApplyDamage(DamageDetail detail) {
            if (isDied)
                return;
            currentHealth -= detail.damageValue;

            HealthText(detail.damageValue);
            if (currentHealth <= 0) {
                isDied = true;
                // All coroutines on this component stop, including weapon switching, crouch and
                // the damage text.
                StopAllCoroutines();
                audioSource.PlayOneShot(deathSound);
                currentState = State.Death;


                // A pooled ragdoll takes this AI's place and pose; the ragdoll gets up to two
                // distinct drop items and the same visible body parts.
                dead = PoolingManager.Instance.getPoolGameObject(PoolObjectType.EnemyRagdoll, transform.position, transform.rotation);
                if (dead) {
                    dead.SetActive(true);

                    var ragdollRef = dead.GetComponent<RagdollSettings>();
                    if (ragdollRef) {
                        ragdollRef.dropItemList = getRandomList(2);

                        CompareBodyParts(ragdollRef.bodyParts);

                        ragdollRef.UpdateTransform(this.transform, detail.hitTransform, detail.attackerTransfrom, detail.isExplosion);
                    }
                }
                // Only one report is made per death: gangsters count only during a HostageRescue
                // mission, a sniper-armed enemy only during a SniperEnemy mission, and all others
                // notify the waves handler when one exists.
                if (isGangster) {
                    if (MissionHandler.Instance.currentMission.type == MissionType.HostageRescue) {
                        MissionHandler.Instance.UpdateMission(MissionType.HostageRescue);
                    }
                } else if (currentWeapon != null && currentWeapon.type == Weapon.WeaponType.Sniper && MissionHandler.Instance.currentMission.type == MissionType.SniperEnemy) {
                    MissionHandler.Instance.UpdateMission(MissionType.SniperEnemy);
                } else {
                    if (GameController.Instance.wavesHandler) {
                        GameController.Instance.wavesHandler.EnemyKilled();
                    }
                }

                print("Death");
                Destroy(gameObject);
            } else {

                // Hits taken while the player is beyond alert range set isHit, which this class
                // leaves for subclasses to act on.
                if (!IsAlert()) {
                    isHit = true;
                }
                audioSource.PlayOneShot(hitSound);
                OnHit();
            }
        }

        /// <summary>
        /// The float-up path runs from the text's rest position to one unit along its own up axis.
        /// The value prints with at least two digits, so 5 shows as -05 and 25.4 as -25.
        /// </summary>
        void HealthText(float value) {
            if (healthText != null) {
                if (!isValueSet) {
                    isValueSet = true;
                    startPostion = healthText.transform.localPosition;
                    endPosition = healthText.transform.localPosition + healthText.transform.up;
                }
                healthText.text = "-" + value.ToString("00");
                if (showText != null)
                    StopCoroutine(showText);
                showText = ShowText();
                StartCoroutine(showText);
            }
        }

        /// <summary>
        /// The text rises for about one second of frame time, then hides; a new hit restarts the
        /// rise from the start position.
        /// </summary>
        System.Collections.IEnumerator ShowText() {
            healthText.gameObject.SetActive(true);
            for (float i = 0f; i <= 1f; i += Time.deltaTime) {
                healthText.transform.localPosition = Vector3.Lerp(startPostion, endPosition, i);
                yield return new WaitForEndOfFrame();
            }
            yield return null;
            healthText.gameObject.SetActive(false);
            StopCoroutine(ShowText());
        }

        /// <summary>
        /// Parts are matched by name: each ragdoll part whose twin is active on this AI is switched
        /// on. Parts inactive here are left as they are on the ragdoll.
        /// </summary>
        void CompareBodyParts(List<GameObject> parts) {
            foreach (var item in bodyParts) {
                foreach (var item2 in parts) {
                    if (item.name == item2.name) {
                        if (item.activeInHierarchy)
                            item2.SetActive(true);
                    }
                }
            }
        }
        /// <summary>
        /// With list [A, A, B] and maxLenght 2, no error is logged because 2 &lt; 3. Drawing
        /// continues until both A and B are in, so the result is A, B in either order.
        /// </summary>
        List<InventoryType> getRandomList(int maxLenght) {
            // If the requested count is at least the list size, an error is logged, and the result
            // holds only as many types as the list has distinct ones.
            if (maxLenght >= onDeathDropList.Count) {
                Debug.LogError("Update Death drop list or minimize your lenght");
            }
            List<InventoryType> temp = new List<InventoryType>();
            temp.Clear();
            // Duplicates are redrawn, so the result holds up to maxLenght distinct types.
            int distinct = new HashSet<InventoryType>(onDeathDropList).Count;
            while (temp.Count < maxLenght && temp.Count < distinct) {
                InventoryType type = onDeathDropList[Random.Range(0, onDeathDropList.Count)];
                if (!temp.Contains(type)) {
                    temp.Add(type);
                }
            }
            return temp;
        }
    }
}
