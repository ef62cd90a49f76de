// Stand-in for the Unity members the menu's classes use: a dynamic font's glyph requests.
namespace UnityEngine
{
    public partial class Font : Object
    {
        /// <summary>Nothing is drawn here, so there is no glyph texture to fill.</summary>
        public void RequestCharactersInTexture(string characters)
        {
        }
    }
}
