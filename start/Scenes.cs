// The scene registry: each scene the game loads by name, built in code from the game's own components.
using UnityEngine;

namespace Start
{
    public static class Scenes
    {
        public const string UIRoot = "UI Root/Camera";

        public static void RegisterAll()
        {
            Engine.RegisterScene("Menu", BuildMenu);
        }

        /// <summary>The title screen: the logo, the about button and the confirm dialog.</summary>
        static void BuildMenu()
        {
            GameObject logo = SceneKit.Path(UIRoot + "/Logo");
            SceneKit.Sprite(UIRoot + "/Logo/Image", "logo");
            logo.AddComponent<LogoShow>();

            SceneKit.Add<showGameAbout>(UIRoot + "/About");
            SceneKit.Label(UIRoot + "/About/Label", "About");

            GameObject confirmObject = SceneKit.Path(UIRoot + "/Confirm");
            UIConfirm confirm = confirmObject.AddComponent<UIConfirm>();
            SceneKit.Fill(confirm);
            SceneKit.Button(UIRoot + "/Confirm/yesButton", confirmObject, "OnClickYes");
            SceneKit.Button(UIRoot + "/Confirm/noButton", confirmObject, "OnClickNo");
            SceneKit.Label(UIRoot + "/Confirm/yesButton/Label", "Yes");
            SceneKit.Label(UIRoot + "/Confirm/noButton/Label", "No");
            confirm.okButton.SetActive(false);
            confirmObject.SetActive(false);
        }
    }
}
