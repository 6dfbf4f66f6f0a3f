/*
 * MessagePack-serializable three-float position that converts to and from Unity's Vector3
 * component for component; RegisterDeath stores the death position in this form.
 */
using MessagePack;
using UnityEngine;

namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    [MessagePackObject]
    public class SharedVector3
    {
        [Key(0)]
        public float X;
        [Key(1)]
        public float Y;
        [Key(2)]
        public float Z;

        public static SharedVector3 FromVector(Vector3 vector)
        {
            return new SharedVector3 { X = vector.x, Y = vector.y, Z = vector.z };
        }

        public Vector3 ToVector3()
        {
            return new Vector3(X, Y, Z);
        }
    }
}
