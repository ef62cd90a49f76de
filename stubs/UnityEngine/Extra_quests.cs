// Stand-in for engine members the quests area needs: the texture offset a scrolling material keeps (TextureScroll).
namespace UnityEngine
{
    public partial class Material
    {
        public Vector2 mainTextureOffset;
    }
}
