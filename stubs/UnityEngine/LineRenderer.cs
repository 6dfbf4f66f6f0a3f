// Stand-in for the Unity engine: UnityEngine.LineRenderer (keeps its points).
using System;

namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 1f) };

        public bool useWorldSpace { get; set; } = true;

        public int positionCount
        {
            get { return _positions.Length; }
            set
            {
                Vector3[] resized = _positions;
                Array.Resize(ref resized, Math.Max(0, value));
                _positions = resized;
            }
        }

        // As in Unity, an index out of range changes nothing.
        public void SetPosition(int index, Vector3 position)
        {
            if (index >= 0 && index < _positions.Length)
            {
                _positions[index] = position;
            }
        }

        public Vector3 GetPosition(int index)
        {
            return index >= 0 && index < _positions.Length ? _positions[index] : new Vector3(0f, 0f, 0f);
        }

        public void SetPositions(Vector3[] positions)
        {
            Array.Copy(positions, _positions, Math.Min(positions.Length, _positions.Length));
        }
    }
}
