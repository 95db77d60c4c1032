using UnityEngine;

namespace Belderix.AI {
    /// <summary>
    /// Drives the AI states by the chosen behaviour: stationary, aggressive (chase into range) or
    /// from cover. Every behaviour ends with the enemy aiming and firing at the player.
    /// </summary>
    public class Enemy : AI {

        const float fireInterval = 0.5f;

        CoverPoint coverPoint;
        State lastState;
        float stateTime;
        float riseTime;
        float lastFireTime = -fireInterval;

        protected override void Start() {
            animator = GetComponent<Animator>();
            player = GameController.Instance.fpsPlayer.transform;
            base.Start();
            StartAI();
        }

        protected override void StartAI() {
            currentState = State.SWITCH_WEAPON;
        }

        void Update() {
            if (currentState == State.Death || player == null)
                return;
            if (currentState != lastState) {
                lastState = currentState;
                stateTime = Time.time;
            }
            float elapsed = Time.time - stateTime;
            if (currentState == State.SWITCH_WEAPON || currentState == State.RELOAD) {
                if (elapsed >= (currentState == State.RELOAD ? weaponReloadTime : weaponSwitchTime))
                    currentState = State.IDLE;
                return;
            }
            Weapon weapon = getCurrentWeapon();
            if (weapon == null)
                return;
            if (weapon.bulletLeft < 1) {
                NextWeapon();
                return;
            }
            if (!isHit && !IsAlert())
                return;

            switch (currentBehavior) {
                case Behaviour.StationaryAttack:
                    AimAndFire();
                    break;
                case Behaviour.AggressiveAttack:
                    if (getPlayerDistance() > weapon.range)
                        Chase();
                    else
                        AimAndFire();
                    break;
                case Behaviour.CoverAttack:
                    TakeCover(weapon, elapsed);
                    break;
            }
        }

        void Chase() {
            currentState = State.CHASE;
            SetAgentPosition(player.position);
        }

        void AimAndFire() {
            if (currentState == State.CHASE)
                RunAnimation(false);
            if (currentState != State.FIRE)
                currentState = State.AIM;
            Aim();
            if ((IsAimed() || IsDetectEnemy()) && Time.time - lastFireTime >= fireInterval) {
                lastFireTime = Time.time;
                currentState = State.FIRE;
                ((AnimatorAI)this).Fire();
                Fire();
            }
        }

        /// <summary>
        /// Runs to a free cover point, crouches there for coverTime, then rises to fire for coverTime.
        /// Without a fitting point it chases.
        /// </summary>
        void TakeCover(Weapon weapon, float elapsed) {
            if (coverPoint == null) {
                coverPoint = GetCoverPoint();
                if (coverPoint == null) {
                    if (getPlayerDistance() > weapon.range)
                        Chase();
                    else
                        AimAndFire();
                    return;
                }
                coverPoint.inCover = true;
                currentState = State.WALK;
                SetAgentPosition(coverPoint.transform.position);
                return;
            }
            if (currentState == State.WALK) {
                if (IsReached()) {
                    Crouch(true);
                    currentState = State.COVER;
                }
                return;
            }
            if (currentState == State.COVER) {
                if (elapsed >= coverTime) {
                    Crouch(false);
                    riseTime = Time.time;
                    currentState = State.AIM;
                }
                return;
            }
            if (Time.time - riseTime >= coverTime) {
                Crouch(true);
                currentState = State.COVER;
                return;
            }
            AimAndFire();
        }
    }
}
