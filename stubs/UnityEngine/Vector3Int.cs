// Stand-in for the Unity engine: UnityEngine.Vector3Int.
using System;

namespace UnityEngine
{
    public struct Vector3Int
    {
        public int x;
        public int y;
        public int z;

        public Vector3Int(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public override bool Equals(object other) { return other is Vector3Int v && x == v.x && y == v.y && z == v.z; }
        public override int GetHashCode() { return HashCode.Combine(x, y, z); }
        public override string ToString() { return string.Format("({0}, {1}, {2})", x, y, z); }
    }
}
