/*
 * Wraps a Unity Animator behind named setters: each method writes one parameter, trigger or layer
 * weight through the constant names below, so callers such as AI never handle parameter strings.
 * Layer 1 carries the arms and layer 2 the upper body. LerpArmsLayer animates the arms weight over
 * time through a single coroutine. The bone setters move the head, chest and spine only when those
 * transforms are assigned.
 */
using UnityEngine;
using System.Collections;

namespace Belderix.AI {
    /// <summary>
    /// Every animator setter uses animator without a check, so it must be assigned before any of
    /// them runs.
    /// </summary>
    public class AnimatorAI : MonoBehaviour, AnimtorInterface {
        [SerializeField]
        Transform headBone;
        [SerializeField]
        Transform chestBone;
        [SerializeField]
        Transform spineBone;
        //Animtions======>
        protected Animator animator;
        /// <summary>
        /// Tells LerpLayerValue which layer to drive; LerpArmsLayer sets it to the arms layer.
        /// </summary>
        private int currentLayerIndex;
        IEnumerator lerpLayerValue;
        //===========>Animator Strings

        const string strafeAmmountString = "StrafeAmt";
        /// <summary>
        /// Each string must match a parameter name in the Animator controller exactly; Unity
        /// ignores a set on an unknown name.
        /// </summary>
        const string moveXString = "MoveX";
        const string moveYString = "MoveY";
        const string moveDirectionString = "MoveDir";
        const string proneTransitionString = "ProneTransition";
        const string swimgString = "SwimBlend";
        const string moveStateString = "MoveState";
        const string forwardSpeedString = "ForwardSpeed";
        const string shotgunAnimString = "ShotgunAnim";
        const string offHandMeleeBashString = "OffhandMeleeBash";
        const string armsStateString = "ArmsState";
        const string pulleString = "Pull";
        const string throwString = "Throw";
        const string fireString = "Fire";
        const string weaponTypeString = "WeaponType";
        const string rpgString = "RPG";
        const string equipWeaponString = "EquipWeapon";
        const string onHitString = "OnHit";


        /// <summary>
        /// These are positions in the controller's layer list. The base layer, index 0, is never
        /// weighted here.
        /// </summary>
        const int armsLayerId = 1;
        const int upperBodyLayerId = 2;
        /// <summary>
        /// Used only by StrafeAmmount. The strafe value eases toward its target with this damping
        /// time, so it must be set each frame to get there.
        /// </summary>
        const float dampTime = 0.4f;
        public void OnHit() {
            animator.SetTrigger(onHitString);
        }
        public void EquipWeapon() {
            animator.SetTrigger(equipWeaponString);
        }


        /// <summary>
        /// These angles are world-space, not local to the parent bone.
        /// </summary>
        public void SetHeadEulerAngle(Vector3 eularAngle) {
            if (headBone)
                headBone.eulerAngles = eularAngle;
        }
        public void SetChestRotation(Quaternion rotation) {
            if (chestBone)
                chestBone.rotation = rotation;
        }
        public void SetSpineEulerAngle(Vector3 eularAngle) {
            if (spineBone)
                spineBone.eulerAngles = eularAngle;
        }
        public void ThrowGrenade() {
            SetUpperBodyLayer(1);
            animator.SetTrigger(throwString);
        }
        /// <summary>
        /// SelectKnife calls this before switching, so the upper body plays the pull at full
        /// weight.
        /// </summary>
        public void Pull() {
            animator.SetTrigger(pulleString);
            SetUpperBodyLayer(1);
        }
        /// <summary>
        /// The arms state switches to 2 before the trigger fires, so the fire transition can read
        /// the new state.
        /// </summary>
        public void Fire() {
            ArmsState(2);
            animator.SetTrigger(fireString);
        }
        public void WeaponType(int index) {
            animator.SetInteger(weaponTypeString, index);
        }
        public void StrafeAmmount(float ammount) {
            animator.SetFloat(strafeAmmountString, ammount, dampTime, Time.deltaTime);
        }
        public void Move(float x, float y) {
            animator.SetFloat(moveXString, x);
            animator.SetFloat(moveYString, y);
        }

        public void MoveState(int stateId) {
            animator.SetInteger(moveStateString, stateId);
        }
        public void MoveDirection(int index) {
            animator.SetInteger(moveDirectionString, index);
        }
        public void ForwardSpeed(float speed) {
            animator.SetFloat(forwardSpeedString, speed);
        }


        public void ProneTransition(int transitionID) {
            animator.SetInteger(proneTransitionString, transitionID);
        }
        public void ArmsState(int index) {
            animator.SetInteger(armsStateString, index);
        }
        public void Swim(float blendValue) {
            animator.SetFloat(swimgString, blendValue);
        }
        public void ShotgunAnimation(bool isTrue) {
            animator.SetBool(shotgunAnimString, isTrue);
        }
        public void OffHandMeleeBash(bool isTrue) {
            animator.SetBool(offHandMeleeBashString, isTrue);
        }

        public void RpgAnimation(bool isPlay) {
            animator.SetBool(rpgString, isPlay);
        }
        /// <summary>
        /// The argument is a layer weight from 0 to 1, despite its name.
        /// </summary>
        public void SetArmsLayer(float index) {
            animator.SetLayerWeight(armsLayerId, index);
        }
        public void SetUpperBodyLayer(float index) {
            animator.SetLayerWeight(upperBodyLayerId, index);
        }


        public void LerpArmsLayer() {
            currentLayerIndex = armsLayerId;
            // A new call stops the running lerp, so only one drives the weight.
            if (lerpLayerValue != null)
                StopCoroutine(lerpLayerValue);
            lerpLayerValue = LerpLayerValue();
            StartCoroutine(lerpLayerValue);
        }
        /// <summary>
        /// With steps of deltaTime / 20 the weight rises for about 20 seconds of frame time, then
        /// falls over about 2 seconds. A weight set right after LerpArmsLayer, as SelectWeapon
        /// does, is replaced on the coroutine's next step.
        /// </summary>
        IEnumerator LerpLayerValue() {

            // The weight rises, then falls, one step a frame; while paused it holds.
            for (float i = 0f; i <= 1f; i += Time.deltaTime / 20) {
                animator.SetLayerWeight(currentLayerIndex, i);
                yield return null;
            }

            for (float i = 1f; i >= 0f; i -= Time.deltaTime / 2) {
                animator.SetLayerWeight(currentLayerIndex, i);
                yield return null;
            }
            yield return null;
            StopCoroutine(LerpLayerValue());
        }

    }
}
