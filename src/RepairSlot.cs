/*
 * Runs a timed repair at an anvil. Storage slot 0 holds the hammer and slot 1 the damaged item.
 * Each minutesPerTick of the matching consumable spends one hammer to restore one point. Timing is
 * mirrored into a fill bar and a speed-up purchase display, and buying the speed-up or reaching
 * the end completes the repair. On disable the start and tick times go back to storage and a
 * delayed notification is posted. On enable the state is reloaded and ticks that fell due
 * meanwhile are applied. Static delegates and MasterDatabase.anvilLocation keep one notification
 * per anvil and save the latest finish time in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syravia.MathLib;
using UnityEngine;

public class RepairItemSlot : UIStorageSlot
{
    /// <summary>
    /// Sends every change of the item slot to RepairSlot.repairItem, which starts or stops the
    /// repair.
    /// </summary>
    public RepairSlot repair;

    protected override void OnItemChanged(ItemSlot slot)
    {
        base.OnItemChanged(slot);
        repair.repairItem = observedItem;
    }
}

public class RepairSlot : UIStorageSlot
{
    public List<ConsumableItem> consumables;
    ConsumableItem consume;
    public List<string> ignoreRepair;
    public RepairItemSlot repairItemSlot;
    InvGameItem _repairItem;
    public PurchaseSpeedUpRepair speedUp;
    public RepairItemStorage storage;
    public UITimedFill timedFill;
    /// <summary>
    /// Base items resolved from ignoreRepair in Awake; these are never accepted as repair targets.
    /// </summary>
    HashSet<InvBaseItem> ignore = new HashSet<InvBaseItem>();
    /// <summary>
    /// Time at which the next single-point repair falls due.
    /// </summary>
    DateTime repairTick;

    public InvGameItem hammer
    {
        get { return storage[0].item; }
    }
    /// <summary>
    /// Setting null stops the repair, and a different base item stops the old repair first. An
    /// ignored base item clears the target instead of starting a repair.
    /// </summary>
    public InvGameItem repairItem
    {
        get{return _repairItem;}
        set
        {
            InvGameItem oldItem = _repairItem;
            InvGameItem newItem = _repairItem = value;
            if (newItem == null)
                StopRepair();
            else
            {
                if (oldItem != null && newItem.baseItem != oldItem.baseItem)
                    StopRepair();
                if (!ignore.Contains(newItem.baseItem))
                    ProcessRepair();
                else
                    _repairItem = null;
            }
        }
    }

    DateTime startTime
    {
        get { return timedFill.startTime; }
        set { timedFill.startTime = value; }
    }

    /// <summary>
    /// Also sets the speed-up display, so the bar and the purchase timer share one end.
    /// </summary>
    DateTime finalTime
    {
        get { return timedFill.finalTime; }
        set
        {
            timedFill.finalTime = value;
            speedUp.displayTime.finalTime = value;
        }
    }

    void SetTimer(bool enable)
    {
        speedUp.enabled = enable;
        timedFill.enabled = enable;
    }

    protected override void OnItemChanged(ItemSlot slot)
    {
        base.OnItemChanged(slot);
        ProcessRepair();
    }

    /// <summary>
    /// Picks the first consumable whose name equals the item's name, or null.
    /// </summary>
    void CheckConsume(InvGameItem item)
    {
        consume = null;
        if (item != null)
            foreach(ConsumableItem consumable in consumables)
                if (item.name == consumable.name)
                {
                    consume = consumable;
                    break;
                }
    }

    /// <summary>
    /// Minutes left: RepairCount ticks times minutesPerTick, so 5 points at 2 minutes each is 10.
    /// </summary>
    public double ConsumptionTime
    {
        get
        {
            if (consume != null)
                return RepairCount * consume.minutesPerTick;
            return 0;
        }
    }

    /// <summary>
    /// Points still repairable: the lesser of the hammer count and the item's damage. It is zero
    /// without a known consumable, hammer or target, or when the target's stack is full.
    /// </summary>
    public int RepairCount
    {
        get
        {
            if (consume != null)
            {
                InvGameItem h = hammer;
                if (h != null && h.count > 0 && repairItem != null && !repairItem.filledStack)
                    return Mathf.Min(h.count, repairItem .damage);
            }
            return 0;
        }
    }

    /// <summary>
    /// Moves up to count units from the hammer stack into the item's count, capped at the damage.
    /// With damage 3, Repair(5) spends 3 hammers and adds 3.
    /// </summary>
    public void Repair(int count)
    {
        int damage = repairItem.damage;
        if (damage > 0)
        {
            InvGameItem h = hammer;
            if (h == null)
                return;
            if (damage >= count)
            {
                h.count -= count;
                repairItem.count += count;
            }
            else
            {
                h.count -= damage;
                repairItem.count += damage;
            }
        }
        else
            Debug.LogWarning("REPAIR: Attempted to repair when item is not damaged");
    }

    /// <summary>
    /// Applies every point possible at once and sets all timer times to now.
    /// </summary>
    public void RepairFull()
    {
        Repair(RepairCount);
        ResetTimer();
        OnComplete();
    }

    void ResetTimer()
    {
        startTime = DateTime.Now;
        repairTick = DateTime.Now;
        finalTime = DateTime.Now;
    }

    #region Location
    /// <summary>
    /// Shared by every instance; chooses whose storage and notification the slot loads and writes.
    /// </summary>
    public static Vector3i location;

    /// <summary>
    /// Assigned in OnEnable; PostNotification and StopNotification call these, so OnEnable must
    /// have run first.
    /// </summary>
    static Action<Vector3i, Notify.DelayedMessage> AddLocation;
    static Action<Vector3i> RemoveLocation;
    static Action AddCraftTime;
    static Action RemoveCraftTime;
        
    /// <summary>
    /// Loads the anvil at location, withdraws its finish time, clears the target and saves through
    /// OnDisable.
    /// </summary>
    public void CalculateDrop()
    {
        OnEnable();
        RemoveCraftTime();
        repairItem = null;
        OnDisable();
    }
    /// <summary>
    /// Loads the anvil and posts a notification when it has a target; OnDisable is not called here.
    /// </summary>
    public void CalculateNotification()
    {
        OnEnable();
        if (repairItem != null)
            PostNotification();
    }
    #endregion

    /// <summary>
    /// Resolves the names to base items and skips unknown or duplicate names with a warning. The
    /// list is then set to null.
    /// </summary>
    void Awake()
    {
        if (ignoreRepair.Count > 0)
        {
            foreach (string name in ignoreRepair)
            {
                InvBaseItem item = InvDatabase.FindByName(name);
                if (item != null)
                {
                    if (item.durability == 1)
                        Debug.LogWarning("Ignore repiar item has no durability: " + item.name);
                    if (!ignore.Add(item))
                        Debug.LogWarning("Duplicate item added to ignore repair list", gameObject);
                }
                else
                    Debug.LogWarning("Item to ignore does not exist", gameObject);
            }
            ignoreRepair = null;
        }
    }

    /// <summary>
    /// Stays false while OnEnable restores state, so ProcessRepair calls from slot changes during
    /// loading do nothing.
    /// </summary>
    bool didInit = false;

    void OnEnable()
    {
        didInit = false;
        storage.LoadData(location);
        Notify.location = location;
        AddLocation = MasterDatabase.instance.AddAnvil;
        RemoveLocation = MasterDatabase.instance.RemoveAnvil;
        AddCraftTime = AddRepairTime;
        RemoveCraftTime = RemoveRepairTime;
        // CalculateDrop and CalculateNotification call this directly, so the handlers are taken
        // off first and never added twice.
        speedUp.OnPurchase -= OnPurchase;
        timedFill.OnComplete -= OnComplete;
        speedUp.OnPurchase += OnPurchase;
        timedFill.OnComplete += OnComplete;
        speedUp.Activate();
        repairItem = storage[1].item;
        if (repairItem != null && repairItem.count <= 0)
            repairItem = null;
        startTime = storage.start;
        repairTick = storage.tick;
        CheckConsume(hammer);
        CalculateRepairTime();
        // With a consumable and a damaged target, a future finish time restarts the timer and
        // replays overdue ticks one at a time. A past finish time applies the whole repair at
        // once. Any other state stops the repair.
        if (consume != null && repairItem != null && repairItem.damage > 0)
            if (finalTime > DateTime.Now)
            {
                SetTimer(true);
                while (repairTick < DateTime.Now && repairItem.damage > 0)
                    ActivateRepairTick();
                CalculateCost();
                RemoveCraftTime();
            }
            else
                RepairFull();
        else
            StopRepair();
        didInit = true;
    }

    /// <summary>
    /// Saves startTime and repairTick into storage and schedules a notification for a repair still
    /// under way.
    /// </summary>
    void OnDisable()
    {
        speedUp.OnPurchase -= OnPurchase;
        timedFill.OnComplete -= OnComplete;
        speedUp.Deactivate();
        storage.start = startTime;
        storage.tick = repairTick;
        if (repairItem != null)
            PostNotification();
    }

    /// <summary>
    /// Moves the due time one period forward before repairing, so the loop in OnEnable ends once
    /// repairTick passes now.
    /// </summary>
    void ActivateRepairTick()
    {
        repairTick = repairTick.AddMinutes(consume.minutesPerTick);
        Repair(1);
    }

    /// <summary>
    /// Applies at most one tick per frame, then refreshes the speed-up price.
    /// </summary>
    void Update()
    {
        if (RepairCount <= 0)
            return;
        if (repairTick < DateTime.Now)
        {
            ActivateRepairTick();
            CalculateCost();
        }
    }

    /// <summary>
    /// Price follows the damaged fraction: price 100, damage 25 and durability 50 cost 50.
    /// </summary>
    void CalculateCost()
    {
        speedUp.cost = repairItem.price * (repairItem.damage / (double)repairItem.durability);
    }

    /// <summary>
    /// With repairTick 10:05, a 5-minute period and 3 points left, finalTime is 10:00 plus 15
    /// minutes, 10:15. With nothing left it equals startTime.
    /// </summary>
    void CalculateRepairTime()
    {
        if (repairItem != null)
        {
            Debug.Log("startTime = " + startTime.ToString());
            // Measured from the last tick applied (the next tick less one period), not from now or
            // from startTime, so reopening neither restarts the wait nor counts applied ticks again.
            finalTime = (ConsumptionTime > 0 ? repairTick.AddMinutes(-consume.minutesPerTick) : startTime).AddMinutes(ConsumptionTime);
            CalculateCost();
            Debug.Log("finalTime = " + finalTime.ToString());
        }
    }

    /// <summary>
    /// Hides the timers, sets both times to now and withdraws this anvil's notification.
    /// </summary>
    void StopRepair()
    {
        SetTimer(false);
        startTime = DateTime.Now;
        finalTime = DateTime.Now;
        StopNotification();
    }

    void StopNotification()
    {
        RemoveCraftTime();
        RemoveLocation(location);
    }

    /// <summary>
    /// Re-reads the consumable from the hammer slot and restarts when it changed. A running timer
    /// keeps its times; otherwise the start is now and the first tick one period later. The anvil's
    /// notification is withdrawn while the slot is open.
    /// </summary>
    public void ProcessRepair()
    {
        if (!didInit)
            return;

        ConsumableItem old = consume;
        CheckConsume(hammer);
        if (consume != old)
            StopRepair();
        double time = ConsumptionTime;
        if (time > 0)
        {
            if (!speedUp.enabled)
            {
                SetTimer(true);
                startTime = DateTime.Now;
                repairTick = startTime.AddMinutes(consume.minutesPerTick);
            }
            CalculateRepairTime();
            StopNotification();
        }
        else
        {
            StopRepair();
        }
    }

    /// <summary>
    /// Schedules a green five-second message at finalTime and stores it under this location; a
    /// finished repair only removes the location.
    /// </summary>
    void PostNotification()
    {
        CalculateRepairTime();
        if (finalTime > DateTime.Now)
        {
            Notify.DelayedMessage newMessage = Notify.DelayedNotification(finalTime, "Finished repairing...\n" + repairItem.name + "\nLocation: " + Notify.location.ToString(), Color.green, 5);
            AddLocation(location, newMessage);
            AddCraftTime();
        }
        else
            RemoveLocation(location);
    }

    /// <summary>
    /// Returns the latest time key in Notify.message among the given messages, skipping any not
    /// found there; DateTime.MinValue when none are found.
    /// </summary>
    DateTime FindFinalTime(Dictionary<Vector3i, Notify.DelayedMessage>.ValueCollection messages)
    {
        DateTime time = DateTime.MinValue;
        int index;
        foreach (Notify.DelayedMessage m in messages)
        {
            index = Notify.message.IndexOfValue(m);
            if (index < 0 || index >= Notify.message.Count)
                continue;
            var entry = Notify.message.ElementAt(index);
            if (entry.Key > time)
                time = entry.Key;
        }
        return time;
    }

    void AddRepairTime()
    {
        DateTime time = FindFinalTime(MasterDatabase.anvilLocation.Values);
        Debug.Log("REPAIR: Notification; " + WorldManager.loadedWorldName + " Anvil; Final = " + time.ToString());
        PlayerPrefs.SetString(WorldManager.loadedWorldName + "Anvil", time.ToString());
    }
		
    /// <summary>
    /// Removes this location's delayed message, then saves the latest finish time among the
    /// remaining anvils, or deletes the key when none remain.
    /// </summary>
    void RemoveRepairTime()
    {
        Notify.DelayedMessage message;
        if (MasterDatabase.anvilLocation.TryGetValue(location, out message))
        {
            Notify.RemoveDelayedNotification(message);
            MasterDatabase.anvilLocation.Remove(location);
        }
        if (MasterDatabase.anvilLocation.Count > 0)
        {
            DateTime time = FindFinalTime(MasterDatabase.anvilLocation.Values);
            Debug.Log("REPAIR: Notification; " + WorldManager.loadedWorldName + " Anvil; Final = " + time.ToString());
            PlayerPrefs.SetString(WorldManager.loadedWorldName + "Anvil", time.ToString());
        }
        else
            PlayerPrefs.DeleteKey(WorldManager.loadedWorldName + "Anvil");
    }

    void OnComplete()
    {
        Debug.Log("REPAIR: Complete");
        StopRepair();
    }

    void OnPurchase()
    {
        Debug.Log("REPAIR: Purchase");
        RepairFull();
    }

    /// <summary>
    /// A consumable name and the minutes one unit repairs; minutesPerTick is read-only and defaults
    /// to 1.
    /// </summary>
    [Serializable]
    public class ConsumableItem
    {
        public string name;
        public double _minutesPerTick = 1;

        public double minutesPerTick
        {
            get { return _minutesPerTick; }
        }
    }
}
