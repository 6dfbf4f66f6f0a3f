/*
 * Keeps a scene marker in step with an IslandObjectConfig record. SetData writes the record into
 * the transform, the active flag and the sibling IslandObjectsConfig, and GetData rebuilds a
 * record from those same places. The gizmo draws a sphere whose colour is derived from the config
 * ID.
 */
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SharedLogic.Extensions;
using System.Collections.Generic;
using UnityEngine;

namespace IslandGeneration
{
    [RequireComponent(typeof(IslandObjectsConfig))]
    [ExecuteInEditMode]
    public class InSphereGenerator : MonoBehaviour
    {
        [SerializeField] public int IndexOfSphere = -1;
        private Color _gizmoColor = Color.green;

        public void SetData(IslandObjectConfig objectData)
        {
            IndexOfSphere = objectData.ObjectID;

            transform.position = objectData.SpawnPosition.ToVector3();
            transform.rotation = Quaternion.Euler(objectData.SpawnRotation.ToVector3());

            IslandObjectsConfig sphereData = GetComponent<IslandObjectsConfig>() ?? gameObject.AddComponent<IslandObjectsConfig>();

            // The pair list is replaced, not appended to, so it holds exactly one (ConfigID,
            // DropID) entry that GetData later reads back.
            sphereData.Objects.Clear();
            sphereData.Objects.Add(
                new System.Collections.Generic.KeyValuePair<string, string>(objectData.ConfigID, objectData.DropID));

            sphereData.IsRenewable = objectData.IsRenewable;
            sphereData.TimeToRenew = objectData.TimeToRenew;

            _gizmoColor = GizmoColorFromID(objectData.ConfigID);

            gameObject.SetActive(objectData.IsActive);
        }

        public static Color32 GizmoColorFromID(string id)
        {
            int hash = HashHelper.ComputeHash(id);

            // The hash supplies one byte per channel: bits 0-7 go to blue, 8-15 to green and 16-23
            // to red, and the top byte is dropped; alpha is always opaque. Example: hash
            // 0x00AABBCC gives r 0xAA, g 0xBB, b 0xCC.
            return new Color32()
            {
                b = (byte)((hash >> 00) & 0xFF),
                g = (byte)((hash >> 08) & 0xFF),
                r = (byte)((hash >> 16) & 0xFF),
                a = 0xFF,
            };
        }

        public IslandObjectConfig GetData()
        {
            IslandObjectsConfig config = GetComponent<IslandObjectsConfig>();
            // Needs at least one entry in Objects, as SetData leaves it; an empty list throws
            // here.
            KeyValuePair<string, string> pair = config.Objects[0];
            string configID = pair.Key;
            string dropID = pair.Value;

            // IsActive comes from activeInHierarchy, so it is false whenever a parent is inactive,
            // even if this object's own flag is on.
            return new IslandObjectConfig()
            {
                ObjectID = IndexOfSphere,
                SpawnPosition = SharedVector3.FromVector(transform.position),
                SpawnRotation = SharedVector3.FromVector(transform.rotation.eulerAngles),
                ConfigID = configID,
                DropID = dropID,
                IsActive = gameObject.activeInHierarchy,
                IsRenewable = config.IsRenewable,
                TimeToRenew = config.TimeToRenew,
            };
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = _gizmoColor;
            Gizmos.DrawWireSphere(transform.position, 3f);
            Gizmos.DrawSphere(transform.position, 0.3f);
        }
    }
}
