// The Menu's cloud saves, on the account panel (whose LoginView sends their requests): the sync panel (SyncProfile:
// upload everything, the last upload time, download everything), the upload panel (UploadWorld: the local worlds and
// characters, each to one of five server slots, or all at once) and the download panel (DownloadWorld: the five world
// and five character slots, or everything). Their dialogs sit on the account panel's notification layer.
using UnityEngine;

namespace Start
{
    public static partial class MenuScene
    {
        /// <summary>
        /// Names of the two upload-row builders, which are registered and loaded back below.
        /// </summary>
        public const string UploadWorldRow = "Menu/UploadWorldRow";
        public const string UploadCharacterRow = "Menu/UploadCharacterRow";

        /// <summary>
        /// Builds the sync, upload and download panels with their dialogs, and wires their buttons
        /// by method name to SyncProfile, UploadWorld and DownloadWorld. It relies on BuildAccount
        /// having made the account panel, its LoginView, the cloud panel and the notification
        /// layer, and on a WorldManager object existing.
        /// </summary>
        static void BuildCloud()
        {
            string path = Menu + "/Account";
            GameObject account = SceneKit.Path(path);
            LoginView view = account.GetComponent<LoginView>();
            GameObject layer = view.notificationPanel;
            string dialogs = path + "/Notification";
            // Upload and download share the single WorldManager found at this path.
            WorldManager worldManager = SceneKit.Path("WorldManager").GetComponent<WorldManager>();

            // The sync panel: its opener checks the network and the password first.
            SyncProfile sync = view.cloudPanel.AddComponent<SyncProfile>();
            GameObject syncPanel = SceneKit.Path(dialogs + "/Sync");
            // The Cloud backup button both sends OpenSyncPanel to the cloud panel's SyncProfile
            // and opens the sync dialog through a tween menu on the same button.
            Button(path + "/Sync", "Cloud backup", view.cloudPanel, "OpenSyncPanel").gameObject.AddComponent<UIButtonTweenMenu>().openMenu = syncPanel;
            sync.notificationPanel = layer;
            sync.LastUploadTime = SceneKit.Label(dialogs + "/Sync/LastUploadTime", "");
            // The sync dialog's buttons target the cloud panel, so their methods run on
            // SyncProfile rather than on LoginView.
            Button(dialogs + "/Sync/Upload", "Upload all", view.cloudPanel, "UploadToCloud");
            // Only the download button is stored, so SyncProfile can reach it; the upload button
            // is not kept.
            sync.downloadBtn = Button(dialogs + "/Sync/Download", "Download all", view.cloudPanel, "DownloadBtnClick").gameObject;
            // Closing the sync dialog also closes the notification layer.
            Close(dialogs + "/Sync/Close", "Close", syncPanel, layer);
            sync.replaceLocalPanel = SceneKit.Path(dialogs + "/SyncReplace");
            sync.replaceLocalText = SceneKit.Label(dialogs + "/SyncReplace/Label", "Replace the saves on this device with the cloud's?");
            // Yes sends DownloadFromCloud and closes the question. No, on the next line, closes
            // only the question and leaves the layer open.
            Button(dialogs + "/SyncReplace/Yes", "Yes", view.cloudPanel, "DownloadFromCloud").gameObject.AddComponent<UIButtonTweenMenu>().closeMenu = sync.replaceLocalPanel;
            Close(dialogs + "/SyncReplace/No", "No", sync.replaceLocalPanel, null);
            sync.uploadStatusPanel = SceneKit.Path(dialogs + "/SyncUpload");
            sync.statusTitleText = SceneKit.Label(dialogs + "/SyncUpload/Title", "");
            sync.statusText = SceneKit.Label(dialogs + "/SyncUpload/Text", "");
            // Cancel on either sync status dialog sends ShutdownThread to SyncProfile.
            sync.statusCancelBtn = Button(dialogs + "/SyncUpload/Cancel", "Cancel", view.cloudPanel, "ShutdownThread").gameObject;
            // OK closes only the sync status dialog, whereas the upload and download status OK
            // buttons further down also close the layer.
            sync.statusOkBtn = Close(dialogs + "/SyncUpload/Ok", "OK", sync.uploadStatusPanel, null);
            sync.downloadStatusPanel = SceneKit.Path(dialogs + "/SyncDownload");
            sync.downloadStatusTitle = SceneKit.Label(dialogs + "/SyncDownload/Title", "");
            sync.downloadStatusText = SceneKit.Label(dialogs + "/SyncDownload/Text", "");
            sync.downloadStatusCancelBtn = Button(dialogs + "/SyncDownload/Cancel", "Cancel", view.cloudPanel, "ShutdownThread").gameObject;
            sync.downloadStatusOkBtn = Close(dialogs + "/SyncDownload/Ok", "OK", sync.downloadStatusPanel, null);

            // The upload panel: a row a local world or character opens the slots; a slot uploads to it.
            GameObject uploadPanel = SceneKit.Path(path + "/Upload");
            // The opener passes no panel to close and only the upload panel to open. Back passes
            // the upload panel to close and none to open.
            MenuButton(path + "/UploadOpen", "Upload saves", null, uploadPanel);
            MenuButton(path + "/Upload/Back", "Back", uploadPanel, null);
            UploadWorld upload = uploadPanel.AddComponent<UploadWorld>();
            upload.worldManager = worldManager;
            upload.notificationPanel = layer;
            // The row builders are registered under these names and read back through
            // Resources.Load on the next lines. A row's tap goes to the upload panel, so
            // UploadWorld receives OpenUploadWorldPanel or OpenUploadCharacterPanel.
            Engine.RegisterPrefab(UploadWorldRow, delegate { return UploadRow("World", uploadPanel, "OpenUploadWorldPanel"); });
            Engine.RegisterPrefab(UploadCharacterRow, delegate { return UploadRow("Character", uploadPanel, "OpenUploadCharacterPanel"); });
            upload.worldPrefab = Resources.Load<GameObject>(UploadWorldRow);
            upload.characterPrefab = Resources.Load<GameObject>(UploadCharacterRow);
            upload.worldListParent = SceneKit.Path(path + "/Upload/Worlds");
            upload.characterListParent = SceneKit.Path(path + "/Upload/Characters");
            // This Upload all button reaches UploadWorld, while the sync dialog's Upload all above
            // reaches SyncProfile.
            Button(path + "/Upload/All", "Upload all", uploadPanel, "UploadToCloud");
            upload.uploadWorldServerList = SceneKit.Path(dialogs + "/WorldSlots");
            // Creates five world slots whose buttons send UploadWorldTo to UploadWorld; their name
            // labels go to UploadServerList, and no button list is kept. The character slots below
            // work the same way with UploadCharacterTo.
            upload.uploadWorldServerList.AddComponent<UploadServerList>().worldsName = Slots(dialogs + "/WorldSlots", "Upload", uploadPanel, "UploadWorldTo", null);
            Close(dialogs + "/WorldSlots/Close", "Close", upload.uploadWorldServerList, layer);
            upload.uploadCharacterServerList = SceneKit.Path(dialogs + "/CharacterSlots");
            upload.uploadCharacterServerList.AddComponent<UploadCharacterServerList>().charactersName = Slots(dialogs + "/CharacterSlots", "Upload", uploadPanel, "UploadCharacterTo", null);
            Close(dialogs + "/CharacterSlots/Close", "Close", upload.uploadCharacterServerList, layer);
            // Ask returns the question panel. Yes sends UploadWorldDir to UploadWorld and closes
            // the question; No closes both the question and the layer.
            upload.replaceAskPanel = Ask(dialogs + "/ReplaceWorld", uploadPanel, "UploadWorldDir", layer);
            upload.replaceAskTip = SceneKit.Label(dialogs + "/ReplaceWorld/Label", "");
            upload.replaceCharacterAskPanel = Ask(dialogs + "/ReplaceCharacter", uploadPanel, "UploadCharacterDir", layer);
            upload.replaceCharacterAskTip = SceneKit.Label(dialogs + "/ReplaceCharacter/Label", "");
            upload.uploadStatusPanel = SceneKit.Path(dialogs + "/Upload");
            upload.statusTitleText = SceneKit.Label(dialogs + "/Upload/Title", "");
            upload.statusText = SceneKit.Label(dialogs + "/Upload/Text", "");
            upload.statusCancelBtn = Button(dialogs + "/Upload/Cancel", "Cancel", uploadPanel, "ShutdownThread").gameObject;
            upload.statusOkBtn = Close(dialogs + "/Upload/Ok", "OK", upload.uploadStatusPanel, layer);

            // The download panel: the five world and five character slots of the server.
            GameObject downloadPanel = SceneKit.Path(path + "/Download");
            MenuButton(path + "/DownloadOpen", "Download saves", null, downloadPanel);
            MenuButton(path + "/Download/Back", "Back", downloadPanel, null);
            DownloadWorld download = downloadPanel.AddComponent<DownloadWorld>();
            download.worldManager = worldManager;
            download.notificationPanel = layer;
            // The lists are created before Slots runs. Slots appends the five buttons in slot
            // order, so each list position matches the slot index, 0 to 4.
            download.downloadBtns = new System.Collections.Generic.List<GameObject>();
            // DownloadBtnClick here reaches DownloadWorld, while the sync dialog's download button
            // sends a message of the same name to SyncProfile.
            download.worldsName = Slots(path + "/Download/Worlds", "Download", downloadPanel, "DownloadBtnClick", download.downloadBtns);
            download.downloadCharacterBtns = new System.Collections.Generic.List<GameObject>();
            download.charactersName = Slots(path + "/Download/Characters", "Download", downloadPanel, "DownloadCharacterBtnClick", download.downloadCharacterBtns);
            // Download all sends DownloadFromCloudDir to DownloadWorld.
            Button(path + "/Download/All", "Download all", downloadPanel, "DownloadFromCloudDir");
            download.replaceLocalPanel = Ask(dialogs + "/ReplaceLocalWorld", downloadPanel, "DownloadMapDir", layer);
            download.replaceLocalText = SceneKit.Label(dialogs + "/ReplaceLocalWorld/Label", "");
            download.replaceLocalCharacterPanel = Ask(dialogs + "/ReplaceLocalCharacter", downloadPanel, "DownloadCharacterDir", layer);
            download.replaceLocalCharacterText = SceneKit.Label(dialogs + "/ReplaceLocalCharacter/Label", "");
            download.downloadStatusPanel = SceneKit.Path(dialogs + "/Download");
            download.downloadStatusTitle = SceneKit.Label(dialogs + "/Download/Title", "");
            download.downloadStatusText = SceneKit.Label(dialogs + "/Download/Text", "");
            download.downloadStatusCancelBtn = Button(dialogs + "/Download/Cancel", "Cancel", downloadPanel, "ShutdownThread").gameObject;
            download.downloadStatusOkBtn = Close(dialogs + "/Download/Ok", "OK", download.downloadStatusPanel, layer);

            // Every panel built here starts hidden.
            GameObject[] hidden = { syncPanel, sync.replaceLocalPanel, sync.uploadStatusPanel, sync.downloadStatusPanel, uploadPanel, upload.uploadWorldServerList, upload.uploadCharacterServerList, upload.replaceAskPanel, upload.replaceCharacterAskPanel, upload.uploadStatusPanel, downloadPanel, download.replaceLocalPanel, download.replaceLocalCharacterPanel, download.downloadStatusPanel };
            // The parent test below picks only the dialogs built directly under the notification
            // path. The upload and download panels sit under the account path, so they are hidden
            // but not listed.
            foreach (GameObject panel in hidden)
            {
                // A failed request hides the account panel's dialogs, these among them.
                if (panel.transform.parent == layer.transform) view.notifyGameobjectList.Add(panel);
                panel.SetActive(false);
            }
        }

        /// <summary>A button that closes both objects (the dialog and, if given, the notification layer).</summary>
        static GameObject Close(string path, string text, GameObject dialog, GameObject layer)
        {
            // MenuButton is given the dialog to close and nothing to open. When a layer is given,
            // a second tween menu closes it as well; a null layer leaves it open.
            GameObject go = MenuButton(path, text, dialog, null);
            if (layer != null) go.AddComponent<UIButtonTweenMenu>().closeMenu = layer;
            return go;
        }

        /// <summary>A question: Yes sends functionName to the panel, both answers close the question.</summary>
        static GameObject Ask(string path, GameObject panel, string functionName, GameObject layer)
        {
            // The question is returned so the caller can store it as the panel to show. Yes also
            // closes it through its own tween menu.
            GameObject ask = SceneKit.Path(path);
            Button(path + "/Yes", "Yes", panel, functionName).gameObject.AddComponent<UIButtonTweenMenu>().closeMenu = ask;
            Close(path + "/No", "No", ask, layer);
            return ask;
        }

        /// <summary>Five slots named by their index (the game reads a slot's index from its button's parent), each a name and a button.</summary>
        static System.Collections.Generic.List<UILabel> Slots(string path, string text, GameObject target, string functionName, System.Collections.Generic.List<GameObject> buttons)
        {
            System.Collections.Generic.List<UILabel> names = new System.Collections.Generic.List<UILabel>();
            for (int i = 0; i < 5; i++)
            {
                // Slot i sits at path/i with a Name label and a button named after text. For
                // example, the Upload button of slot 3 is at path/3/Upload, and its parent is
                // named 3.
                string slot = path + "/" + i;
                names.Add(SceneKit.Label(slot + "/Name", ""));
                GameObject button = Button(slot + "/" + text, text, target, functionName).gameObject;
                // Buttons are collected only when a list is given, as happens for the download
                // slots.
                if (buttons != null) buttons.Add(button);
            }
            return names;
        }

        /// <summary>A local world's or character's row of the upload panel: its name, size and time; a tap opens the slots.</summary>
        static GameObject UploadRow(string kind, GameObject panel, string functionName)
        {
            // The row gets three empty label children named from kind, such as WorldName,
            // WorldSize and WorldTime. Its tap goes to the panel rather than to the row itself.
            GameObject row = new GameObject(kind);
            SceneKit.Child(row, kind + "Name").AddComponent<UILabel>();
            SceneKit.Child(row, kind + "Size").AddComponent<UILabel>();
            SceneKit.Child(row, kind + "Time").AddComponent<UILabel>();
            UIButtonMessage click = row.AddComponent<UIButtonMessage>();
            click.target = panel;
            click.functionName = functionName;
            return row;
        }
    }
}
