// The "Menu" scene: the title screen, the character panel and the panels behind it, built from the game's own
// components.
using AnimationOrTween;
using UnityEngine;

namespace Start
{
    public static partial class MenuScene
    {
        public const string Menu = Scenes.UIRoot + "/Menu";
        public const string ProfileRow = "Menu/Profile";
        public const string NewProfileRow = "Menu/NewProfile";

        /// <summary>
        /// The title (Start, About, the diamond balance, the version); behind the Start button the character
        /// panel with the create and new-world panels, the cost and diamond-shop panels; the about panel; the
        /// dialogs: confirm, message tip, broken save, notices.
        /// </summary>
        public static void Build()
        {
            // The prefabs are registered first because the character list below loads its row
            // templates by these same keys while the scene is being built.
            RegisterPrefabs();
            BuildPay();

            // The UI root carries the UICamera and MenuActions, and the message tip's OK button
            // sends CloseMsgTip to this object.
            GameObject camera = SceneKit.Path(Scenes.UIRoot);
            UICamera uiCamera = camera.AddComponent<UICamera>();
            MenuActions actions = camera.AddComponent<MenuActions>();

            // The terrain object gets the terrain tag and the single WorldManager that the id,
            // version, main-menu tween and unlock components below all point at.
            GameObject terrain = SceneKit.Path("WorldManager");
            terrain.tag = LDGameState.TAG_TERRAIN;
            WorldManager worldManager = terrain.AddComponent<WorldManager>();
            SceneKit.Add<DiamondManager>("DiamondManager");
            LDLocalUsrID localUsrID = SceneKit.Add<LDLocalUsrID>("LDLocalUsrID");
            localUsrID.worldManager = worldManager;
            InstallVersion installVersion = SceneKit.Add<InstallVersion>("InstallVersion");
            // The version is a text asset built here from a literal rather than loaded from
            // resources.
            installVersion.version = new TextAsset("version", "13.0.4");
            installVersion.worldManager = worldManager;

            GameObject logo = SceneKit.Path(Scenes.UIRoot + "/Logo");
            SceneKit.Sprite(Scenes.UIRoot + "/Logo/Image", "logo");
            logo.AddComponent<LogoShow>();

            // Each panel is created once and handed by reference to the buttons and scripts that
            // open or close it. Only the title stays active once Build ends.
            GameObject menu = SceneKit.Path(Menu);
            GameObject title = SceneKit.Path(Menu + "/Title");
            GameObject characters = SceneKit.Path(Menu + "/Characters");
            GameObject newCharacter = SceneKit.Path(Menu + "/NewCharacter");
            GameObject newWorld = SceneKit.Path(Menu + "/NewWorld");
            GameObject costPanel = SceneKit.Path(Menu + "/CostPanel");
            GameObject buyDiamond = SceneKit.Path(Menu + "/BuyDiamond");
            GameObject aboutPanel = SceneKit.Path(Menu + "/AboutPanel");

            // NGUI hands a click to the button's components in order: the signature check first, then the
            // menu change. A failed check's tip leaves nothing else on screen, so the panel it opens is out of reach.
            GameObject start = MenuButton(Menu + "/Title/Start", "Start", null, null);
            // Passing nulls to MenuButton stops it from adding a tween of its own, which would
            // land ahead of StartGameBtn. The menu tween is therefore added only after the check.
            start.AddComponent<StartGameBtn>();
            UIButtonTweenMenu toCharacters = start.AddComponent<UIButtonTweenMenu>();
            toCharacters.closeMenu = title;
            toCharacters.openMenu = characters;
            // About gets its tween inside MenuButton, so that tween comes before showGameAbout on
            // the button.
            GameObject about = MenuButton(Menu + "/Title/About", "About", title, aboutPanel);
            about.AddComponent<showGameAbout>();
            // The diamond label starts empty, and ShowCurrentDiamond is given it to write into.
            SceneKit.Add<ShowCurrentDiamond>(Menu + "/Title/Diamonds").label = SceneKit.Label(Menu + "/Title/Diamonds/Label", "");

            LDMainMenuTween tween = menu.AddComponent<LDMainMenuTween>();
            // The main-menu tween gets both title buttons, the terrain object and the version
            // text.
            tween.items = new GameObject[] { start, about };
            tween.WorldManager = terrain;
            tween.verText = SceneKit.Add<UnityEngine.UI.Text>(Menu + "/Version");

            // The character panel: the list fills itself from the data folder when the panel opens.
            UIProfileStorage storage = SceneKit.Add<UIProfileStorage>(Menu + "/Characters/List");
            // The list object also carries the grid, with rows 60 units apart, and a tween that
            // closes the character panel and opens the create panel.
            SceneKit.Path(Menu + "/Characters/List").AddComponent<UIGrid>().cellHeight = 60f;
            UIButtonTweenMenu toCreate = SceneKit.Path(Menu + "/Characters/List").AddComponent<UIButtonTweenMenu>();
            toCreate.closeMenu = characters;
            toCreate.openMenu = newCharacter;
            // Both templates come from the prefabs RegisterPrefabs set up, under the keys
            // ProfileRow and NewProfileRow.
            storage.template = Resources.Load<ProfileDisplay>(ProfileRow);
            storage.newProfileTemplate = Resources.Load<ProfileDisplay>(NewProfileRow);
            storage.menuActions = actions;
            // New worlds are made behind the Start button too, from the character panel.
            MenuButton(Menu + "/Characters/World", "New world", characters, newWorld);
            GameObject back = MenuButton(Menu + "/Characters/Back", "Back", characters, title);
            // Back's UIAutoButtonKey becomes the list's default key.
            storage.defaultKey = back.AddComponent<UIAutoButtonKey>();
            // One error label under the create panel is shared by the list, the create panel and
            // LDUnlock.
            storage.errorLabel = SceneKit.Label(Menu + "/NewCharacter/errorLabel", "");

            UICreateProfile create = newCharacter.AddComponent<UICreateProfile>();
            UIInput characterName = SceneKit.Add<UIInput>(Menu + "/NewCharacter/Name");
            characterName.label = SceneKit.Label(Menu + "/NewCharacter/Name/Label", "");
            // The name input's label, not the input itself, is what UICreateProfile, the list and
            // LDUnlock are given.
            create.newProfileNameInput = characterName.label;
            create.errorLabel = storage.errorLabel;
            create.menuActions = actions;
            storage.newProfileNameInput = characterName.label;
            storage.newProfile = newCharacter;
            // Create does not switch panels. It sends BuyCharacter to the menu object, which
            // carries LDMainMenuTween and LDUnlock.
            Button(Menu + "/NewCharacter/Create", "Create", menu, "BuyCharacter");
            MenuButton(Menu + "/NewCharacter/Back", "Back", newCharacter, characters);

            UIInput worldName = SceneKit.Add<UIInput>(Menu + "/NewWorld/Name");
            worldName.label = SceneKit.Label(Menu + "/NewWorld/Name/Label", "");
            // MenuActions gets the whole world-name input, while the character name is passed only
            // as its label.
            actions.worldName = worldName;
            // Like the character Create, this sends its message, BuyWorld, to the menu object.
            Button(Menu + "/NewWorld/Create", "Create", menu, "BuyWorld");
            MenuButton(Menu + "/NewWorld/Back", "Back", newWorld, characters);

            // Extra characters and worlds cost diamonds: the cost panel asks, the shop sells them.
            LDUnlock unlock = menu.AddComponent<LDUnlock>();
            // All four tweens sit on the menu object. ubt has no target, and ubtNewGame enables
            // the new-world panel before playing. ubtCharactor and uitween leave a disabled target
            // as it is.
            unlock.ubt = Tween(menu, null, EnableCondition.EnableThenPlay);
            unlock.ubtNewGame = Tween(menu, newWorld, EnableCondition.EnableThenPlay);
            unlock.ubtCharactor = Tween(menu, newCharacter, EnableCondition.DoNothing);
            unlock.uitween = Tween(menu, newWorld, EnableCondition.DoNothing);
            unlock.costPanel = costPanel;
            unlock.newGamePanel = newWorld;
            unlock.newCharacterPanel = newCharacter;
            unlock.worldManager = worldManager;
            unlock.menuActions = actions;
            unlock.errorLabel = storage.errorLabel;
            unlock.charNameLable = characterName.label;
            // The device-id and account-id labels start empty.
            unlock.uidLable = SceneKit.Label(Menu + "/Characters/DeviceId", "");
            unlock.AccountID = SceneKit.Label(Menu + "/Characters/AccountId", "");
            unlock.des = SceneKit.Label(Menu + "/CostPanel/Label", "");
            // Yes sends SpendDiamond to the menu object, while No only closes the cost panel,
            // since its open menu is null.
            Button(Menu + "/CostPanel/Yes", "Yes", menu, "SpendDiamond");
            MenuButton(Menu + "/CostPanel/No", "No", costPanel, null);
            unlock.buyDiamondPanel = buyDiamond;
            // inventoryScript is the DiamondManager object added near the top.
            unlock.inventoryScript = SceneKit.Path("DiamondManager");

            // The shop opens its first child.
            MenuBuyDiamond shop = buyDiamond.AddComponent<MenuBuyDiamond>();
            // Close hides this Panel child and it is switched off at the end, while the BuyDiamond
            // object itself stays active.
            GameObject shopPanel = SceneKit.Path(Menu + "/BuyDiamond/Panel");
            unlock.failurePanel = SceneKit.Path(Menu + "/BuyDiamond/Failure");
            shop.tip = SceneKit.Label(Menu + "/BuyDiamond/Panel/Tip", "");
            unlock.Des = SceneKit.Label(Menu + "/BuyDiamond/Panel/Des", "");
            unlock.FP_des = SceneKit.Label(Menu + "/BuyDiamond/Panel/FirstPurchase", "");
            // Both NetPay and Pay send netPay, and MessagePay sends messagePay, all to the shop
            // object. Pay is kept as its UIButtonMessage, the other two as GameObjects.
            shop.netPayBtn = Button(Menu + "/BuyDiamond/Panel/NetPay", "Pay online", buyDiamond, "netPay").gameObject;
            shop.messagePayBtn = Button(Menu + "/BuyDiamond/Panel/MessagePay", "Pay by text message", buyDiamond, "messagePay").gameObject;
            shop.OnePayBtn = Button(Menu + "/BuyDiamond/Panel/Pay", "Pay", buyDiamond, "netPay");
            // The label already exists here, because Button creates path/Label before it adds the
            // button.
            shop.OnePayLab = SceneKit.Path(Menu + "/BuyDiamond/Panel/Pay/Label").GetComponent<UILabel>();
            shop.YiJie2QDBtn = SceneKit.Path(Menu + "/BuyDiamond/Panel/ChannelPay");
            MenuButton(Menu + "/BuyDiamond/Panel/Close", "Close", shopPanel, null);
            shop.uicamera = uiCamera;
            // payPanel is a TweenPosition, and its GameObject is among those switched off at the
            // end.
            shop.payPanel = SceneKit.Add<TweenPosition>(Menu + "/BuyDiamond/PayPanel");

            LDegameDef gameDef = aboutPanel.AddComponent<LDegameDef>();
            gameDef.Des = SceneKit.Label(Menu + "/AboutPanel/Des", "");
            gameDef.moreGame = SceneKit.Path(Menu + "/AboutPanel/MoreGames");
            // More games gets a UIButtonMessage with no target or function set here.
            gameDef.moreGame.AddComponent<UIButtonMessage>();
            SceneKit.Label(Menu + "/AboutPanel/MoreGames/Label", "More games");
            gameDef.AccountId = SceneKit.Label(Menu + "/AboutPanel/AccountId", "");
            MenuButton(Menu + "/AboutPanel/Back", "Back", aboutPanel, title);
            BuildAccount(menu, title);
            BuildCloud();

            GameObject confirmObject = SceneKit.Path(Scenes.UIRoot + "/Confirm");
            UIConfirm confirm = confirmObject.AddComponent<UIConfirm>();
            // Fill runs before okButton is read. The OK button is then hidden so the dialog offers
            // only yes and no.
            SceneKit.Fill(confirm);
            SceneKit.Button(Scenes.UIRoot + "/Confirm/yesButton", confirmObject, "OnClickYes");
            SceneKit.Button(Scenes.UIRoot + "/Confirm/noButton", confirmObject, "OnClickNo");
            SceneKit.Label(Scenes.UIRoot + "/Confirm/yesButton/Label", "Yes");
            SceneKit.Label(Scenes.UIRoot + "/Confirm/noButton/Label", "No");
            confirm.okButton.SetActive(false);
            actions.confirm = confirm;

            GameObject msgTip = SceneKit.Path(Scenes.UIRoot + "/MsgTip");
            actions.msgTip = msgTip;
            actions.msgTipLabel = SceneKit.Label(Scenes.UIRoot + "/MsgTip/Label", "");
            // The tip's OK button sends CloseMsgTip to the UI root, where MenuActions sits.
            Button(Scenes.UIRoot + "/MsgTip/Ok", "OK", camera, "CloseMsgTip");

            // The broken-save dialog; CharPrefs and DiamondDataPrefs turn its OK button off.
            GameObject exception = SceneKit.Path(Scenes.UIRoot + "/Exception");
            actions.exeption = exception;
            actions.exeptionMessage = SceneKit.Label(Scenes.UIRoot + "/Exception/Panel/Message", "");
            // With no open menu, OK only closes the exception dialog.
            MenuButton(Scenes.UIRoot + "/Exception/Panel/Transform/ButtonOk", "OK", exception, null);

            SceneKit.Add<Notify>(Scenes.UIRoot + "/Notify").label = SceneKit.Label(Scenes.UIRoot + "/Notify/Label", "");

            // Every panel is switched off in one pass only after all its components are attached,
            // which leaves the title, logo, notify and shop root visible.
            foreach (GameObject panel in new GameObject[] { characters, newCharacter, newWorld, costPanel, shopPanel, unlock.failurePanel, shop.payPanel.gameObject, aboutPanel, confirmObject, msgTip, exception })
                panel.SetActive(false);
        }

        /// <summary>The list's rows and its trailing "new character" row, as the scene's prefabs.</summary>
        static void RegisterPrefabs()
        {
            // Each prefab is a delegate that builds its object when it is loaded. The font is an
            // empty dynamic font, and the user system is a bare AccountSystem.
            Engine.RegisterPrefab("Fonts/Cooper", delegate
            {
                GameObject go = new GameObject("Cooper");
                go.AddComponent<UIFont>().dynamicFont = new Font();
                return go;
            });
            Engine.RegisterPrefab("Prefabs/UserSystem", delegate
            {
                GameObject go = new GameObject("UserSystem");
                go.AddComponent<AccountSystem>();
                return go;
            });
            Engine.RegisterPrefab(ProfileRow, delegate
            {
                // The profile row is the shared row plus a Delete child whose message targets the
                // row itself, calling OnDeleteClick there.
                GameObject row = Row("Profile", "");
                GameObject delete = SceneKit.Child(row, "Delete");
                delete.AddComponent<UIButtonMessage>().target = row;
                delete.GetComponent<UIButtonMessage>().functionName = "OnDeleteClick";
                SceneKit.Child(delete, "Label").AddComponent<UILabel>().text = "Delete";
                return row;
            });
            // The new-profile row is the same row with fixed text and no Delete child.
            Engine.RegisterPrefab(NewProfileRow, delegate { return Row("NewProfile", "New character"); });
        }

        /// <summary>
        /// Every row carries ReferenceObject, UIAutoButtonKey and ProfileDisplay, plus a
        /// UIButtonMessage that calls OnCharacterClick on the row. Its text sits in a Label child.
        /// </summary>
        static GameObject Row(string name, string text)
        {
            GameObject row = new GameObject(name);
            row.AddComponent<ReferenceObject>();
            row.AddComponent<UIAutoButtonKey>();
            ProfileDisplay display = row.AddComponent<ProfileDisplay>();
            UIButtonMessage click = row.AddComponent<UIButtonMessage>();
            click.target = row;
            click.functionName = "OnCharacterClick";
            display.label = SceneKit.Child(row, "Label").AddComponent<UILabel>();
            display.label.text = text;
            return row;
        }

        /// <summary>A labelled button that closes one menu and opens another.</summary>
        static GameObject MenuButton(string path, string text, GameObject close, GameObject open)
        {
            GameObject go = SceneKit.Path(path);
            SceneKit.Label(path + "/Label", text);
            // A button with neither panel gets only its label, so components added after it, as on
            // Start, handle the click alone.
            if (close != null || open != null)
            {
                UIButtonTweenMenu menu = go.AddComponent<UIButtonTweenMenu>();
                menu.closeMenu = close;
                menu.openMenu = open;
            }
            return go;
        }

        static UIButtonMessage Button(string path, string text, GameObject target, string functionName)
        {
            // The label is created at path/Label first, and the method returns the UIButtonMessage
            // that SceneKit.Button makes.
            SceneKit.Label(path + "/Label", text);
            return SceneKit.Button(path, target, functionName);
        }

        /// <summary>A tween a script plays on its target; the panels have no motion of their own here.</summary>
        static UIButtonTween Tween(GameObject on, GameObject target, EnableCondition ifDisabled)
        {
            // Each call adds another UIButtonTween to the same object, which is how the menu ends
            // up holding four separate tweens.
            UIButtonTween t = on.AddComponent<UIButtonTween>();
            t.tweenTarget = target;
            t.ifDisabledOnPlay = ifDisabled;
            return t;
        }
    }
}
