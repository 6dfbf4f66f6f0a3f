// Stand-in for the Unity engine: UnityEngine.Camera, with a plain perspective projection onto the Screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // The first enabled camera tagged MainCamera, or else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera[] cameras = allCameras;
                foreach (Camera camera in cameras)
                {
                    if (camera.gameObject.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                // Unity gives null here when no enabled camera is tagged MainCamera; this stub
                // falls back to the first one.
                return cameras.Length > 0 ? cameras[0] : null;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> enabled = new List<Camera>();
                foreach (Camera camera in Object.FindObjectsOfType<Camera>())
                {
                    if (camera.isActiveAndEnabled)
                    {
                        enabled.Add(camera);
                    }
                }
                return enabled.ToArray();
            }
        }

        public float fieldOfView { get; set; } = 60f;

        public float nearClipPlane { get; set; } = 0.3f;

        public float farClipPlane { get; set; } = 1000f;

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float depth = Math.Abs(local.z) > 1e-6f ? local.z : 1e-6f;
            float tan = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            float ndcX = local.x / (depth * tan * Aspect());
            float ndcY = local.y / (depth * tan);
            return new Vector3((ndcX + 1f) * 0.5f * Screen.width, (ndcY + 1f) * 0.5f * Screen.height, local.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            float ndcX = Screen.width > 0 ? position.x / Screen.width * 2f - 1f : 0f;
            float ndcY = Screen.height > 0 ? position.y / Screen.height * 2f - 1f : 0f;
            Vector3 local = new Vector3(ndcX * tan * Aspect(), ndcY * tan, 1f);
            Vector3 direction = transform.rotation * local;
            Vector3 origin = transform.position + direction * nearClipPlane;
            return new Ray(origin, direction / direction.magnitude);
        }

        private static float Aspect()
        {
            // The aspect always comes from the full Screen; unlike Unity, the camera has no
            // viewport rect or aspect of its own here.
            return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;
        }
    }
}
