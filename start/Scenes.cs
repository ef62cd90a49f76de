// The scene registry: each scene the game loads by name, built in code from the game's own components.
using UnityEngine;

namespace Start
{
    public static class Scenes
    {
        public const string UIRoot = "UI Root/Camera";

        public static void RegisterAll()
        {
            Engine.RegisterScene("Menu", MenuScene.Build);
            Engine.RegisterScene("PlayingMobile", PlayScene.Build);
            Engine.RegisterScene("PlayingMobileMines", PlayScene.Build);
            Engine.RegisterScene("Mineral", PlayScene.BuildMineral);
            Engine.RegisterScene("Farm", PlayScene.BuildFarm);
            PlayScene.RegisterWorldPrefabs();
            PlayScene.HeldItems();
        }
    }
}
