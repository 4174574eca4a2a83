// Stand-in for Unity's UnityEngine.Camera: real orthographic screen maths, nothing drawn.
namespace UnityEngine
{
    public class Camera : Component
    {
        public float orthographicSize { get; set; } = 5;
        /// <summary>
        /// Fixed at Unity's default 0.3 here; Unity lets it be set.
        /// </summary>
        public float nearClipPlane { get; } = 0.3f;
        public RenderTexture targetTexture { get; set; }

        // The camera of the object named "Main Camera" (Unity's MainCamera tag), else the first camera found.
        public static Camera main
        {
            get
            {
                var go = GameObject.Find("Main Camera");
                if (go != null)
                {
                    return go.GetComponent<Camera>();
                }
                foreach (var o in Host.objects)
                {
                    if (o.activeInHierarchy)
                    {
                        foreach (var c in o.components)
                        {
                            if (c is Camera cam)
                            {
                                return cam;
                            }
                        }
                    }
                }
                return null;
            }
        }

        public int pixelWidth
        {
            get { return targetTexture != null ? targetTexture.width : Screen.width; }
        }

        public int pixelHeight
        {
            get { return targetTexture != null ? targetTexture.height : Screen.height; }
        }

        public float aspect
        {
            get { return (float)pixelWidth / pixelHeight; }
        }

        /// <summary>
        /// Draws nothing here; Unity renders the camera's view into its target.
        /// </summary>
        public void Render()
        {
        }

        /// <summary>
        /// Always an orthographic ray here; Unity casts from the camera position for perspective
        /// cameras.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            var rot = transform.rotation;
            var right = rot * new Vector3(1, 0, 0);
            var up = rot * new Vector3(0, 1, 0);
            var forward = rot * new Vector3(0, 0, 1);
            var nx = position.x / pixelWidth * 2 - 1;
            var ny = position.y / pixelHeight * 2 - 1;
            var onNear = transform.position + forward * nearClipPlane + right * (nx * orthographicSize * aspect) + up * (ny * orthographicSize);
            return new Ray(onNear, forward);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var d = transform.position;
            d = position - d;
            var rot = transform.rotation;
            var x = Vector3.Dot(d, rot * new Vector3(1, 0, 0));
            var y = Vector3.Dot(d, rot * new Vector3(0, 1, 0));
            var z = Vector3.Dot(d, rot * new Vector3(0, 0, 1));
            return new Vector3((x / (orthographicSize * aspect) + 1) / 2 * pixelWidth, (y / orthographicSize + 1) / 2 * pixelHeight, z);
        }
    }
}
