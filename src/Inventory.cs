/*
 * Inventory acts as the switchboard for the game's on-screen panels. It decides which window is
 * open, reads keyboard, XboxController and moga input every frame, and returns the player to play.
 * The Show methods first call KillGUI, which hides every panel, the HUD and the GUI camera, and
 * then switch on their own panel; GameMode hides everything again and brings back the HUD, the
 * quick slots, the locked cursor and the player motor. Update asks isWindowOpen each frame to
 * broadcast Pause, handles the close, settings and panel hotkeys, and handles gameplay keys only
 * while no window is open. The fields didClose and storeOpened carry state between these calls,
 * and a startup coroutine trims the quick slots to the number that fit the bar.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;

using BlockStory;
using BlockStory.MiniJSON;
using Syravia.MathLib;
using Syravia.Terrain;
using Syravia.Terrain.block;
using Syravia.Terrain.chunk;

using UnityEngine;

/// <summary>
/// Almost every GameObject and component field is expected to be assigned in the scene, because the
/// methods use them without null checks. Only recipeBookIcon, creativeBookIcon, controlPage,
/// leftJoystick (in KillGUI) and Hand_QuickSlots (in GameMode) are tested before use.
/// </summary>
public class Inventory : MonoBehaviour
{
    /// <summary>
    /// Set in Start and read by ShowMoreDiamond, so anything that goes through Instance must run
    /// after this component's Start has begun.
    /// </summary>
    public static Inventory Instance;
    public GameObject[] functionButtons = new GameObject[0];
    public GameObject  playerInvStorage;
    public GameObject throwApple;
    public Transform CraftTable;
    public Transform Hecheng;
    public GameObject Hand_QuickSlots;
    public GameObject Hand_QuickSlots2;
    public GameObject Hand_QuickSlots3;
    public GameObject Hand_InvSlots;
    
    /// <summary>
    /// Set to true only by ShowInventory when it opens the player inventory, and back to false by
    /// GameMode.
    /// </summary>
    public bool IsOpenInv = false;
    public GameObject _4399Dialog;
    public LDThirdTime ThirdTime;
	public LDChangeBuyGift ChangeBuyGift;
	public LDChangeBuyGift YiJie2QDChangeBuyGift;
    public UILabel DESLabel;
    public GameObject giftBag;
    public GameObject invPlayerTabs;
    public GameObject invCraftTable;
    public GameObject craftCheck;
    public GameObject playerSlotsCheck;
    public GameObject Crafting;
	public PurchaseVipWindow purchaseVipWindow;
    public GameObject ChargeOptionWindow;
    public GameObject YiJie2QDChargeWindow;
	public GameObject purchaseVipDebeatedWindow;
    public GameObject NotRePurchaseVipWindow;
    public GameObject progressBar;
    public TouchControl control;
    public CharacterMotor motor;
    public GameObject rightJoystick;
    public GameObject leftJoystick;

    public GameObject mainSettingsButton;
    public GameObject controlPage;
    public GameObject invChest;
    public GameObject invFurnace;
    public GameObject invCauldron;
    public GameObject invAnvil;
    public GameObject invColoringBlock;
    public GameObject invPlayerTool;
    public GameObject InfoSlot;
    public GameObject invPlayerSlots;
    public GameObject invCrafting;
    public GameObject invCraftPlayer;
    public GameObject invPetInventory;
    public GameObject invPetStorage;
    public GameObject invInventory;
    public GameObject invItemStore;
	public GameObject radar;
    public GameObject teleportList;
    public GameObject worldList;
    public GameObject bedList;
    public GameObject mogaWindow;
    public GameObject pictureWindow;
	public GameObject purchaseDiamondWindow;
	public GameObject moreDiamondWindow;
	public GameObject purchaseRecipeItemWindow;
	public GameObject purchaseItemWindow;
	public VerifyPurchase verifyPurchaseWindow;
    public GameObject hud;
    public GameObject hud2;
    public GameObject quickSlotBar;
    public GameObject craftTableStorage;
    public GameObject coloringStorage;
    public GameObject tools;
    public GameObject ExchangeItemWindow;
    public Camera guiCamera;
    public UICamera guiCameraScript;
    public UIPanel guiCameraPanel;
	public GameObject IOSCommentWindow;
	public GameObject AskADPanelWindow;
	public GameObject mapPanel;
    /// <summary>
    /// Latched on the first frame PlayerHealth reports death, and Update returns early on that
    /// frame; nothing in this class sets it back to false.
    /// </summary>
    public bool die = false;
	public GameObject fubenGameobject;
	public GameObject chatNick;
	public GameObject netProgressPanel;
	public GameObject noBuyPanel;
	public GameObject PurchaseBuybutton;
    public GameObject creativeNotifyPanel;
    public GameObject creativeNotifyReference;
    public GameObject chargeFailedWindow;
    public GameObject SpecialGiftDialog;
    public BlurEffect openWindowBlur;

    /// <summary>
    /// True until the shop is first opened. That first opening skips the simulated clicks on the
    /// control settings button, and every later opening performs them.
    /// </summary>
    private bool fistShowView = true;

    public GameObject inventorySlotOpen;
    public GameObject inventorySlotClosed;
    public GameObject inventoryGameObject;
    public GameObject statsGameObject;
    public GameObject playerStatisticGameObject;
    public GameObject fortunaWheelPanel;
    public GameObject fortunaWheelObject;
    public GameObject giftButton;
    public GameObject dailyDiamondsWindow;
    public GameObject questGameObject;
    public GameObject questNPCGameObject;
    public GameObject achieveGameObject;
    /// <summary>
    /// Static switch checked by Update after the Pause broadcast. While it is false, no key or
    /// button is handled at all.
    /// </summary>
    public static bool allowInput = true;
    public Camera settingsCamera;
    public UICamera settingsCameraScript;
    public GameObject petNameWindow;
    public GameObject petNameWindow2;
    public UILabel petNameTitle;
    public UILabel petNameTitle2;
    public UILabel petNameWindowLabel;
    public UILabel petNameWindowLabel2;
    public UILabel petNameInvLabel;
    public UIButtonMessage petNameMessage;
    public UIButtonMessage bedNameMessage;
    public UIButtonMessage couponMessage;
    public MogaManager moga;


    /// <summary>
    /// Taken from SDKService.Instance in Awake and used only by ExitToDesctop.
    /// </summary>
    private SDKService APaymentHelperDemo;

    /// <summary>
    /// AdjustQuickSlotCount trims this list at startup to the number of unlocked slots. Every index
    /// used afterwards (currentQuickSlot, clickSlot) is checked against the trimmed Count.
    /// </summary>
    public List<GameObject> quickSlots;
    public GameObject quickSlotModifier;
    public QuickSlotStorage quickSlotStorage;
    /// <summary>
    /// Index of the highlighted quick slot. SetQuickSlot wraps it into range one step at a time.
    /// </summary>
    private int currentQuickSlot = 0;
    /// <summary>
    /// Tells SetQuickSlot that a slot is currently highlighted, so that highlight is removed before
    /// another slot is highlighted.
    /// </summary>
    private bool currentQuickSlotActive = false;
    /// <summary>
    /// Cached state for ToggleQuickslot so repeated calls with the same value do nothing. It starts
    /// true, so the first ToggleQuickslot(true) changes nothing on the slots.
    /// </summary>
    private bool quickSlotsEnabled = true;
    public UITable quickslotTable;

    public GameObject UseButton;
    public GameObject SummonButton;
    public GameObject PetRevivalButton;
    public GameObject BowButton;
    public GameObject GunButton;
    public SandClock ClockButton;
    public GameObject UnmountButton;
    public GameObject FlyButton;
    public FlyController flight;
    public GameObject JumpButton;
    public ElevatorActions ElevatorButtons;

    /// <summary>
    /// Chest opened through ShowChest. GameMode sends it CloseChest and clears the reference, so
    /// each chest is told to close exactly once.
    /// </summary>
    private GameObject currentChest;
    /// <summary>
    /// Set by GameMode and KillGUI. The next Update clears it and returns at once, so the button
    /// press that closed or opened a window is not handled a second time in that frame.
    /// </summary>
    private bool didClose = false;
    /// <summary>
    /// Static copy of isWindowOpen, refreshed every Update.
    /// </summary>
    public static bool isPaused = false;

    /// <summary>
    /// Toggled by HideTables. It starts false, so the first call shows the HUD tables.
    /// </summary>
    private bool hide = false;
    public UISlicedSprite sprite;
    public GameObject[] playerHudTables;
    public GameObject task;
    public UILabel TaskLabel;
    private bool taskHide = false;
    private bool showCraft = false;
    public GameObject ItemsStore;
    public GameObject ShopToolsTables;
    public GameObject ShopTools;
    public GameObject invStorage;
    
    
    /// <summary>
    /// Time of the last AddAction report. Zero means nothing has been reported yet, which lets the
    /// first call through the one-second throttle.
    /// </summary>
    float lastReportTime = 0f;
	
    /// <summary>
    /// Optional callback that HideTables invokes after it shows or hides the HUD tables.
    /// </summary>
    public Action cacalculatePos = null;

    public GameObject[] invTabs;
    /// <summary>
    /// Position in invTabs for the controller and keyboard tab cycling in Update. It wraps at both
    /// ends.
    /// </summary>
    private int invTabIndex;
    /// <summary>
    /// Remembered visibility of invItemStore. GameMode and KillGUI use it to bring the store back
    /// after a furnace or cauldron panel has hidden it.
    /// </summary>
    private bool storeOpened;
    /// <summary>
    /// When false, ToggleWindowBlur always turns the blur off, whatever it is asked for.
    /// </summary>
    public bool allowWindowBlur;
    public GameObject recipeBookGo;
    public GameObject creativeBookGo;
    public GameObject storeItemsGo;
    public GameObject storeNPC;
    public GameObject recipeBookIcon;
    public GameObject coloringIndexIcon;
    public GameObject creativeBookIcon;
    public RecipeBookManager recipeBookManager;
    public UICheckbox recipeBookStandard;
    public UICheckbox recipeBookFurnace;
    public UICheckbox recipeBookCauldron;
    public UICheckbox recipeBookAnvil;
    public UICheckbox recipeBookColoring;
    public GameObject dieGameObject;
    public GameObject rewardedDiePanel;
    public UILabel nonRewardedDieLabel;
    public GameObject nonRewardedDiePanel;
    public GameObject notContainsAdBtnPanel;
    public GameObject containsAdBtnPanel;
    public HiResScreenShots screenShot;
    public StorageLockedRows playerLockedRows;
    public StorageLockedRows petLockedRows;
    public UILabel couponCode;
    /// <summary>
    /// Digits from the coupon label, grouped by RedeemCoupon and used by ValidateCoupon to build
    /// the request address.
    /// </summary>
    private string couponCodeText;
    public MessageWindowModifier messageWindow;
    public TouchLook[] touchLook;


    /// <summary>
    /// Runs before Start. It shows the fly and jump buttons and the left joystick, hides and locks
    /// the cursor only if no panel is already active, and starts the quick slot trimming coroutine.
    /// </summary>
    void Awake()
    {
        APaymentHelperDemo = SDKService.Instance;
        FlyButton.SetActive(true);
        JumpButton.SetActive(true);
        leftJoystick.SetActive(true);
        if (!isWindowOpen())
        {
            UICustomCursor.current.Visible = false;
            UICustomCursor.current.Locked = true;
        }

        StartCoroutine(AdjustQuickSlotCount());
    }

    /// <summary>
    /// Works out at startup how many quick slots fit inside the quickSlotModifier's bounds, keeps
    /// between four and ten of them, and destroys the rest together with the layout helpers.
    /// </summary>
    IEnumerator AdjustQuickSlotCount()
    {
        // All slots are switched off and, after the end of the frame, back on before any bounds
        // are read.
        foreach (GameObject slot in quickSlots)
        {
            slot.SetActive(false);
        }
        yield return new WaitForEndOfFrame();
        foreach (GameObject slot in quickSlots)
        {
            slot.SetActive(true);
        }

        Vector3 pos = quickSlotModifier.transform.localPosition;
        // Places the modifier at a fixed x offset of -37.5 scaled by UITransform.Ratio, keeping
        // its y and z, so its bounds are measured at that position.
        quickSlotModifier.transform.localPosition = new Vector3(-37.5f*UITransform.Ratio, pos.y, pos.z);

        Bounds modifierBounds = quickSlotModifier.collider.bounds;
        float unlockX = 0;
        // Only the first five slots are measured, so the list must hold at least five entries.
        // unlockX counts slot half-widths that fall inside the modifier.
        for (int x = 0; x < 5; x++)
        {
            GameObject slot = quickSlots[x];
            Bounds slotBounds = slot.collider.bounds;
            // Tolerance of 95% of a full slot width. A slot whose left edge is at least this far
            // left of the modifier's left edge, or whose right edge is at least this far right of
            // its right edge, adds nothing.
            float extent = slotBounds.extents.x*2;
            extent *= 0.95f;

            if (slotBounds.min.x <= (modifierBounds.min.x-extent) || slotBounds.max.x >= (modifierBounds.max.x+extent)) continue;

            if (slotBounds.min.x < modifierBounds.min.x)
            {
                // The slot sticks out past the modifier's left edge. Its overlap is added in
                // half-widths, clamped to 0..2; an overlap of one half-width adds 1.
                unlockX += Mathf.Clamp((slotBounds.max.x - modifierBounds.min.x) / slotBounds.extents.x, 0, 2);
            }
            else if (slotBounds.max.x > modifierBounds.max.x)
            {
                // Same as above for a slot that sticks out past the modifier's right edge.
                unlockX += Mathf.Clamp((modifierBounds.max.x - slotBounds.min.x) / slotBounds.extents.x, 0, 2);
            }
            else
            {
                if (slot == quickSlots[0])
                {
                    // The first slot also adds the gap between its left edge and the modifier's
                    // left edge, measured in half-widths.
                    unlockX += (slotBounds.min.x - modifierBounds.min.x) / slotBounds.extents.x;
                }

                // A slot fully inside the modifier adds a whole slot, which is two half-widths.
                unlockX += 2;
            }
        }

        // Converts half-widths to a slot count. Example: five slots fully inside, with slot 0
        // starting half a half-width right of the modifier, give unlockX = 0.5 + 10 = 10.5; 10.5 -
        // 1.4 = 9.1, which floors to 9, inside the 4..10 clamp.
        int unlocked = Mathf.Clamp(Mathf.FloorToInt(unlockX - 1.4f), 4, 10);

        int count = quickSlots.Count - 1;
        // Surplus slots are only hidden here. They are destroyed a frame later, after the table
        // has repositioned the visible ones.
        for(int x = count; x >= unlocked; x--)
        {
            GameObject slot = quickSlots[x];
            slot.SetActive(false);
        }

        // Starts with no slot highlighted and the slot keys disabled, and tells the storage how
        // many slots are usable.
        currentQuickSlot = 0;
        currentQuickSlotActive = false;
        ToggleQuickslot(false);
        quickSlotStorage.unlocked = unlocked;
        quickslotTable.Reposition();

        // The table component and the modifier object are removed right after the final
        // Reposition, so the slot layout stays fixed from now on.
        DestroyImmediate(quickslotTable);
        DestroyImmediate(quickSlotModifier);

        yield return new WaitForEndOfFrame();

        for (int x = count; x >= unlocked; x--)
        {
            GameObject slot = quickSlots[x];
            DestroyImmediate(slot);
        }

        // RemoveRange drops the surplus entries so the list matches the remaining slots. The count
        // 10 - unlocked assumes the list holds ten slots; with fewer, RemoveRange throws.
        if (unlocked < 10)
        {
            quickSlots.RemoveRange(unlocked, 10 - unlocked);
        }

        // The slot icons are switched on only after trimming, and only for the slots that remain.
        foreach (GameObject slot in quickSlots)
        {
            slot.GetComponent<UIQuickStorageSlot>().icon.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Simulates a left click on a quick slot. Out-of-range indexes do nothing, and nothing happens
    /// while either name entry window is showing. Slots without an OnLeftClick receiver are ignored
    /// without error.
    /// </summary>
    private void clickSlot(int index)
    {
        if (index >= quickSlots.Count) return;
        if (petNameWindow.activeInHierarchy
           ||petNameWindow2.activeInHierarchy)
            return;

        quickSlots[index].SendMessage("OnLeftClick", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// True while any modal panel, the pause from WindowManager or the waiting window is showing.
    /// Update uses it to broadcast Pause and to block gameplay input; Awake, OnApplicationFocus and
    /// ShowPurchaseDiamond use it to decide the cursor lock and whether to return to play. A new
    /// panel that should pause play has to be added here.
    /// </summary>
    public bool isWindowOpen()
    {
        return inventoryGameObject.activeInHierarchy
				|| statsGameObject.activeInHierarchy
                || questNPCGameObject.activeInHierarchy
                || questGameObject.activeInHierarchy
                || achieveGameObject.activeInHierarchy
                || dieGameObject.activeInHierarchy
                || settingsCamera.gameObject.activeInHierarchy
                || petNameWindow.activeInHierarchy
                || petNameWindow2.activeInHierarchy
                || bedList.activeInHierarchy
                || teleportList.activeInHierarchy
                || creativeBookGo.activeInHierarchy
                || recipeBookGo.activeInHierarchy
                || mogaWindow.activeInHierarchy
                || pictureWindow.activeInHierarchy
				|| purchaseDiamondWindow.activeInHierarchy
				|| moreDiamondWindow.activeInHierarchy
				|| purchaseItemWindow.activeInHierarchy
                || playerStatisticGameObject.activeInHierarchy
                || fortunaWheelPanel.activeInHierarchy
                || WindowManager.IsPause
				|| purchaseVipWindow.isActiveAndEnabled 
                || ChargeOptionWindow.activeInHierarchy
                || YiJie2QDChargeWindow.activeInHierarchy
				|| ExchangeItemWindow.activeInHierarchy
				|| purchaseVipDebeatedWindow.activeInHierarchy
                || NotRePurchaseVipWindow.activeInHierarchy
                || dailyDiamondsWindow.activeInHierarchy
				|| messageWindow.gameObject.activeInHierarchy
				|| chatNick.activeInHierarchy
				|| fubenGameobject.activeInHierarchy
				|| netProgressPanel.activeInHierarchy
				|| _4399Dialog.activeInHierarchy
				|| giftBag.activeInHierarchy
				|| noBuyPanel.activeInHierarchy
                || creativeNotifyPanel.activeInHierarchy
                || storeNPC.activeInHierarchy
                || chargeFailedWindow.activeInHierarchy
                || SpecialGiftDialog.activeInHierarchy
                || WaitingWindow.isShow(); ;
    }

    /// <summary>
    /// Enables or disables the UIAutoButtonKey on every quick slot, skipping slots without one.
    /// Calling it with the current state does nothing.
    /// </summary>
    private void ToggleQuickslot(bool enable)
    {
        if (quickSlotsEnabled == enable) return;

        quickSlotsEnabled = enable;

        foreach (GameObject slot in quickSlots)
        {
            UIAutoButtonKey key = slot.GetComponent<UIAutoButtonKey>();
            if (key != null) key.enabled = enable;
        }
    }

    /// <summary>
    /// Input handling in a fixed order: death latch, Pause broadcast, blocking states, one-frame
    /// skip after a close, inventory tab cycling, close and settings keys, panel hotkeys, and
    /// finally gameplay input while no window is open. Each branch that acts returns, so a frame
    /// handles at most one of these actions.
    /// </summary>
    void Update()
    {
        if (PlayerHealth.instance.IsDead() && !die)
        {
            die = true;
            return;
        }

        isPaused = isWindowOpen();
        // Plain SendMessage without DontRequireReceiver, so a Pause handler on this GameObject is
        // expected.
        SendMessage("Pause", isPaused);

        // Nothing is handled while the death panel or the daily diamonds window shows, while a
        // UIInput field is selected, or while allowInput is false.
        if (dieGameObject.activeInHierarchy ||
            (UIInput.current != null && UIInput.current.selected) ||
            (!allowInput) || dailyDiamondsWindow.activeInHierarchy) return;

        // Consumes the frame right after GameMode or KillGUI.
        if (didClose)
        {
            didClose = false;
            return;
        }

        // While the inventory is open, the previous and next buttons switch tabs instead of quick
        // slots. Example: with three tabs at index 0, previous gives -1, which wraps to 2, and
        // that tab receives OnClick.
        if (inventoryGameObject.activeInHierarchy)
        {
            if (XboxController.GetButtonUp(XboxController.Button.X)
                || (moga.GetButtonUp(102) && moga.version == 1)
                || Input.GetButtonUp("Quick Slot Prev"))
            {
                invTabIndex--;
                if (invTabIndex < 0) invTabIndex = invTabs.Length - 1;
                invTabs[invTabIndex].SendMessage("OnClick");
                return;
            }
            else if (XboxController.GetButtonUp(XboxController.Button.Y)
                || (moga.GetButtonUp(103) && moga.version == 1)
                || Input.GetButtonUp("Quick Slot Next"))
            {
                invTabIndex++;
                if (invTabIndex >= invTabs.Length) invTabIndex = 0;
                invTabs[invTabIndex].SendMessage("OnClick");
                return;
            }
        }

        // Settings, Exit, Start, B and the two moga buttons close the top window if one of the
        // listed windows is open. Otherwise they open the settings.
        if (Input.GetButtonUp("Settings")
            || Input.GetButtonUp("Exit")
            || XboxController.GetButtonUp(XboxController.Button.Start)
            || XboxController.GetButtonUp(XboxController.Button.B)
            || moga.GetButtonUp(108)
            || moga.GetButtonUp(97)
            )
        {
            if (inventoryGameObject.activeInHierarchy
                || settingsCamera.gameObject.activeInHierarchy
                || questGameObject.activeInHierarchy
                || statsGameObject.activeInHierarchy
                || petNameWindow.activeInHierarchy
                || bedList.activeInHierarchy
                || petNameWindow2.activeInHierarchy
                || teleportList.activeInHierarchy
                || creativeBookGo.activeInHierarchy
                || recipeBookGo.activeInHierarchy
                || mogaWindow.activeInHierarchy
                || pictureWindow.activeInHierarchy
                || purchaseDiamondWindow.activeInHierarchy
				|| purchaseItemWindow.activeInHierarchy
				|| moreDiamondWindow.activeInHierarchy
                || playerStatisticGameObject.activeInHierarchy
                || _4399Dialog.activeInHierarchy
				|| giftBag.activeInHierarchy
				|| fortunaWheelPanel.activeInHierarchy
				|| fubenGameobject.activeInHierarchy
				|| ExchangeItemWindow.activeInHierarchy
				|| ChargeOptionWindow.activeInHierarchy
                || YiJie2QDChargeWindow.activeInHierarchy
                || purchaseVipWindow.isActiveAndEnabled
				|| purchaseVipDebeatedWindow.activeInHierarchy
                || NotRePurchaseVipWindow.activeInHierarchy
                || WindowManager.IsPause
                || achieveGameObject.activeInHierarchy
                || SpecialGiftDialog.activeInHierarchy)
            {
                // Inside the inventory, an open more-diamond window is handled through
                // ShowMoreDiamond(0). The inventory itself closes only when no item is being
                // dragged, so the drag is not cut off.
                if (inventoryGameObject.activeInHierarchy)
                {
                    if (moreDiamondWindow.activeInHierarchy)
                    {
                        ShowMoreDiamond(0);
                    }
                    else if (UIItemSlot.draggedItem == null)
                    {
                        didClose = true;

                        GameMode();
                    }
                }
                else if (purchaseDiamondWindow.activeInHierarchy)
                {
                    ShowPurchaseDiamond();
                }
                else
                {
                    didClose = true;
                        
                    GameMode();
                }
            }
            else
            {
                MainSettings();
            }
            return;
        }
        else
        {
            if (!inventoryGameObject.activeInHierarchy)
            {
                if (isWindowOpen() && Input.GetButtonUp("Exit"))
                {
                    GameMode();
                    return;
                }
            }
        }

        // Inventory toggle. This branch is tested first, so the Back, bumper and moga buttons
        // listed again in the shop branch below are handled here.
        if (Input.GetButtonUp("Inventory")
            || XboxController.GetButtonUp(XboxController.Button.Back)
            || XboxController.GetButtonUp(XboxController.Button.LeftBumper)
            || XboxController.GetButtonUp(XboxController.Button.RightBumper)
            || moga.GetButtonUp(109)
            || moga.GetButtonUp(106)
            )
        {
            ShowInventory();
            return;
        }
        else if (Input.GetButtonUp("Recipe Book"))
        {
            InitRecipeBook();
            return;
        }else if (MasterDatabase.instance.terrain.world.Mode != WorldMode.Creative)
        {
            if (Input.GetButtonUp("Achievements"))
            {
                if (!achieveGameObject.activeInHierarchy)
                {
                    ShowAchievePanel();
                }
                else
                {
                    GameMode();
                }
                return;
            }
            else if (Input.GetButtonUp("Stats"))
            {
                if (!playerStatisticGameObject.activeInHierarchy)
                {
                    ShowPlayerStatisticPanel();
                }
                else
                {
                    GameMode();
                }
                return;
            }
            else if (Input.GetKeyDown(KeyCode.N))
            {
                if (!giftBag.activeInHierarchy)
                {
                    ShowGiftBag();
                }
                else
                {
                    GameMode();
                }
                return;
            }
            else if (Input.GetButtonUp("Skill Points") || XboxController.DPadDownUp || (moga.GetButtonUp(20) && moga.version == 1))
            {
                if (!statsGameObject.activeInHierarchy)
                {
                    ShowStatsPanel();
                }
                else
                {
                    GameMode();
                }
                return;
            }
            else if (Input.GetKeyDown(KeyCode.G))
            {
                ShowFubenPanel();
                return;
            }
            else if (Input.GetKeyDown(KeyCode.X) ||
                XboxController.GetButtonUp(XboxController.Button.Back) ||
                XboxController.GetButtonUp(XboxController.Button.LeftBumper) ||
                XboxController.GetButtonUp(XboxController.Button.RightBumper)
                || moga.GetButtonUp(109)
                || moga.GetButtonUp(106)
                )
            {
                ShowShop_Exchange_Charge();
                return;
            }
            else if ((Input.GetButtonUp("Quests") || XboxController.DPadLeftUp || (moga.GetButtonUp(21) && moga.version == 1)))
            {
                if (!questGameObject.activeInHierarchy)
                {
                    QuestManager.instance.OnQuestButton();
                }
                else
                {
                    GameMode();
                }
                return;
            }
        }

        // Everything below is gameplay input and is ignored while any window is open.
        if (isWindowOpen()) return;

        if (Input.GetButtonUp("Use") || XboxController.GetButtonUp(XboxController.Button.A) || moga.GetButtonUp(99))
        {
            // Broadcast to every object under tools, and components without a UseButton handler
            // are skipped.
            tools.BroadcastMessage("UseButton", SendMessageOptions.DontRequireReceiver);
        }
        else if (Input.GetButtonUp("Use Offhand"))
        {
            tools.BroadcastMessage("UseOffhand", SendMessageOptions.DontRequireReceiver);
        }
        else if (PlayerMounted.isMounted && (Input.GetButtonUp("Unmount") || XboxController.GetButtonUp(XboxController.Button.B) || moga.GetButtonUp(97)))
        {
            PlayerMounted.UnMount();
        }
        else if (Input.GetButtonUp("Fly") || XboxController.GetButtonUp(XboxController.Button.LeftTrigger) || moga.GetButtonUp(100))
        {
            flight.ToggleFly();
        }
        else
        {
            // UICamera.currentCamera is set to the GUI camera before the hover test. The quick
            // slots change by scroll wheel or buttons only while the cursor is over the GUI camera
            // panel.
            UICamera.currentCamera = guiCamera;
            if (UICustomCursor.IsOver(guiCameraPanel))
            {
                float wheel = Input.GetAxis("Mouse ScrollWheel");
                if (XboxController.GetButtonUp(XboxController.Button.X) ||
                    (moga.GetButtonUp(102) && moga.version == 1) ||
                    wheel < 0 || Input.GetButtonUp("Quick Slot Prev"))
                {
                    // Moving back from slot 0 gives -1, which SetQuickSlot wraps to the last slot.
                    SetQuickSlot(currentQuickSlot - 1, true);
                    return;
                }
                else if (XboxController.GetButtonUp(XboxController.Button.Y) ||
                    (moga.GetButtonUp(103) && moga.version == 1) ||
                    wheel > 0 || Input.GetButtonUp("Quick Slot Next"))
                {
                    SetQuickSlot(currentQuickSlot + 1, true);
                    return;
                }
            }

            if (Input.GetButtonUp("Screenshot") || XboxController.DPadUpUp || (moga.GetButtonUp(19) && moga.version == 1))
            {
                screenShot.MakeScreenshot();
            }
            else if (XboxController.DPadRightUp || (moga.GetButtonUp(22) && moga.version == 1)) ShowPurchaseDiamond();
        }
    }

    /// <summary>
    /// Forwards the jump button state to CharacterMotor.
    /// </summary>
    void OnJump(bool pressed)
    {
        motor.SetInputJump(pressed);
    }

    public void ActivatePlayerController()
    {
        motor.enabled = true;
    }

    /// <summary>
    /// Moves the highlight to the given quick slot and clicks it. Only one step out of range is
    /// corrected: with six slots, -1 becomes 5 and 6 becomes 0, so callers pass the current index
    /// plus or minus one. With onlyEquip the click happens only when the slot's UIEquip reports it
    /// is not equipped; without it the slot is always clicked. That UIEquip component must exist on
    /// every slot.
    /// </summary>
    private void SetQuickSlot(int slot, bool onlyEquip)
    {
        if (currentQuickSlotActive)
        {
            UICamera.Highlight(quickSlots[currentQuickSlot], false);
        }

        currentQuickSlot = slot;

        if (currentQuickSlot < 0)
        {
            currentQuickSlot += quickSlots.Count;
        }
        else if (currentQuickSlot >= quickSlots.Count)
        {
            currentQuickSlot = 0;
        }

        UICamera.Highlight(quickSlots[currentQuickSlot], true);
        if (onlyEquip)
        {
            UIEquip equip = quickSlots[currentQuickSlot].GetComponent<UIEquip>();
            if (!equip.IsEquipped())
            {
                clickSlot(currentQuickSlot);
            }
        }
        else
        {
            clickSlot(currentQuickSlot);
        }

        currentQuickSlotActive = true;
    }

    /// <summary>
    /// Swaps the open and closed inventory indicators and clears every UICamera highlight,
    /// including the quick slot highlight.
    /// </summary>
    private void ToggleInventory(bool open)
    {
        UICamera.ClearHighlights();
        inventorySlotOpen.SetActive(open);
        inventorySlotClosed.SetActive(!open);
    }

    /// <summary>
    /// The simple Show methods below all follow the same pattern: KillGUI hides every panel and the
    /// HUD, then a single panel is switched on. GameMode undoes this when the panel closes.
    /// </summary>
    public void ShowGiftBag()
    {
        KillGUI();
        giftBag.SetActive(true);
    }
    public void Show_4399Dialog()
    {
        KillGUI();
        _4399Dialog.SetActive(true);
    }
    public void ShowPurchaseVipDeabeatedWindow()
    {
        KillGUI();
        purchaseVipDebeatedWindow.SetActive(true);
    }
    
    public void ShowNotRePurchaseVipWindow()
    {
        KillGUI();
        NotRePurchaseVipWindow.SetActive(true);
    }
	
	/// <summary>
	/// The list reaches the exchange window through SendMessage("init2") after activation. The
	/// message requires a receiver, so that window must implement init2.
	/// </summary>
	public void ShowExchangeItemView(List<InvGameItem> list)
	{
        KillGUI();
        ExchangeItemWindow.SetActive(true);
         ExchangeItemWindow.SendMessage("init2", list);
	}
	
    public void ShowPurchaseVipSuccessWindow()
    {
        KillGUI();
        purchaseVipWindow.show();
    }
    /// <summary>
    /// Unlike the other Show methods it does not call KillGUI, so the charge options open on top of
    /// whatever is already showing.
    /// </summary>
    public void ShowChargeOptionWindow()
    {
         ChargeOptionWindow.SetActive(true);
    }
    public void ShowYiJie2QDChargeWindow()
    {
        KillGUI();
        YiJie2QDChargeWindow.SetActive(true);
    }
	

    /// <summary>
    /// Forwards to the ChangeBuyGift component. ShowMoreDiamond calls it through Instance with
    /// isShowItems false and isLackDiamond true.
    /// </summary>
    public void ChangeGiftType(GameCommon.payType _giftType, bool isShowItems = true, bool isLackDiamond = false)
    {
        ChangeBuyGift.ChangeGiftType(_giftType, isShowItems, isLackDiamond);
    }
    public void HideChargeOptionWindow()
    {
        ChargeOptionWindow.SetActive(false);
    }
    /// <summary>
    /// Closing this window also returns to play, unlike HideChargeOptionWindow, which only hides
    /// its window.
    /// </summary>
    public void HideYiJie2QDChargeWindow()
    {
        YiJie2QDChargeWindow.SetActive(false);
        GameMode();
    }
    /// <summary>
    /// Opens the player's own inventory layout, or closes it through GameMode if the inventory
    /// object is already active. KillGUI turns off the GUI camera, so it is switched back on after
    /// that call.
    /// </summary>
    private void ShowInventory()
    {
        if (!inventoryGameObject.activeSelf)
        {
            IsOpenInv = true;
            Analytics.LogEvent("Show Inventory");
            KillGUI();
            // The shop tools share the inventory object, so they are turned off before the player
            // layout is built.
            if (ShopTools.activeSelf || ShopToolsTables.activeSelf)
            {
                ShopTools.SetActive(false);
                ShopToolsTables.SetActive(false);
            }

            guiCamera.enabled = true;
            guiCameraScript.enabled = true;
            // Player layout: the tools, tabs and player crafting area are on, and all station
            // panels (table, furnace, cauldron, anvil, coloring, pet) are off.
            invInventory.SetActive(true);
            quickSlotBar.SetActive(true);
            invChest.SetActive(false);
            invPlayerTool.SetActive(true);
            invPlayerTabs.SetActive(true);
            invCraftPlayer.SetActive(true);
            invCraftTable.SetActive(false);
            invFurnace.SetActive(false);
            invCauldron.SetActive(false);
            invAnvil.SetActive(false);
            invColoringBlock.SetActive(false);
            invPetInventory.SetActive(false);

            Hand_InvSlots.SetActive(false);
            ToggleQuickslot(true);
            ToggleInventory(true);
            inventoryGameObject.SetActive(true);
            if (invPlayerSlots.activeSelf)
            {
                Crafting.SetActive(false);
                invCrafting.SetActive(false);
            }
            else
            {
                // A station's panel or the Crafting tab hid the player slots: the checked tab shows again.
                invPlayerSlots.SetActive(!craftCheck.activeSelf);
                Crafting.SetActive(craftCheck.activeSelf);
            }
            
            // Frees the cursor for dragging items and hides the map panel. GameMode shows the map
            // again according to the MapActive preference.
            UICustomCursor.current.Locked = false;
			mapPanel.SetActive(false);
        }
        else
        {
            GameMode();
        }
    }

    #region //右上角手势
    /// <summary>
    /// CancelInvoke runs before InvokeRepeating, so calling this repeatedly never stacks several
    /// loops. The first tick comes after 0.01 seconds and then every 2 seconds; passing false stops
    /// the loop.
    /// </summary>
    public void startLoopShowHand(bool isShow)
    {
        if(isShow)
        {
            CancelInvoke("loopShowHand");
            InvokeRepeating("loopShowHand",0.01f,2.0f);
        }
        else
        {
            CancelInvoke("loopShowHand");
        }
    }
    /// <summary>
    /// Tick counter for loopShowHand. It starts at 3 and grows by one every tick, and its remainder
    /// picks which hand is shown.
    /// </summary>
    int iShow = 3;
    /// <summary>
    /// Cycles the pointing hands over the quick slots marked by Quest.getObj, getObj2 and getObj3.
    /// Before each switch the tween of every cycling hand is reset to its start. With all three
    /// set, iShow % 3 gives the order: 3 → hand 1, 4 → hand 3, 5 → hand 2. With two set they
    /// alternate by parity, and with one set that hand stays on. With none set, nothing changes.
    /// </summary>
    private void loopShowHand()
    {
        if (Quest.getObj && Quest.getObj3 && Quest.getObj2)
        {
            Hand_QuickSlots.GetComponent<TweenPosition>().toStartState();
            Hand_QuickSlots2.GetComponent<TweenPosition>().toStartState();
            Hand_QuickSlots3.GetComponent<TweenPosition>().toStartState();
            Hand_QuickSlots.SetActive(iShow % 3 == 0);
            Hand_QuickSlots2.SetActive(iShow % 3 == 2);
            Hand_QuickSlots3.SetActive(iShow % 3 == 1);
        }
        else if (Quest.getObj3 && Quest.getObj2 && !Quest.getObj)
        {
            
            Hand_QuickSlots3.GetComponent<TweenPosition>().toStartState();
            Hand_QuickSlots2.GetComponent<TweenPosition>().toStartState();
            // Example: with getObj2 and getObj3 set, the first tick has iShow 3, which is odd, so
            // Hand_QuickSlots2 shows first, then Hand_QuickSlots3 on the next tick.
            Hand_QuickSlots3.SetActive(iShow % 2 == 0);
            Hand_QuickSlots2.SetActive(iShow % 2 == 1);
            Hand_QuickSlots.SetActive(false);
        }
        else if (Quest.getObj && Quest.getObj2 && !Quest.getObj3)
        {
            Hand_QuickSlots.GetComponent<TweenPosition>().toStartState();
            Hand_QuickSlots2.GetComponent<TweenPosition>().toStartState();
            Hand_QuickSlots.SetActive(iShow % 2 == 0);
            Hand_QuickSlots2.SetActive(iShow % 2 == 1);
            Hand_QuickSlots3.SetActive(false);
        }
        else if (Quest.getObj && Quest.getObj3 && !Quest.getObj2)
        {
            Hand_QuickSlots.GetComponent<TweenPosition>().toStartState();
            Hand_QuickSlots3.GetComponent<TweenPosition>().toStartState();
            Hand_QuickSlots.SetActive(iShow % 2 == 0);
            Hand_QuickSlots3.SetActive(iShow % 2 == 1);
            Hand_QuickSlots2.SetActive(false);
        }
        else if (Quest.getObj && !Quest.getObj2 && !Quest.getObj3)
        {
            // With a single flag there is no cycling. The hand is only switched on if it is off,
            // and the others off if they are on, which leaves its tween running.
            if (!Hand_QuickSlots.activeInHierarchy) Hand_QuickSlots.SetActive(true);
            if (Hand_QuickSlots2.activeInHierarchy) Hand_QuickSlots2.SetActive(false);
            if (Hand_QuickSlots3.activeInHierarchy) Hand_QuickSlots3.SetActive(false);
        }
        else if (Quest.getObj2 && !Quest.getObj && !Quest.getObj3)
        {
            if (!Hand_QuickSlots2.activeInHierarchy) Hand_QuickSlots2.SetActive(true);
            if (Hand_QuickSlots.activeInHierarchy) Hand_QuickSlots.SetActive(false);
            if (Hand_QuickSlots3.activeInHierarchy) Hand_QuickSlots3.SetActive(false);
        }
        else if (Quest.getObj3 && !Quest.getObj && !Quest.getObj2)
        {
            if (!Hand_QuickSlots3.activeInHierarchy) Hand_QuickSlots3.SetActive(true);
            if (Hand_QuickSlots.activeInHierarchy) Hand_QuickSlots.SetActive(false);
            if (Hand_QuickSlots2.activeInHierarchy) Hand_QuickSlots2.SetActive(false);
        }
        iShow++;
    }
    #endregion
    #region 商店+兑换+充值
    /// <summary>
    /// Opens the shop, exchange and charge view, which lives inside the inventory object. It closes
    /// that object through GameMode if it is already active. A dead player gets the death panel
    /// instead.
    /// </summary>
    private void ShowShop_Exchange_Charge()
    {
        
        if (PlayerHealth.instance.IsDead())
        {
            DiePanel(string.Empty);
            return;
        }

        if (!inventoryGameObject.activeSelf)
        {
            Analytics.LogEvent("ShowShop_Exchange_Charge");
            KillGUI();

            // KillGUI has just run, and the store is shown only when neither name entry window is
            // active.
            ItemsStore.SetActive(!petNameWindow.activeSelf&&!petNameWindow2.activeSelf);

            guiCamera.enabled = true;
            InfoSlot.SetActive(false);   
            guiCameraScript.enabled = true;
            invInventory.SetActive(false);
            quickSlotBar.SetActive(false);
            invChest.SetActive(false);
            invPlayerTool.SetActive(false);
            ShopToolsTables.SetActive(true);
            if (ShopToolsTables.activeSelf)
            {
                // Both components sit on the same Table/ControlSettingsButton child. On every
                // opening except the first, OnClick is called on the button and then on the
                // checkbox, as if that button had been pressed.
                UICheckbox settingsCheckbox = ShopToolsTables.transform.FindChild("Table/ControlSettingsButton").GetComponent<UICheckbox>();
                UIButtonMessage settingsButton = ShopToolsTables.transform.FindChild("Table/ControlSettingsButton").GetComponent<UIButtonMessage>();
                if (settingsButton != null && settingsCheckbox != null)
                {
                    if (fistShowView)
                    {
                        fistShowView = false;
                    }
                    else
                    {
                        settingsButton.OnClick();
                        settingsCheckbox.OnClick();
                    }
                }
            }
            // Shop layout: the quick slot bar, the player tools and every crafting station panel
            // are hidden, and the slot indicator shows the closed state.
            invCraftPlayer.SetActive(false);
            invCraftTable.SetActive(false);
            invFurnace.SetActive(false);
            invCauldron.SetActive(false);
            invAnvil.SetActive(false);
            invColoringBlock.SetActive(false);
            invPetInventory.SetActive(false);

            ShopTools.SetActive(true);
            ToggleQuickslot(false);
            ToggleInventory(false);
            inventoryGameObject.SetActive(true);

            UICustomCursor.current.Locked = false;
        }
        else
        {
            GameMode();
        }
    }
    /// <summary>
    /// Flips the HUD tables. When hide becomes false they are hidden and the fold sprite is shown;
    /// when it becomes true they are shown with the close sprite. Outside creative mode, in the
    /// "Mineral" level, the tables are shown but the sprite is left as it was. Either way the
    /// layout callback runs afterwards.
    /// </summary>
    public void HideTables()
    {
        if (TerrainLoader.Mode != WorldMode.Creative)
        {
            
            hide = !hide;
            if (!hide)
            {
                sprite.spriteName = "btn_fold";
                foreach (var item in playerHudTables)
                {
                    item.gameObject.SetActive(false);
                }
            }
            else
            {
                if (Application.loadedLevelName == "Mineral")
                {
                    foreach (var item in playerHudTables)
                    {
                        item.gameObject.SetActive(true);
                    }
                }
                else
                {
                    sprite.spriteName = "btn_close";
                    foreach (var item in playerHudTables)
                    {
                        item.gameObject.SetActive(true);
                    }
                }

            }
        }
        else
        {
            Debug.LogError(Application.loadedLevelName);
            hide = !hide;
            if (!hide)
            {
                sprite.spriteName = "btn_fold";
                foreach (var item in playerHudTables)
                {
                    item.gameObject.SetActive(false);
                }
            }
            else
            {
                sprite.spriteName = "btn_close";
                foreach (var item in playerHudTables)
                {
                    item.gameObject.SetActive(true);
                }
            }
        }
        
        if (cacalculatePos != null)
            cacalculatePos();
    }

    /// <summary>
    /// Switches the inventory from the Crafting tab back to the player slots, moving the tab
    /// checkmarks with it. ShowCrafting does the reverse.
    /// </summary>
    private void CloseCraft()
    {
        if (Crafting.activeSelf)
        {
            Debug.Log("TTTTT");
            Crafting.SetActive(false);
        }
        else
        {
            Debug.Log("FFFFF");
        }
        invPlayerSlots.SetActive(true);
        craftCheck.SetActive(false);
        playerSlotsCheck.SetActive(true);
        Debug.Log("����");
    }

    /// <summary>
    /// taskHide starts false, so the first call hides the task and its label, and each later call
    /// flips them back.
    /// </summary>
    public void showTask()
    {
        taskHide = !taskHide;
        if (taskHide)
        {
            task.gameObject.SetActive(false);
            TaskLabel.gameObject.SetActive(false);
        }
        else
        {
            task.gameObject.SetActive(true);
            TaskLabel.gameObject.SetActive(true);
        }
    }


    private void ShowHUDMenu()
    {
        UICustomCursor.current.Locked = false;
    }

    /// <summary>
    /// Opens a chest view without calling KillGUI: the HUD is hidden by hand, and the chest is
    /// stored so that GameMode can send it CloseChest.
    /// </summary>
    private void ShowChest(GameObject chest)
    {
        ToggleQuickslot(true);
        ToggleInventory(true);
        currentChest = chest;

        Analytics.LogEvent("Show Chest");

        hud.SetActive(false);
        hud2.SetActive(false);
        quickSlotBar.SetActive(true);
        inventoryGameObject.SetActive(true);
        invPlayerTabs.SetActive(false);
        invCraftPlayer.SetActive(false);
        invCraftTable.SetActive(false);
        invFurnace.SetActive(false);
        invCauldron.SetActive(false);
        invAnvil.SetActive(false);
        invColoringBlock.SetActive(false);
        invChest.SetActive(true);
        invPetInventory.SetActive(false);
        invPlayerTool.SetActive(false);
        invInventory.SetActive(true);

        UICustomCursor.current.Locked = false;
        ToggleWindowBlur(true);
    }

    /// <summary>
    /// Opens the crafting table view for the block that was hit. Its location goes to
    /// craftTableStorage through LoadData, and that receiver is required.
    /// </summary>
    private void ShowCraft(BlockHit block)
    {
        ToggleQuickslot(true);
        ToggleInventory(true);
		
		Analytics.LogEvent("Show Craft");

        craftTableStorage.SendMessage("LoadData", block.location);

        invStorage.gameObject.SetActive(true);

        hud.SetActive(false);
        hud2.SetActive(false);
        quickSlotBar.SetActive(true);
        inventoryGameObject.SetActive(true);
        invPlayerTabs.SetActive(true);
        invCraftPlayer.SetActive(false);
        invChest.SetActive(false);
        invCraftTable.SetActive(true);
        invFurnace.SetActive(false);
        invCauldron.SetActive(false);
        invAnvil.SetActive(false);
        invColoringBlock.SetActive(false);
        invPetInventory.SetActive(false);
        invPlayerTool.SetActive(true);
        // The player inventory grid and the item store are never shown together here.
        invInventory.SetActive(!invItemStore.activeSelf);
        // If the Crafting tab was selected (player slots hidden), the crafting area is shown as
        // well.
        if (invPlayerSlots.activeSelf)
        {
            invCrafting.SetActive(false);
        }
        else
        {
            invCrafting.SetActive(true);
        }

        UICustomCursor.current.Locked = false;
        ToggleWindowBlur(true);
    }

    /// <summary>
    /// The furnace, cauldron and anvil views store the block location in static fields
    /// (CraftingOutputSlotSpeedUp or RepairSlot, and Notify). That location stays in place until
    /// the next station is opened.
    /// </summary>
    private void ShowFurnace(BlockHit block)
    {
        ToggleQuickslot(true);
        ToggleInventory(true);

        Analytics.LogEvent("Show Furnace");

        CraftingOutputSlotSpeedUp.location = block.location;
        Notify.location = block.location;

        hud.SetActive(false);
        hud2.SetActive(false);
        quickSlotBar.SetActive(true);
        inventoryGameObject.SetActive(true);
        invPlayerTabs.SetActive(false);
        invPlayerSlots.SetActive(false);
        invCraftPlayer.SetActive(false);
        invCraftTable.SetActive(false);
        invFurnace.SetActive(true);
        invCauldron.SetActive(false);
        invAnvil.SetActive(false);
        invColoringBlock.SetActive(false);
        invChest.SetActive(false);
        invPetInventory.SetActive(false);
        invPlayerTool.SetActive(true);
        invInventory.SetActive(true);
        invCrafting.SetActive(true);
        // The item store is forced off here. GameMode and KillGUI see the furnace panel and
        // restore the earlier state from storeOpened.
        invItemStore.SetActive(false);
        invStorage.SetActive(true);

        UICustomCursor.current.Locked = false;
        ToggleWindowBlur(true);
    }
    private void ShowCauldron(BlockHit block)
    {
        ToggleQuickslot(true);
        ToggleInventory(true);

        Analytics.LogEvent("Show Furnace");

        CraftingOutputSlotSpeedUp.location = block.location;
        Notify.location = block.location;

        hud.SetActive(false);
        hud2.SetActive(false);
        quickSlotBar.SetActive(true);
        inventoryGameObject.SetActive(true);
        invPlayerTabs.SetActive(false);
        invPlayerSlots.SetActive(false);
        invCraftPlayer.SetActive(false);
        invCraftTable.SetActive(false);
        invFurnace.SetActive(false);
        invCauldron.SetActive(true);
        invAnvil.SetActive(false);
        invColoringBlock.SetActive(false);
        invChest.SetActive(false);
        invPetInventory.SetActive(false);
        invPlayerTool.SetActive(true);
        invInventory.SetActive(true);
        invCrafting.SetActive(true);
        invItemStore.SetActive(false);
        invStorage.SetActive(true);

        UICustomCursor.current.Locked = false;
        ToggleWindowBlur(true);
    }
    private void ShowAnvil(BlockHit block)
    {
        ToggleQuickslot(true);
        ToggleInventory(true);

        Analytics.LogEvent("Show Anvil");

        RepairSlot.location = block.location;
        Notify.location = block.location;

        hud.SetActive(false);
        hud2.SetActive(false);
        quickSlotBar.SetActive(true);
        inventoryGameObject.SetActive(true);
        invPlayerTabs.SetActive(false);
        invPlayerSlots.SetActive(false);
        invCraftPlayer.SetActive(false);
        invCraftTable.SetActive(false);
        invFurnace.SetActive(false);
        invCauldron.SetActive(false);
        invAnvil.SetActive(true);
        invColoringBlock.SetActive(false);
        invChest.SetActive(false);
        invPetInventory.SetActive(false);
        invPlayerTool.SetActive(true);
        invInventory.SetActive(true);
        invCrafting.SetActive(true);
        invItemStore.SetActive(false);
        invStorage.SetActive(true);

        UICustomCursor.current.Locked = false;
        ToggleWindowBlur(true);
    }

    /// <summary>
    /// Like the other station views, but the location is passed to coloringStorage through
    /// LoadData. The coloring index icon takes the place of the recipe and creative book icons,
    /// which GameMode and KillGUI switch back on.
    /// </summary>
    private void ShowColoringBlock(BlockHit block)
    {
        ToggleQuickslot(true);
        ToggleInventory(true);

        Analytics.LogEvent("Show Coloring Block");

        coloringStorage.SendMessage("LoadData", block.location);

        hud.SetActive(false);
        hud2.SetActive(false);
        quickSlotBar.SetActive(true);
        inventoryGameObject.SetActive(true);
        invPlayerTabs.SetActive(false);
        invPlayerSlots.SetActive(false);
        invCraftPlayer.SetActive(false);
        invCraftTable.SetActive(false);
        invFurnace.SetActive(false);
        invCauldron.SetActive(false);
        invAnvil.SetActive(false);
        invColoringBlock.SetActive(true);
        invChest.SetActive(false);
        invPetInventory.SetActive(false);
        invPlayerTool.SetActive(true);
        invInventory.SetActive(true);
        invCrafting.SetActive(true);
        invItemStore.SetActive(false);
        invStorage.SetActive(true);
        coloringIndexIcon.SetActive(true);
        if (recipeBookIcon != null) recipeBookIcon.SetActive(false);
        if (creativeBookIcon != null) creativeBookIcon.SetActive(false);

        UICustomCursor.current.Locked = false;
        ToggleWindowBlur(true);
    }

    /// <summary>
    /// When blur is not allowed, it is forced off even if enable is true.
    /// </summary>
    public void ToggleWindowBlur(bool enable)
    {
        if (allowWindowBlur) openWindowBlur.enabled = enable;
        else openWindowBlur.enabled = false;
    }

    /// <summary>
    /// KillGUI has just turned the blur on, so it is turned off again for the NPC quest panel.
    /// </summary>
    public void ShowQuestPanelNPC()
    {
        KillGUI();
        ToggleWindowBlur(false);
        questNPCGameObject.SetActive(true);
    }

    public void ShowQuestPanel()
    {
        KillGUI();
        questGameObject.SetActive(true);
    }

    public void ShowAchievePanel()
    {
        KillGUI();
        achieveGameObject.SetActive(true);
    }

    private void ShowStatsPanel()
    {
        KillGUI();
        Analytics.LogEvent("Show Stats");
        statsGameObject.SetActive(true);

        // Asks components on this GameObject to collect their stats once the panel is active; if
        // none handles CollectStats, nothing happens.
        SendMessage("CollectStats", SendMessageOptions.DontRequireReceiver);
    }

    private void ShowPlayerStatisticPanel()
    {
        KillGUI();
        Analytics.LogEvent("Show Playerstats");
        playerStatisticGameObject.SetActive(true);
    }

    private void ShowFortunaWheelPanel()
    {
        KillGUI();
        Analytics.LogEvent("Show Fortuna Wheel");
        fortunaWheelPanel.SetActive(true);
        fortunaWheelObject.SetActive(true);
    }

    private void ShowCreativeBook()
    {
        KillGUI();
        creativeBookGo.SetActive(true);
        Analytics.LogEvent("Show Creative");
    }

    /// <summary>
    /// Shows the item store only when it is hidden, and then closes both name windows, which
    /// isWindowOpen would otherwise count as open.
    /// </summary>
    private void ShowItemsStore()
    {
        if (!storeItemsGo.activeSelf)
        {
            storeItemsGo.SetActive(true);
            petNameWindow.SetActive(false);
            petNameWindow2.SetActive(false);
        }
    }

    private void CloseItemsStore()
    {
        if (storeItemsGo.activeSelf)
        {
            storeItemsGo.SetActive(false);
        }
    }

    /// <summary>
    /// Opposite of CloseCraft: shows the Crafting area, hides the player slots and moves the
    /// checkmark to the crafting tab.
    /// </summary>
    private void ShowCrafting()
    {
        Crafting.SetActive(true);
        invPlayerSlots.SetActive(false);
        craftCheck.SetActive(true);
        playerSlotsCheck.SetActive(false);
    }

    public void ShowStoreNPC()
    {
        KillGUI();
        storeNPC.SetActive(true);
        Analytics.LogEvent("Show NPC Store");
    }

    /// <summary>
    /// Toggles the recipe book. The page is chosen from whichever station panel is active before
    /// KillGUI runs, because KillGUI deactivates those panels. All five checkboxes are cleared
    /// first so exactly one ends up checked; with no station open, the standard page is used.
    /// </summary>
    private void InitRecipeBook()
    {
        if (!recipeBookGo.activeInHierarchy)
        {
            recipeBookStandard.isChecked = false;
            recipeBookFurnace.isChecked = false;
            recipeBookCauldron.isChecked = false;
            recipeBookAnvil.isChecked = false;
            recipeBookColoring.isChecked = false;
            if (invCraftPlayer.activeInHierarchy || invCraftTable.activeInHierarchy)
            {
                recipeBookStandard.isChecked = true;
                ShowRecipeBookStandard();
            }
            else if (invFurnace.activeInHierarchy)
            {
                recipeBookFurnace.isChecked = true;
                ShowRecipeBookFurnace();
            }
            else if (invCauldron.activeInHierarchy)
            {
                recipeBookCauldron.isChecked = true;
                ShowRecipeBookCauldron();
            }
            else if (invAnvil.activeInHierarchy)
            {
                recipeBookAnvil.isChecked = true;
                ShowRecipeBookAnvil();
            }
            else if (invColoringBlock.activeInHierarchy)
            {
                recipeBookColoring.isChecked = true;
                ShowRecipeBookColoring();
            }
            else
            {
                recipeBookStandard.isChecked = true;
                ShowRecipeBookStandard();
            }
            KillGUI();

            recipeBookGo.SetActive(true);
        }
        else
        {
            CloseRecipeBook();
        }
    }

    /// <summary>
    /// The indices 0 to 4 passed to RecipeBookManager.Set follow the checkbox order in
    /// InitRecipeBook: standard, furnace, cauldron, anvil, coloring.
    /// </summary>
    private void ShowRecipeBookStandard()
    {
        recipeBookManager.Set(0);
        Analytics.LogEvent("Show Recipe Book");
    }

    private void ShowRecipeBookFurnace()
    {
        recipeBookManager.Set(1);
        Analytics.LogEvent("Show Furnace Recipe Book");
    }

    private void ShowRecipeBookCauldron()
    {
        recipeBookManager.Set(2);
        Analytics.LogEvent("Show Cauldron Recipe Book");
    }

    private void ShowRecipeBookAnvil()
    {
        recipeBookManager.Set(3);
        Analytics.LogEvent("Show Anvil Recipe Book");
    }

    private void ShowRecipeBookColoring()
    {
        recipeBookManager.Set(4);
        Analytics.LogEvent("Show Coloring Table Recipe Book");
    }

    private void CloseRecipeBook()
    {
        GameMode();
    }

    private void MainSettings()
    {
        KillGUI();
        settingsCamera.gameObject.SetActive(true);
        mainSettingsButton.SetActive(true);
        Analytics.LogEvent("Show Settings");
    }

    /// <summary>
    /// The world list and the bed list share the teleportList container, so both Show methods
    /// switch it on along with their own list.
    /// </summary>
    public void ShowWorldList()
    {
        KillGUI();
        worldList.SetActive(true);
        teleportList.SetActive(true);
        Analytics.LogEvent("Show World teleport");
    }

    public void ShowBedList()
    {
        KillGUI();
        bedList.SetActive(true);
        teleportList.SetActive(true);
        Analytics.LogEvent("Show Bed teleport");
    }

    public void ShowMogaWindow()
    {
        StartCoroutine(_ShowMogaWindow());
    }

    /// <summary>
    /// Waits one second before clearing the GUI, so any panel opened during that second is closed
    /// by KillGUI when the moga window appears.
    /// </summary>
    IEnumerator _ShowMogaWindow()
    {
        yield return new WaitForSeconds(1.0f);
        KillGUI();
        mogaWindow.SetActive(true);
    }
    /// <summary>
    /// Replaces every panel with the death screen.
    /// </summary>
    void DiePanel(string msg)
    {
        KillGUI();

        bool containAD = false;

        if (containAD)
        {
            rewardedDiePanel.SetActive(true);
        }
        else
        {
            nonRewardedDiePanel.SetActive(true);
            notContainsAdBtnPanel.SetActive(true);
            containsAdBtnPanel.SetActive(false);
        }

        dieGameObject.SetActive(true);

        // A two-second fade to black starts only when FadeDie has no fade running, so repeated
        // calls do not restart it.
        if (FadeDie.fade == null)
        {
            FadeDie.DoFade(Color.black, 2.0f);
        }
    }

    public void ShowPicture()
    {
        KillGUI();
        pictureWindow.SetActive(true);
        Analytics.LogEvent("Show Picture");
    }
    /// <summary>
    /// Toggles the diamond purchase window. Opening it from the inventory first switches the slot
    /// indicator to closed. Closing it returns to play only when isWindowOpen reports nothing else
    /// open, so a window underneath stays visible.
    /// </summary>
    public void ShowPurchaseDiamond()
    {
        if (!purchaseDiamondWindow.activeInHierarchy)
        {
            if (inventoryGameObject.activeInHierarchy)
            {
                ToggleInventory(false);
            }
            KillGUI();
            purchaseDiamondWindow.SetActive(true);

            Analytics.LogEvent("Show Purchase Diamond");
        }
        else
        {
            purchaseDiamondWindow.SetActive(false);

            if (!isWindowOpen())
            {
                guiCamera.gameObject.SetActive(true);
                GameMode();
            }
        }
    }
	
	/// <summary>
	/// Looks up the data for the given diamond cost and parses its realOrderID text as a
	/// GameCommon.payType name. Enum.Parse throws ArgumentException when the text matches no
	/// member.
	/// </summary>
	public void ShowMoreDiamond(int cost)
    {
        GameCommon.MyCommonData dataByDiamond = GameCommon.getDataByDiamond(cost);
        Instance.ChangeGiftType((GameCommon.payType)Enum.Parse(typeof(GameCommon.payType), dataByDiamond.realOrderID.ToString()), false, true);
    }

    /// <summary>
    /// Clears UIAutoButtonKey.currentDefault, then activates the verify window before calling
    /// Activate on it.
    /// </summary>
    public void ShowVerifyPurchase(GameObject reference, InvGameItem offerItem, InvGameItem askItem, string desc)
    {
        UIAutoButtonKey.currentDefault = null;
        verifyPurchaseWindow.gameObject.SetActive(true);
        verifyPurchaseWindow.Activate(reference, offerItem, askItem, desc);
    }

    /// <summary>
    /// A null experiment is ignored. Otherwise its object and its offer and ask items are passed to
    /// the main overload.
    /// </summary>
    public void ShowVerifyPurchase(ItemExperiment experiment, string desc)
    {
        if (experiment != null)
        {
            ShowVerifyPurchase(experiment.gameObject, experiment.OfferItem, experiment.AskItem, desc);
        }
    }

    public void CloseVerifyPurchase()
    {
        verifyPurchaseWindow.gameObject.SetActive(false);
    }


    public void ShowPurchaseItem(string sku)
    {
        KillGUI();
        purchaseItemWindow.SetActive(true);
        Analytics.LogEvent("Show Purchase Item");
    }

    public void ShowChatBG()
    {
        KillGUI();
        Analytics.LogEvent("Show CHATBG");
    }

    /// <summary>
    /// The bed name and the pet name share petNameWindow2. Exactly one of the three UIButtonMessage
    /// components is enabled, and that one decides which handler receives the confirmed text.
    /// </summary>
    public void ShowBedNamePanel()
    {
        KillGUI();
        petNameTitle2.text = T.UI("Enter spawn point name", new object[0]);
        bedNameMessage.enabled = true;
        petNameMessage.enabled = false;
        couponMessage.enabled = false;
        petNameWindow2.SetActive(true);

        Analytics.LogEvent("Show Bed Name");
    }

    public void ShowPetNamePanel()
    {
        KillGUI();
        petNameTitle2.text = T.UI("Please enter pet name", new object[0]);
        // Fills the field with the current pet's name so it can be edited.
        petNameWindowLabel2.text = PetNames.GetPetName(PetNames.current);
        bedNameMessage.enabled = false;
        petNameMessage.enabled = true;
        couponMessage.enabled = false;
        petNameWindow2.SetActive(true);
        Analytics.LogEvent("Show Pet Name");
    }

    /// <summary>
    /// Opens a pet's storage inside the inventory without calling KillGUI. storage must be an
    /// InventoryStorage: the as casts give null otherwise, and the storageName read then throws.
    /// </summary>
    public void ShowPetInventoryDialog(ItemStorage storage)
    {
        ToggleQuickslot(true);
        UICamera.ClearHighlights();
        ToggleInventory(true);

        Analytics.LogEvent("Show Pet Inventory");

        hud.SetActive(false);
        hud2.SetActive(false);
        quickSlotBar.SetActive(true);
        inventoryGameObject.SetActive(true);
        invPlayerTabs.SetActive(false);
        invPlayerTool.SetActive(false);
        invCraftPlayer.SetActive(false);
        invFurnace.SetActive(false);
        invChest.SetActive(false);
        invCraftTable.SetActive(false);
        invFurnace.SetActive(false);
        invInventory.SetActive(true);

        UIItemStorage ui = invPetStorage.GetComponent<UIItemStorage>();
        ui.storage = storage;
        ui.Refresh();

        petLockedRows.storage = (storage as InventoryStorage);

        ABTestingStorageExperiment rowExperiment = invPetStorage.GetComponent<ABTestingStorageExperiment>();
        string name = (storage as InventoryStorage).storageName;
        // Each of the three row purchase variants is tied to this storage and named after it.
        // Example: a storage named "Horse" gives "Horse Inventory Row 2", "Row 3" and "Row 4" for
        // variants 0, 1 and 2.
        rowExperiment.variant[0].variantName = name + " Inventory Row 2";
        rowExperiment.variant[0].GetComponent<StorageRowPurchase>().storage = (storage as InventoryStorage);
        rowExperiment.variant[1].GetComponent<StorageRowPurchase>().storage = (storage as InventoryStorage);
        rowExperiment.variant[2].GetComponent<StorageRowPurchase>().storage = (storage as InventoryStorage);
        rowExperiment.variant[1].variantName = name + " Inventory Row 3";
        rowExperiment.variant[2].variantName = name + " Inventory Row 4";

        invPetInventory.SetActive(true);

        UICustomCursor.current.Locked = false;
    }

    /// <summary>
    /// Reuses the first name window as the coupon entry field, clearing any earlier text.
    /// </summary>
    public void ShowRedeemCoupon()
    {
        ItemsStore.SetActive(false);
        petNameTitle.text = T.UI("Enter Coupon Code", new object[0]);
        petNameWindowLabel.text = string.Empty;
        petNameWindow.SetActive(true);
    }

    /// <summary>
    /// Keeps only the characters for which char.IsNumber is true and puts a dash before every
    /// fourth, seventh and later digit. Example: "12a3456 78" becomes "123-456-78". The window is
    /// closed first; validation starts only when at least one digit was found.
    /// </summary>
    public void RedeemCoupon()
    {
        StringBuilder sb = new StringBuilder();
        int c = 0;
        foreach (char ch in couponCode.text)
        {
            if (char.IsNumber(ch))
            {
                if (c > 0 && c % 3 == 0)
                {
                    sb.Append('-');
                }
                c++;
                sb.Append(ch);
            }
        }
        couponCodeText = sb.ToString();

        GameMode();

        if (!string.IsNullOrEmpty(couponCodeText))
        {
            StartCoroutine(ValidateCoupon());
        }
    }

    /// <summary>
    /// A one-byte body makes WWW send a POST with the JSON headers. Once the reply arrives the GUI
    /// is cleared and the "amount" field of the JSON reply decides the result. An empty reply or a
    /// non-positive amount leads to CouponFailure; a reply without "amount" throws
    /// KeyNotFoundException and ends the coroutine.
    /// </summary>
    IEnumerator ValidateCoupon()
    {
        string url = "http://www.coupon-service.example/api/diamond/" + couponCodeText + "/redeem";
        Debug.Log("COUPON: url = " + url);
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["Accept"] = "application/json";
        headers["Content-Type"] = "application/json";
        WWW www = new WWW(url, new byte[1], headers);
        yield return www;

        KillGUI();

        string text = www.text;
        Debug.Log("COUPON: " + text);
        
        if (!string.IsNullOrEmpty(text))
        {
            Dictionary<string, object> table = (Dictionary<string, object>)Json.Deserialize(www.text);
            int amount = Convert.ToInt32(table["amount"]);
            Debug.Log("COUPON: Award " + amount + " Diamonds");

            // On success the diamonds are awarded and the message window shows only its OK button,
            // which sends GameMode back to this object.
            if (amount > 0)
            {
                DiamondManager.Award(amount);

                messageWindow.accept.visible = false;
                messageWindow.cancel.visible = false;    
                messageWindow.ok.visible = true;
                messageWindow.ok.text = "Ok";
                messageWindow.ok.target = this.gameObject;
                messageWindow.ok.function = "GameMode";
                messageWindow.message = "Awarded " + amount + " Diamonds!";
                messageWindow.gameObject.SetActive(true);
            }
            else
            {
                CouponFailure();
            }
        }
        else
        {
            CouponFailure();
        }
    }

    /// <summary>
    /// The failure dialog: the accept button is labelled Cancel and returns to play, while the
    /// cancel button is labelled Get More and opens the diamond purchase window. The same text is
    /// shown for every kind of failure.
    /// </summary>
    void CouponFailure()
    {
        messageWindow.accept.visible = true;
        messageWindow.accept.text = T.UI("Cancel", new object[0]);
        messageWindow.accept.target = this.gameObject;
        messageWindow.accept.function = "GameMode";

        messageWindow.cancel.visible = true;
        messageWindow.cancel.text = T.UI("Get More", new object[0]);
        messageWindow.cancel.target = this.gameObject;
        messageWindow.cancel.function = "ShowPurchaseDiamond";

        messageWindow.ok.visible = false;
        messageWindow.message = T.UI("Coupon already redeemed.\n\nWould you like to purchase more Diamonds?", new object[0]);
        messageWindow.gameObject.SetActive(true);
    }

    private void CloseShopTools()
    {
        GameMode();
    }

    /// <summary>
    /// Closes every panel and returns to play. It re-enables the GUI camera, HUD, quick slot bar
    /// and player motor, closes any open chest, locks the cursor, and ends on the death panel if
    /// the player is dead.
    /// </summary>
    public void GameMode()
    {

        // This must happen while the furnace or cauldron panel is still active, before the panels
        // are hidden below. Example: the store was open when the inventory closed (storeOpened
        // true), then a furnace hid it; closing the furnace reopens the store and storeOpened
        // stays true.
        if (invFurnace.activeSelf || invCauldron.activeSelf)
        {
            invItemStore.SetActive(storeOpened);
        }
        IsOpenInv = false;
        chargeFailedWindow.SetActive(false);
		purchaseVipWindow.close();
        ChargeOptionWindow.SetActive(false);
        YiJie2QDChargeWindow.SetActive(false);
        PurchaseBuybutton.transform.FindChild("Button").gameObject.SetActive(true);
        ExchangeItemWindow.SetActive(false);
        purchaseVipDebeatedWindow.SetActive(false);
        NotRePurchaseVipWindow.SetActive(false);

        storeOpened = invItemStore.activeSelf;

        InfoSlot.SetActive(true);
        _4399Dialog.SetActive(false);
        giftBag.SetActive(false);
        invCraftPlayer.SetActive(false);
        Crafting.SetActive(false);
		chatNick.SetActive(false) ; 
		creativeNotifyPanel.SetActive(false);
		fubenGameobject.SetActive(false);
		netProgressPanel.SetActive(false);
		noBuyPanel.SetActive(false);
		
        ShopTools.gameObject.SetActive(false);
        ItemsStore.SetActive(false);
        ShopToolsTables.SetActive(false);
        mogaWindow.SetActive(false);
        pictureWindow.SetActive(false);
        creativeBookGo.SetActive(false);
        recipeBookGo.SetActive(false);
        petNameWindow.SetActive(false);
        petNameWindow2.SetActive(false);
        inventoryGameObject.SetActive(false);
        questGameObject.SetActive(false);
        questNPCGameObject.SetActive(false);
        achieveGameObject.SetActive(false);
        statsGameObject.SetActive(false);
        settingsCamera.gameObject.SetActive(false);
        dieGameObject.SetActive(false);
        mainSettingsButton.SetActive(false);
        teleportList.SetActive(false);
        worldList.SetActive(false);
        bedList.SetActive(false);
        playerStatisticGameObject.SetActive(false);
        fortunaWheelPanel.SetActive(false);
        fortunaWheelObject.SetActive(false);
        pictureWindow.SetActive(false);
        purchaseDiamondWindow.SetActive(false);
        moreDiamondWindow.SetActive(false);
        purchaseRecipeItemWindow.SetActive(false);
        verifyPurchaseWindow.gameObject.SetActive(false);
        invFurnace.SetActive(false);
        invCauldron.SetActive(false);
        invColoringBlock.SetActive(false);
        coloringIndexIcon.SetActive(false);
        invPetInventory.SetActive(false);
        storeNPC.SetActive(false);
        IOSCommentWindow.SetActive(false);
        AskADPanelWindow.SetActive(false);
        SpecialGiftDialog.SetActive(false);
        // GetInt returns 0 for a missing key, so the map stays hidden until the MapActive
        // preference has been stored as non-zero.
        if (PlayerPrefs.GetInt("MapActive") != 0)
            mapPanel.SetActive(true);

        // The first quick slot hand stays visible only while a quest still asks for it.
        if (!Quest.needShowHand && Hand_QuickSlots) Hand_QuickSlots.SetActive(false);

        WindowManager.closeAll();

        if (recipeBookIcon != null) recipeBookIcon.SetActive(true);
        if (creativeBookIcon != null) creativeBookIcon.SetActive(true);

        messageWindow.gameObject.SetActive(false);

        // Makes the next Update skip its input, so the close key is not handled again as an open
        // key.
        didClose = true;

        ActivatePlayerController();

        guiCamera.enabled = true;
        guiCameraScript.enabled = true;

        hud.SetActive(true);
        hud2.SetActive(true);
        quickSlotBar.SetActive(true);
        
        if (currentChest != null)
        {
            currentChest.SendMessage("CloseChest");
            currentChest = null;
        }

        // The on-screen left joystick comes back only when no controller is detected. KillGUI hid
        // it.
        if (!ControllerCheck.hasController)
        {
            leftJoystick.SetActive(true);
        }

        ToggleQuickslot(false);
        ToggleInventory(false);
        ToggleWindowBlur(false);

        UICustomCursor.current.Visible = false;
        UICustomCursor.current.Locked = true;
        // DiePanel calls KillGUI, so for a dead player everything set up above is replaced by the
        // death screen.
        if (PlayerHealth.instance.IsDead())
        {
            DiePanel(string.Empty);
        }
        else
        {
            // One-shot: hides the "Frame" child of every quick slot and clears the quest flag, so
            // it happens only once per request. Every slot must have that child.
            if (Quest.needHideFrame)
            {
                Quest.needHideFrame = false;
                foreach (var item in quickSlots)
                {
                    item.transform.FindChild("Frame").gameObject.SetActive(false);
                }
            }
        }
    }

    public void DestoryObj(GameObject _go)
    {
        Destroy(_go);
    }

    /// <summary>
    /// Hides every panel, the HUD, the quick slot bar, the left joystick and the GUI camera, so a
    /// Show method can switch on exactly one window afterwards. It also unlocks the cursor, turns
    /// the blur on and sets didClose.
    /// </summary>
    public void KillGUI()
    {
        // Same item store bookkeeping as in GameMode: the state is restored while a furnace or
        // cauldron panel is active, and captured otherwise.
        if (invFurnace.activeSelf || invCauldron.activeSelf)
        {
            invItemStore.SetActive(storeOpened);
        }
        else
        {
            storeOpened = invItemStore.activeSelf;
        }

        creativeNotifyPanel.SetActive(false);
        guiCamera.enabled = false;
        guiCameraScript.enabled = false;
        _4399Dialog.SetActive(false);
        giftBag.SetActive(false);
		fubenGameobject.SetActive(false);
		chatNick.SetActive(false);
		noBuyPanel.SetActive(false);
		netProgressPanel.SetActive(false);
		purchaseVipWindow.close();
        ChargeOptionWindow.SetActive(false);
        YiJie2QDChargeWindow.SetActive(false);
        ExchangeItemWindow.SetActive(false);
        purchaseVipDebeatedWindow.SetActive(false);
        NotRePurchaseVipWindow.SetActive(false);
        hud.SetActive(false);
        hud2.SetActive(false);
        quickSlotBar.SetActive(false);
        mogaWindow.SetActive(false);
        pictureWindow.SetActive(false);
        creativeBookGo.SetActive(false);
        recipeBookGo.SetActive(false);
        petNameWindow.SetActive(false);
        petNameWindow2.SetActive(false);
        inventoryGameObject.SetActive(false);
        questGameObject.SetActive(false);
        questNPCGameObject.SetActive(false);
        achieveGameObject.SetActive(false);
        statsGameObject.SetActive(false);
        settingsCamera.gameObject.SetActive(false);
        dieGameObject.SetActive(false);
        mainSettingsButton.SetActive(false);
        teleportList.SetActive(false);
        worldList.SetActive(false);
        bedList.SetActive(false);
        playerStatisticGameObject.SetActive(false);
        fortunaWheelPanel.SetActive(false);
        fortunaWheelObject.SetActive(false);
        pictureWindow.SetActive(false);
        SpecialGiftDialog.SetActive(false);
        purchaseDiamondWindow.SetActive(false);
        moreDiamondWindow.SetActive(false);
        verifyPurchaseWindow.gameObject.SetActive(false);
        invFurnace.SetActive(false);
        invCauldron.SetActive(false);
        invColoringBlock.SetActive(false);
        coloringIndexIcon.SetActive(false);
        invPetInventory.SetActive(false);
        storeNPC.SetActive(false);

        if (recipeBookIcon != null) recipeBookIcon.SetActive(true);
        if (creativeBookIcon != null) creativeBookIcon.SetActive(true);
        
        messageWindow.gameObject.SetActive(false);

        WindowManager.closeAll();
        
        if (leftJoystick != null)
        {
            leftJoystick.SetActive(false);
        }

        UICustomCursor.current.Locked = false;

        ToggleWindowBlur(true);

        didClose = true;

        // Turning the motor off and on in one call leaves it enabled, while Unity runs any
        // OnDisable and OnEnable handlers it has.
        motor.enabled = false;
        motor.enabled = true;
    }

    /// <summary>
    /// On any focus change, gained or lost, the cursor is hidden and locked again when no window is
    /// open.
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        if (!isWindowOpen())
        {
            UICustomCursor.current.Visible = false;
            UICustomCursor.current.Locked = true;
        }
    }

    /// <summary>
    /// Selects the camera look mode from "Drag", "Joy" or "Tilt". Drag uses the TouchLook
    /// components, Joy the right joystick, and Tilt the device tilt. Any other string changes
    /// nothing.
    /// </summary>
    public void Rotation(string type)
    {
        if (type == "Drag")
        {
            foreach (TouchLook look in touchLook)
            {
                look.enabled = true;
            }

            control.tiltRotation = false;
            control.joyRotation = false;
            rightJoystick.SetActive(false);

        }
        else if (type == "Joy")
        {
            rightJoystick.SetActive(true);

            foreach (TouchLook look in touchLook)
            {
                look.enabled = false;
            }

            control.tiltRotation = false;
            control.joyRotation = true;
        }
        else if (type == "Tilt")
        {
            control.joyRotation = false;

            foreach (TouchLook look in touchLook)
            {
                look.enabled = false;
            }

            control.tiltRotation = true;
            rightJoystick.SetActive(false);
        }

    }

    /// <summary>
    /// Stores the current reading as the zero point. FixedUpdate subtracts it before drawing the
    /// tilt dot.
    /// </summary>
    private void CalibrateTilt()
    {
        control.tilt.calibrate = GetCurrentAcceleration();
    }

    private void ExitToMenuWithoutSaving()
    {
        StartCoroutine(MenuNotSavingExit());
    }

    private void ExitToMenu()
    {
        StartCoroutine(MenuExit());
    }

    private void ExitToDesctop()
    {
        APaymentHelperDemo.ExitGame();
    }



    public void InventoryExit()
    {
        StartCoroutine(Exit());
    }

    /// <summary>
    /// Closes all windows, then saves the character, its prefs and the user data. Diamond data is
    /// uploaded when LDUtil reports a network and saved locally otherwise.
    /// </summary>
    public void Save()
    {
        GameMode();
        GameObject.FindWithTag("Player").BroadcastMessage("SaveCharacterData");
        CharPrefs.Current().Save();
        UserDataPrefs.GetInstance().Save();
        if (LDUtil.HasNet()) DiamondDataPrefs.GetInstance().uploadToCloud();
        else DiamondDataPrefs.GetInstance().Save();
    }

    /// <summary>
    /// Leaves for the "Menu" scene without saving: the GUI is cleared, then after one second a
    /// two-second black fade loads the scene with the progress bar.
    /// </summary>
    IEnumerator MenuNotSavingExit()
    {
        KillGUI();
        yield return new WaitForSeconds(1.0f);
        LevelLoadFade.FadeAndLoadLevel("Menu", Color.black, 2.0f, 2.0f, progressBar);
    }

    /// <summary>
    /// Sends one action report to URLs.addActionLog at most once per second. Example: reports at
    /// 10.2 s and 10.9 s, where the second is skipped (0.7 s gap), then 11.3 s is sent. The level
    /// field is sent as the LDActionLogin level plus one. The request starts when the WWW is
    /// created, and its reply is not read here.
    /// </summary>
    void AddAction()
    {
        if (lastReportTime != 0 && Time.time - lastReportTime < 1) return;
        lastReportTime = Time.time;
        WWWForm paramenters = new WWWForm();

        LDActionLogin actionLogin = new LDActionLogin();
        paramenters.AddField("userId", LDUtil.UserID);
        paramenters.AddField("uid", LDUtil.UID);
        paramenters.AddField("level", actionLogin.level + 1);
        paramenters.AddField("durationThirdPerson", actionLogin.durationThirdPerson.ToString());
        paramenters.AddField("diamonds", actionLogin.diamonds.ToString());
        paramenters.AddField("questsProgress1", actionLogin.questsProgress1.ToString());
        paramenters.AddField("questsProgress2", actionLogin.questsProgress2.ToString());
        paramenters.AddField("activity1", actionLogin.activity1.ToString());
        paramenters.AddField("activity2", actionLogin.activity2.ToString());
        paramenters.AddField("activity3", actionLogin.activity3.ToString());
        paramenters.AddField("loginTime", actionLogin.loginTime);
        paramenters.AddField("durationLastTime", (int)actionLogin.durationLastTime);
        paramenters.AddField("shareMode", 0);
        paramenters.AddField("versionCode", "234");
        paramenters.AddField("protocalVersion", "2");
        WWW www = new WWW(URLs.addActionLog, paramenters);
        UmengStatistics.UpUserLevel(actionLogin.level + 1);
    }

    /// <summary>
    /// Full exit to the menu: report play time and an action when online, save the character and
    /// prefs, clear the GUI, store or upload diamonds, stop the mine timer, then load "Menu" after
    /// one second.
    /// </summary>
    IEnumerator MenuExit()
    {
        if (LDUtil.HasNet())
        {
            ThirdTime.CalculateThirdTime();
            AddAction();
        }
        GameObject.FindWithTag("Player").BroadcastMessage("SaveCharacterData");
        CharPrefs.Current().Save();
        KillGUI();
        if (LDUtil.HasNet()) DiamondDataPrefs.GetInstance().uploadToCloud();
        else DiamondDataPrefs.GetInstance().Save();
		MysteriousMines_temp._instence.CloseTimer();
        yield return new WaitForSeconds(1.0f);
        LevelLoadFade.FadeAndLoadLevel("Menu", Color.black, 2.0f, 2.0f, progressBar);
    }

    /// <summary>
    /// Does only the online time and action report from MenuExit, without saving or changing scene.
    /// </summary>
    IEnumerator Exit()
    {
        if (LDUtil.HasNet())
        {
            ThirdTime.CalculateThirdTime();
            AddAction();
        }
        yield return null;
    }

    /// <summary>
    /// This method and the five after it each log a line and open a fixed store address through
    /// Application.OpenURL.
    /// </summary>
    private void RateApp()
    {
        Debug.Log("Sending to Google Play for light", this);
        Application.OpenURL("market://details?id=com.quavarex.blocks_light");
    }

    private void ByFull()
    {
        Debug.Log("Sending to Google Play for buy", this);
        Application.OpenURL("market://details?id=com.quavarex.blocks");
    }

    private void RateAppAmazon()
    {
        Debug.Log("Sending to Amazon for light", this);
        Application.OpenURL("http://www.amazon.com/gp/mas/dl/android?p=com.quavarex.blocks_light");
    }

    private void ByFullAmazon()
    {
        Debug.Log("Sending to Amazon for buy", this);
        Application.OpenURL("http://www.amazon.com/gp/mas/dl/android?p=com.quavarex.blocks");
    }

    private void RateAppApple()
    {
        Debug.Log("Sending to Apple for light", this);
        Application.OpenURL("itms-apps://itunes.com/apps/blockstorylite");
    }

    private void ByFullApple()
    {
        Debug.Log("Sending to Amazon for buy", this);
        Application.OpenURL("itms-apps://itunes.com/apps/blockstory");
    }

    /// <summary>
    /// On the listed desktop, editor and web platforms the cursor stands in for tilt: x = cursor y
    /// / screen height and y = 1 - cursor x / screen width. Example: the centre of a 1920x1080
    /// screen gives (0.5, 0.5, 0). Every other platform returns Input.acceleration.
    /// </summary>
    private Vector3 GetCurrentAcceleration()
    {
        RuntimePlatform p = Application.platform;
        if (p == RuntimePlatform.FlashPlayer
            || p == RuntimePlatform.LinuxPlayer
            || p == RuntimePlatform.NaCl
            || p == RuntimePlatform.OSXEditor
            || p == RuntimePlatform.OSXPlayer
            || p == RuntimePlatform.OSXWebPlayer
            || p == RuntimePlatform.WindowsEditor
            || p == RuntimePlatform.WindowsPlayer
            || p == RuntimePlatform.WindowsWebPlayer
            )
        {
            Vector3 pos = UICustomCursor.current.Position;
            return new Vector3(pos.y/Screen.height, 1-pos.x/Screen.width);
        }
        else
        {
            return Input.acceleration;
        }
    }

    public UnityEngine.GameObject tiltDot;
    /// <summary>
    /// While the control settings page is visible, the tilt dot is moved to show the calibrated,
    /// sensitivity-scaled tilt, limited to a 100-unit radius.
    /// </summary>
    void FixedUpdate()
    {
        if (controlPage == null) return;
        if (controlPage.activeInHierarchy)
        {
            Vector3 dir = GetCurrentAcceleration() - control.tilt.calibrate;


            dir *= control.tilt.sensitivity;
            

            dir.z = 0;

            // Make sure it's never more than 1 unit magnitude

            if (dir.sqrMagnitude > 1)
                dir.Normalize();

            // x and y are swapped and one is negated for display. Example: dir (0.3, 0.4) places
            // the dot at (-40, 30) and keeps its z.
            Vector3 pos = new Vector3(-dir.y * 100, dir.x * 100, tiltDot.transform.localPosition.z);

            tiltDot.transform.localPosition = pos;
        }

    }

    /// <summary>
    /// Registers the singleton and clears the UI selection. After the first frame it hides the
    /// inventory object, then takes Digger's drop loot from the object tagged DiamondMineDrop,
    /// which must exist.
    /// </summary>
    IEnumerator Start()
    {
        Instance = this;
        UICamera.selectedObject = null;
        yield return new WaitForEndOfFrame();
        inventoryGameObject.SetActive(false);


        Digger.dropChance = GameObject.FindWithTag("DiamondMineDrop").GetComponent<ItemDropLoot>();
    }

	/// <summary>
	/// Toggles the fuben panel in the same way as the other hotkey panels.
	/// </summary>
	void ShowFubenPanel()
	{
		 if (!fubenGameobject.activeInHierarchy)
        {
            KillGUI();
            Analytics.LogEvent("Show Fuben");
            fubenGameobject.SetActive(true);
        }
        else
        {
            GameMode();
        }
	}
	
	/// <summary>
	/// Needs a network connection; without one it shows a red notice for two seconds and does
	/// nothing else. Otherwise it saves the character, returns to play and then loads the mines.
	/// </summary>
	public void JinRuFuBen()
	{
		if( !LDUtil.HasNet())
		{
			Notify.Notification(T.UI("Please check your network", new object[0]), Color.red, 2.0f);
			return;
		}
		GameObject.FindWithTag("Player").BroadcastMessage("SaveCharacterData");
        CharPrefs.Current().Save();
		fubenGameobject.SetActive(false);
		GameMode();
        MysteriousMines_temp._instence.LoadMines();
	}
	
	void CloseNoBuy()
	{
		if(noBuyPanel.activeInHierarchy)
		{
			noBuyPanel.SetActive(false);
		}
	}

    /// <summary>
    /// The reference stays stored until CloseCreativeNotifyPanel clears it. PurchaseCreativeAA
    /// needs it, so it must run while the panel is open.
    /// </summary>
    public void ShowCreativeNotifyPanel(GameObject go)
    {
        creativeNotifyReference = go;
        creativeNotifyPanel.SetActive(true);
    }

    public void CloseCreativeNotifyPanel()
    {
        creativeNotifyReference = null;
        creativeNotifyPanel.SetActive(false);
    }

    /// <summary>
    /// Calls EnoughRoom on the referenced DisplayCreativeItem when LDDailyAwards.Valid is false,
    /// and AddAA when it is true.
    /// </summary>
    void PurchaseCreativeAA()
    {
        if (!LDDailyAwards.Valid)
            creativeNotifyReference.GetComponent<DisplayCreativeItem>().EnoughRoom();
        else
            creativeNotifyReference.GetComponent<DisplayCreativeItem>().AddAA();
    }
    #endregion
}
