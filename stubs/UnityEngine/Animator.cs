// Stand-in for the Unity engine: UnityEngine.Animator. There is no animator controller: parameters are kept
// in dictionaries (by name hash, so the string and int forms agree), and the state named by the last Play
// or trigger is the current one. The clips' events come from the prefab file (clipEvents) and are sent after
// the frame's Update, while their state still plays.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private static uint[] _crcTable;

        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> _integers = new Dictionary<int, int>();
        private readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
        private readonly Dictionary<HumanBodyBones, Transform> _bones = new Dictionary<HumanBodyBones, Transform>();
        private static readonly List<(Animator, AnimatorClipEvent)> _pendingEvents = new List<(Animator, AnimatorClipEvent)>();

        private int _stateHash;

        public List<AnimatorClipEvent> clipEvents = new List<AnimatorClipEvent>();

        public float speed { get; set; } = 1f;

        public static int StringToHash(string name)
        {
            if (_crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                _crcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (char ch in name ?? string.Empty)
            {
                crc = _crcTable[(crc ^ (byte)ch) & 0xFF] ^ (crc >> 8);
            }
            return (int)(crc ^ 0xFFFFFFFFu);
        }

        public void SetBool(string name, bool value)
        {
            SetBool(StringToHash(name), value);
        }

        /// <summary>
        /// Any id is stored, whether or not it names a parameter; Unity's Animator logs a warning
        /// for a parameter its controller lacks.
        /// </summary>
        public void SetBool(int id, bool value)
        {
            if (value && !GetBool(id))
            {
                StatePlays(id);
            }
            _bools[id] = value;
        }

        public bool GetBool(int id)
        {
            bool value;
            return _bools.TryGetValue(id, out value) && value;
        }

        // A trigger stays set: no transition ever consumes it.
        public void SetTrigger(string name)
        {
            SetTrigger(StringToHash(name));
        }

        public void SetTrigger(int id)
        {
            _bools[id] = true;
            _stateHash = id;
            StatePlays(id);
        }

        /// <summary>
        /// Any state name becomes current, with no check, and at once; Unity warns when the layer
        /// has no such state and switches on its next update.
        /// </summary>
        public void Play(string stateName)
        {
            _stateHash = StringToHash(stateName);
            StatePlays(_stateHash);
        }

        private void StatePlays(int id)
        {
            foreach (AnimatorClipEvent clipEvent in clipEvents)
            {
                if (StringToHash(clipEvent.state) == id)
                {
                    _pendingEvents.Add((this, clipEvent));
                }
            }
        }

        // The clips' events of this frame, sent to the scripts of each animator that still plays their state.
        internal static void SendClipEvents()
        {
            (Animator, AnimatorClipEvent)[] pending = _pendingEvents.ToArray();
            _pendingEvents.Clear();
            foreach ((Animator animator, AnimatorClipEvent clipEvent) in pending)
            {
                int id = StringToHash(clipEvent.state);
                if (IsAlive(animator) && animator.isActiveAndEnabled && (animator.GetBool(id) || animator._stateHash == id))
                {
                    foreach (Component component in animator.gameObject._components.ToArray())
                    {
                        if (component is MonoBehaviour behaviour && !behaviour._destroyed && behaviour._awakeCalled)
                        {
                            Messages.Send(behaviour, clipEvent.function);
                        }
                    }
                }
            }
        }

        internal static void ClearClipEvents()
        {
            _pendingEvents.Clear();
        }

        public void SetInteger(string name, int value)
        {
            SetInteger(StringToHash(name), value);
        }

        public void SetInteger(int id, int value)
        {
            _integers[id] = value;
        }

        public void SetFloat(string name, float value)
        {
            SetFloat(StringToHash(name), value);
        }

        public void SetFloat(int id, float value)
        {
            _floats[id] = value;
        }

        // Moves the value towards the target, reaching it after about dampTime seconds.
        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            SetFloat(StringToHash(name), value, dampTime, deltaTime);
        }

        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            if (dampTime <= 0f)
            {
                _floats[id] = value;
                return;
            }
            float current = GetFloat(id);
            float step = Math.Clamp(deltaTime / dampTime, 0f, 1f);
            _floats[id] = current + (value - current) * step;
        }

        public float GetFloat(string name)
        {
            return GetFloat(StringToHash(name));
        }

        /// <summary>
        /// A float that was never set reads 0 here with no warning; Unity logs that the parameter
        /// does not exist.
        /// </summary>
        public float GetFloat(int id)
        {
            float value;
            return _floats.TryGetValue(id, out value) ? value : 0f;
        }

        // Only the base layer exists.
        public int GetLayerIndex(string layerName)
        {
            return layerName == "Base Layer" ? 0 : -1;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(_stateHash);
        }

        /// <summary>
        /// Nothing ever transitions here, so this is always the empty state info, which IsName
        /// never matches.
        /// </summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo();
        }

        // The bone is the descendant named after it; a blank child of that name is made when there is none.
        public Transform GetBoneTransform(HumanBodyBones humanBoneId)
        {
            // Unity returns null for a bone the avatar does not map, or when the avatar is not
            // humanoid; this stub never returns null. A cached bone that has since been destroyed
            // is looked up again.
            Transform bone;
            if (_bones.TryGetValue(humanBoneId, out bone) && bone != null)
            {
                return bone;
            }
            string boneName = humanBoneId.ToString();
            bone = FindDescendant(transform, boneName);
            if (bone == null)
            {
                bone = new GameObject(boneName).transform;
                bone.SetParent(transform, false);
            }
            _bones[humanBoneId] = bone;
            return bone;
        }

        // No skeleton: inverse kinematics and look-at have nothing to move.
        public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight, float clampWeight)
        {
        }

        public void SetLookAtPosition(Vector3 lookAtPosition)
        {
        }

        public void SetIKPositionWeight(AvatarIKGoal goal, float value)
        {
        }

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition)
        {
        }

        public void SetIKRotationWeight(AvatarIKGoal goal, float value)
        {
        }

        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation)
        {
        }

        public void SetIKHintPositionWeight(AvatarIKHint hint, float value)
        {
        }

        public void SetIKHintPosition(AvatarIKHint hint, Vector3 hintPosition)
        {
        }

        private static Transform FindDescendant(Transform parent, string childName)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                if (child.gameObject.name == childName)
                {
                    return child;
                }
                Transform found = FindDescendant(child, childName);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
