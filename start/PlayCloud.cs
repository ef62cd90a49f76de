// The play scene's cloud upload: on the settings page, "Upload saves" has the player save and then sends every world
// and character to the game server (UploadProfileInGame through AccountSystem), with its progress in a notice.
using UnityEngine;

namespace Start
{
    public static partial class PlayScene
    {
        static void BuildCloud()
        {
            string path = Page + "/Cloud";
            GameObject cloud = SceneKit.Path(path);
            UploadProfileInGame upload = cloud.AddComponent<UploadProfileInGame>();
            SceneKit.Button(path + "/Upload", cloud, "Upload");
            SceneKit.Label(path + "/Upload/Label", "Upload saves");
            upload.notifacationLable = SceneKit.Path(path + "/Notice");
            upload.notiTitle = SceneKit.Label(path + "/Notice/Title", "Upload");
            upload.notiText = SceneKit.Label(path + "/Notice/Text", "");
            upload.okButton = SceneKit.Button(path + "/Notice/Ok", cloud, "uploadSuccess").gameObject;
            SceneKit.Label(path + "/Notice/Ok/Label", "OK");
            upload.cancelButton = SceneKit.Button(path + "/Notice/Cancel", cloud, "cancelUpload").gameObject;
            SceneKit.Label(path + "/Notice/Cancel/Label", "Cancel");
            upload.exitPanel = SceneKit.Path(Page + "/SaveExit");
            upload.closeButton = SceneKit.Path(Page + "/Back");
            upload.okButton.SetActive(false);
            upload.cancelButton.SetActive(false);
        }
    }
}
