// The Menu's account part: the account system that signs the device in when the Menu starts, the account panel
// (LoginView: the id, set and change password, switch account, the device's accounts) behind the title's Account
// button, the account picker that ShowManager shows at the Menu's start when the device has accounts, and the
// retention tracker.
using UnityEngine;

namespace Start
{
    public static partial class MenuScene
    {
        /// <summary>
        /// These are the names under which the account row builders are registered, and from which
        /// Resources.Load later fetches them as row templates.
        /// </summary>
        public const string AccountRow = "Menu/Account";
        public const string NewAccountRow = "Menu/NewAccount";

        /// <summary>
        /// Builds the account panel, its dialogs and the account picker under Menu, wires each
        /// button by name to a method on LoginView or UIAccountStorage, and leaves every built
        /// panel hidden. BuildCloud reads the LoginView and panels made here, so this must run
        /// first.
        /// </summary>
        static void BuildAccount(GameObject menu, GameObject title)
        {
            // Account rows start with an empty label, while the new-account row carries its
            // caption.
            Engine.RegisterPrefab(AccountRow, delegate { return AccountDisplayRow("Account", ""); });
            Engine.RegisterPrefab(NewAccountRow, delegate { return AccountDisplayRow("NewAccount", "New account"); });
            SceneKit.Add<AccountSystem>("UserSystem");
            // Retention is measured from the first start of the game, once the A/B service is up; it starts with the game.
            SceneKit.Add<ABTestingService>("ABTesting");
            // The variant and the tracker share the "Retention" object. The tracker is given its
            // variant directly, together with the experiment name.
            SplitforceVariant variant = SceneKit.Add<SplitforceVariant>("Retention");
            variant.variantName = "Retention";
            TrackRetention retention = SceneKit.Add<TrackRetention>("Retention");
            retention.variant = variant;
            retention.experiment = "Retention";

            string path = Menu + "/Account";
            GameObject account = SceneKit.Path(path);
            // The title's Account button closes the title and opens the account panel; the Back
            // button below does the reverse.
            MenuButton(Menu + "/Title/Account", "Account", title, account);
            LoginView view = account.AddComponent<LoginView>();
            view.currentAccountID = SceneKit.Label(path + "/AccountId", "");
            // Each button's last argument names the LoginView method it calls on the account
            // object, since LoginView is the component placed there.
            view.setSecretBtn = Button(path + "/SetSecret", "Set password", account, "OpenSetSecretPanel").gameObject;
            view.changeSecretBtn = Button(path + "/ChangeSecret", "Change password", account, "OpenChangeSecretPanel").gameObject;
            view.changeAccountBtn = Button(path + "/ChangeAccount", "Switch account", account, "OpenChangeAccountPanel").gameObject;
            // Change password starts hidden, so Set password is what shows at first.
            view.changeSecretBtn.SetActive(false);
            MenuButton(path + "/Back", "Back", account, title);
            // The cloud panel is only created here; BuildCloud puts SyncProfile and the sync
            // controls on it.
            view.cloudPanel = SceneKit.Path(path + "/Cloud");

            // The device's accounts: a row opens the switch panel with its id.
            UIAccountsStorage accounts = SceneKit.Add<UIAccountsStorage>(path + "/Accounts");
            // The grid lays the account rows out in cells 60 high.
            SceneKit.Path(path + "/Accounts").AddComponent<UIGrid>().cellHeight = 60f;
            accounts.template = Resources.Load<AccountDisplay>(AccountRow);
            // loginView is the account object itself, which holds the LoginView.
            accounts.loginView = account;

            // The dialogs sit on the notification layer, which hides them all at once.
            string dialogs = path + "/Notification";
            view.notificationPanel = SceneKit.Path(dialogs);
            view.loginingPanel = SceneKit.Path(dialogs + "/Logining");
            view.loginUilabel = SceneKit.Label(dialogs + "/Logining/Label", "");
            Button(dialogs + "/Logining/Cancel", "Cancel", account, "CancelLogin");
            // Only the layer and the logining dialog are listed here. BuildCloud adds those of its
            // own dialogs that are direct children of the layer.
            view.notifyGameobjectList.Add(view.notificationPanel);
            view.notifyGameobjectList.Add(view.loginingPanel);

            view.setSecretPanel = SceneKit.Path(dialogs + "/SetSecret");
            view.setSecretPanelAccountID = SceneKit.Label(dialogs + "/SetSecret/AccountId", "");
            view.secretInput = Input(dialogs + "/SetSecret/Secret");
            view.secretVerifyInput = Input(dialogs + "/SetSecret/Verify");
            Button(dialogs + "/SetSecret/Ok", "OK", account, "SetSecretFunc");
            // Cancel on every dialog here, and OK on the success and fail dialogs, all call
            // CancelLogin.
            Button(dialogs + "/SetSecret/Cancel", "Cancel", account, "CancelLogin");

            view.changeSecretPanel = SceneKit.Path(dialogs + "/ChangeSecret");
            view.changeSecretOldInput = Input(dialogs + "/ChangeSecret/Old");
            view.changeSecretNewInput = Input(dialogs + "/ChangeSecret/New");
            view.changeSecretVerifyInput = Input(dialogs + "/ChangeSecret/Verify");
            Button(dialogs + "/ChangeSecret/Ok", "OK", account, "ChangeSecretFunc");
            Button(dialogs + "/ChangeSecret/Cancel", "Cancel", account, "CancelLogin");

            view.changeAccountIDPanel = SceneKit.Path(dialogs + "/ChangeAccount");
            view.changeAccountId = Input(dialogs + "/ChangeAccount/Id");
            view.changeAccountScret = Input(dialogs + "/ChangeAccount/Secret");
            Button(dialogs + "/ChangeAccount/Ok", "OK", account, "ChangeAccountID");
            Button(dialogs + "/ChangeAccount/Cancel", "Cancel", account, "CancelLogin");

            view.setSecretSuccessPanel = SceneKit.Path(dialogs + "/Success");
            view.setSecretSuccessUilabel = SceneKit.Label(dialogs + "/Success/Label", "");
            Button(dialogs + "/Success/Ok", "OK", account, "CancelLogin");
            view.getWorldListFailPanel = SceneKit.Path(dialogs + "/Fail");
            view.getWorldListFailTitle = SceneKit.Label(dialogs + "/Fail/Title", "");
            view.getWorldListFailUilabel = SceneKit.Label(dialogs + "/Fail/Label", "");
            Button(dialogs + "/Fail/Ok", "OK", account, "CancelLogin");

            // The picker: choosing an account (or a new one) goes on to the title.
            string pickerPath = Menu + "/Accounts";
            GameObject picker = SceneKit.Path(pickerPath);
            // The picker's UIAccountStorage is a different component from the UIAccountsStorage
            // list on the account panel, though both use the same row template.
            UIAccountStorage storage = picker.AddComponent<UIAccountStorage>();
            picker.AddComponent<UIGrid>().cellHeight = 60f;
            // The picker carries two tween menus: this one moves from the picker to the title, and
            // the second one closes the logining panel.
            UIButtonTweenMenu toTitle = picker.AddComponent<UIButtonTweenMenu>();
            toTitle.closeMenu = picker;
            toTitle.openMenu = title;
            storage.template = Resources.Load<AccountDisplay>(AccountRow);
            storage.newAccountTemplate = Resources.Load<AccountDisplay>(NewAccountRow);
            storage.defaultKey = SceneKit.Add<UIAutoButtonKey>(Menu + "/AccountsBack");
            storage.LoginAccountPanel = SceneKit.Path(Menu + "/AccountsLogin");
            storage.AccountID = Input(Menu + "/AccountsLogin/Id");
            storage.AccountPwd = Input(Menu + "/AccountsLogin/Secret");
            // OK on the login dialog sends OnLoginAccount to the picker's UIAccountStorage.
            Button(Menu + "/AccountsLogin/Ok", "OK", picker, "OnLoginAccount");
            storage.LoginingPanel = SceneKit.Path(Menu + "/AccountsLogining");
            storage.loginUilabel = SceneKit.Label(Menu + "/AccountsLogining/Label", "");
            picker.AddComponent<UIButtonTweenMenu>().closeMenu = storage.LoginingPanel;
            // ShowManager sits on the Menu root and is given both the title and the picker.
            ShowManager show = menu.AddComponent<ShowManager>();
            show.mainMenu = title;
            show.panel_AccountSystem = picker;

            // Every panel built here starts hidden, so the Menu opens on whatever ShowManager and
            // the title show. A new panel left off this list would be visible at start.
            foreach (GameObject panel in new GameObject[] { account, view.notificationPanel, view.loginingPanel, view.setSecretPanel, view.changeSecretPanel, view.changeAccountIDPanel, view.setSecretSuccessPanel, view.getWorldListFailPanel, picker, storage.LoginAccountPanel, storage.LoginingPanel })
                panel.SetActive(false);
        }

        /// <summary>
        /// Creates a UIInput with its text label as a child named Label, the shape every field here
        /// uses.
        /// </summary>
        static UIInput Input(string path)
        {
            UIInput input = SceneKit.Add<UIInput>(path);
            input.label = SceneKit.Label(path + "/Label", "");
            return input;
        }

        /// <summary>
        /// Builds a row for the account lists in code. A tap sends OnAccountClick to the row
        /// itself, so the row's own components handle it, and the label is a child named Label.
        /// </summary>
        static GameObject AccountDisplayRow(string name, string text)
        {
            GameObject row = new GameObject(name);
            row.AddComponent<ReferenceObject>();
            row.AddComponent<UIAutoButtonKey>();
            AccountDisplay display = row.AddComponent<AccountDisplay>();
            UIButtonMessage click = row.AddComponent<UIButtonMessage>();
            click.target = row;
            click.functionName = "OnAccountClick";
            display.label = SceneKit.Child(row, "Label").AddComponent<UILabel>();
            display.label.text = text;
            return row;
        }
    }
}
