// Stand-in for the engine, as the rating button uses it: the addresses Application.OpenURL was asked to open.
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Application
    {
        /// <summary>Every address opened, in order; nothing is opened on this machine.</summary>
        public static readonly List<string> openedURLs = new List<string>();
    }
}
