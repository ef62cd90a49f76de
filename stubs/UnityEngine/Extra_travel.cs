// Stand-in for the Unity members the minimap uses: a camera's far plane and set aspect, a render texture's
// sampling settings (nothing is drawn into it), and a 4x4 matrix applied to a point.
namespace UnityEngine
{
    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    public partial class Camera
    {
        public float farClipPlane = 1000f;
        float setAspect;
    }

    public partial class Texture
    {
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
    }

    public partial class RenderTexture
    {
        public bool generateMips = true;

        /// <summary>Nothing is kept in the texture here, so there is nothing to discard.</summary>
        public void DiscardContents()
        {
        }
    }

    public partial struct Matrix4x4
    {
        public float m00, m01, m02, m03;
        public float m10, m11, m12, m13;
        public float m20, m21, m22, m23;
        public float m30, m31, m32, m33;

        public static Vector4 operator *(Matrix4x4 m, Vector4 v)
        {
            return new Vector4(
                m.m00 * v.x + m.m01 * v.y + m.m02 * v.z + m.m03 * v.w,
                m.m10 * v.x + m.m11 * v.y + m.m12 * v.z + m.m13 * v.w,
                m.m20 * v.x + m.m21 * v.y + m.m22 * v.z + m.m23 * v.w,
                m.m30 * v.x + m.m31 * v.y + m.m32 * v.z + m.m33 * v.w);
        }
    }

    public partial class Transform
    {
        /// <summary>The matrix that takes a world point into this transform's space.</summary>
        public Matrix4x4 worldToLocalMatrix
        {
            get
            {
                Vector3 o = InverseTransformPoint(Vector3.zero);
                Vector3 x = InverseTransformPoint(Vector3.right) - o;
                Vector3 y = InverseTransformPoint(Vector3.up) - o;
                Vector3 z = InverseTransformPoint(Vector3.forward) - o;
                Matrix4x4 m = new Matrix4x4();
                m.m00 = x.x; m.m01 = y.x; m.m02 = z.x; m.m03 = o.x;
                m.m10 = x.y; m.m11 = y.y; m.m12 = z.y; m.m13 = o.y;
                m.m20 = x.z; m.m21 = y.z; m.m22 = z.z; m.m23 = o.z;
                m.m33 = 1f;
                return m;
            }
        }
    }
}
