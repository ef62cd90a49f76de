// The "Menu" scene: the title screen, built from the game's own components.
using UnityEngine;

namespace Start
{
    public static class MenuScene
    {
        /// <summary>The title screen: the logo, the about button and the confirm dialog.</summary>
        public static void Build()
        {
            GameObject logo = SceneKit.Path(Scenes.UIRoot + "/Logo");
            SceneKit.Sprite(Scenes.UIRoot + "/Logo/Image", "logo");
            logo.AddComponent<LogoShow>();

            SceneKit.Add<showGameAbout>(Scenes.UIRoot + "/About");
            SceneKit.Label(Scenes.UIRoot + "/About/Label", "About");

            GameObject confirmObject = SceneKit.Path(Scenes.UIRoot + "/Confirm");
            UIConfirm confirm = confirmObject.AddComponent<UIConfirm>();
            SceneKit.Fill(confirm);
            SceneKit.Button(Scenes.UIRoot + "/Confirm/yesButton", confirmObject, "OnClickYes");
            SceneKit.Button(Scenes.UIRoot + "/Confirm/noButton", confirmObject, "OnClickNo");
            SceneKit.Label(Scenes.UIRoot + "/Confirm/yesButton/Label", "Yes");
            SceneKit.Label(Scenes.UIRoot + "/Confirm/noButton/Label", "No");
            confirm.okButton.SetActive(false);
            confirmObject.SetActive(false);
        }
    }
}
