// Stand-in for the Unity engine: Transform with a real parent/child hierarchy, and RectTransform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [NonSerialized] internal Transform parentValue;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        Vector3 localPositionValue;
        Quaternion localRotationValue = Quaternion.identity;
        // Unity keeps the Euler angles last set, so reading them back gives the same values.
        Vector3? eulerHint;

        public Transform parent => parentValue;
        public Transform root => parentValue == null ? this : parentValue.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            parentValue?.children.Remove(this);
            parentValue = p;
            p?.children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
            bool now = gameObject.activeInHierarchy;
            if (was != now) gameObject.Activate(now);
        }

        public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }

        public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = value; eulerHint = null; } }

        public Vector3 position
        {
            // There is no scale here, so world position comes from the parent's position and
            // rotation only. Unity also applies the parent's scale.
            get { return parentValue == null ? localPositionValue : parentValue.position + parentValue.rotation * localPositionValue; }
            set { localPositionValue = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * (value - parentValue.position); }
        }

        public Quaternion rotation
        {
            get { return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; }
            set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }

        public Vector3 localEulerAngles
        {
            get { return eulerHint ?? localRotationValue.eulerAngles; }
            set { localRotationValue = Quaternion.Euler(value); eulerHint = value; }
        }

        public Vector3 eulerAngles
        {
            get { return parentValue == null ? localEulerAngles : rotation.eulerAngles; }
            set { if (parentValue == null) localEulerAngles = value; else rotation = Quaternion.Euler(value); }
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) localRotation = localRotationValue * Quaternion.Euler(eulers);
            else rotation = Quaternion.Euler(eulers) * rotation;
        }

        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
    }

    public class RectTransform : Transform { }
}
