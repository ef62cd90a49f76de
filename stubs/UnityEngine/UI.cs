// Stand-in for Unity's uGUI (UnityEngine.UI) components the game uses: each keeps its state; nothing is drawn.
namespace UnityEngine.UI
{
    public partial class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public partial class Text : Graphic
    {
        [SerializeField] string mText = "";

        public string text
        {
            get { return mText; }
            set { mText = value ?? ""; }
        }
    }

    public partial class Image : Graphic
    {
    }

    /// <summary>The value stays between minValue and maxValue.</summary>
    public partial class Slider : MonoBehaviour
    {
        public float minValue;
        public float maxValue = 1f;
        [SerializeField] float m_Value;

        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp(value, minValue, maxValue); }
        }
    }
}
