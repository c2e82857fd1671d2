// Stands in for the Unity engine, which these machines lack: a camera, as its settings and the plain
// projection sums between the world, the viewport (0 to 1 across the view) and the screen (pixels).
// It draws nothing; rendering into a texture only clears it to the background colour.
namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        Matrix4x4? customProjection;

        public float fieldOfView { get; set; } = 60f;
        // a view straight along the axis, orthographicSize high (half the view's height), without perspective
        internal bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0f, 0f, 0f, 0f);
        public RenderTexture targetTexture { get; set; }
        // the part of the screen drawn on, as shares of its width and height
        internal Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        // the first enabled, active camera tagged MainCamera
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject != null && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera"))
                        return c;
                return null;
            }
        }

        public int pixelWidth
        {
            get { return Mathf.RoundToInt((targetTexture != null ? targetTexture.width : Screen.width) * rect.width); }
        }

        public int pixelHeight
        {
            get { return Mathf.RoundToInt((targetTexture != null ? targetTexture.height : Screen.height) * rect.height); }
        }

        public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }

        // Made from the settings until one is set; camera space looks down -z, clip space runs -1 to 1.
        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (customProjection.HasValue)
                    return customProjection.Value;
                float n = nearClipPlane, f = farClipPlane;
                Matrix4x4 m = new Matrix4x4();
                if (orthographic)
                {
                    m.m00 = 1f / (orthographicSize * aspect);
                    m.m11 = 1f / orthographicSize;
                    m.m22 = -2f / (f - n);
                    m.m23 = -(f + n) / (f - n);
                    m.m33 = 1f;
                }
                else
                {
                    float cot = 1f / (float)System.Math.Tan(fieldOfView * Mathf.PI / 360f);
                    m.m00 = cot / aspect;
                    m.m11 = cot;
                    m.m22 = -(f + n) / (f - n);
                    m.m23 = -2f * f * n / (f - n);
                    m.m32 = -1f;
                }
                return m;
            }
            set { customProjection = value; }
        }

        public void ResetProjectionMatrix() { customProjection = null; }

        // The view always follows the camera's transform here (no view matrix is ever set apart from
        // it), so there is nothing to put back.
        public void ResetWorldToCameraMatrix()
        {
        }

        // ---- between the world and the view

        Vector3 ToCameraSpace(Vector3 world)
        {
            Quaternion r = transform.rotation;
            Quaternion inverse = new Quaternion(-r.x, -r.y, -r.z, r.w);
            return inverse * (world - transform.position);
        }

        Vector3 FromCameraSpace(Vector3 local) { return transform.position + transform.rotation * local; }

        // x and y of the view in -1 to 1 from camera space (z forward); the projection's scale on each
        // axis is taken from the projection matrix, so a set matrix (a mirrored one, say) counts
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = ToCameraSpace(position);
            Matrix4x4 m = projectionMatrix;
            float nx, ny;
            if (orthographic)
            {
                nx = m.m00 * p.x;
                ny = m.m11 * p.y;
            }
            else
            {
                float z = System.Math.Abs(p.z) > 1e-7f ? p.z : 1e-7f;
                nx = m.m00 * p.x / z;
                ny = m.m11 * p.y / z;
            }
            return new Vector3(0.5f + 0.5f * nx, 0.5f + 0.5f * ny, p.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Matrix4x4 m = projectionMatrix;
            float nx = (position.x - 0.5f) * 2f, ny = (position.y - 0.5f) * 2f;
            Vector3 local;
            if (orthographic)
                local = new Vector3(nx / m.m00, ny / m.m11, position.z);
            else
                local = new Vector3(nx / m.m00 * position.z, ny / m.m11 * position.z, position.z);
            return FromCameraSpace(local);
        }

        Vector3 ScreenToViewport(Vector3 p)
        {
            float w = targetTexture != null ? targetTexture.width : Screen.width;
            float h = targetTexture != null ? targetTexture.height : Screen.height;
            return new Vector3((p.x / w - rect.x) / rect.width, (p.y / h - rect.y) / rect.height, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            float w = targetTexture != null ? targetTexture.width : Screen.width;
            float h = targetTexture != null ? targetTexture.height : Screen.height;
            return new Vector3((rect.x + v.x * rect.width) * w, (rect.y + v.y * rect.height) * h, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewport(position)); }

        // from the near plane, through the viewport point
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 onNear = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 direction = orthographic ? transform.rotation * new Vector3(0f, 0f, 1f) : onNear - transform.position;
            return new Ray(onNear, direction);
        }

        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewport(position)); }

        // Draws the view now. The stand-in has no picture to draw, so a target texture is only cleared
        // as the clear flags say (to the background colour; the stand-in has no sky either).
        public void Render()
        {
            if (targetTexture == null)
                return;
            if (clearFlags == CameraClearFlags.SolidColor || clearFlags == CameraClearFlags.Skybox)
                targetTexture.Fill(backgroundColor);
        }
    }
}
