/*
 * Shows storage rows according to how much storage is unlocked. When the panel opens, it also
 * places drag hints on the quick slots for the items the current quest step needs. OnEnable runs
 * Refresh, then clears the one-shot hint flag kept on Quest, then places hints from the current
 * quest. StorageRow pairs a row object with the unlock size at which it appears.
 */
using System;
using UnityEngine;


public class StorageLockedRows : MonoBehaviour
{
    public InventoryStorage storage;
    public Experience xp;
    public PetExperience petXp;

    public StorageRow[] storageRows;

    private Quest quest;

    private void OnEnable()
    {
        Refresh();
        hideGZTHand();

        checkHandPos();
    }

    public void Refresh()
    {
        foreach (StorageRow row in storageRows)
        {
            // This tests equality, not at-least. With rows of unlockSize 1, 2 and 3 and
            // storage.unlocked at 2, only the second row is active.
            bool didUnlock = storage.unlocked == row.unlockSize;
            row.row.SetActive(didUnlock);
        }
    }

    private void hideGZTHand()
    {
        // HideGongzuotaiHand is a one-shot request. It is cleared after the three quick-slot hints
        // are hidden, so later openings leave them alone.
        if (Quest.HideGongzuotaiHand && Inventory.Instance.Hand_QuickSlots)
        {

            Inventory.Instance.startLoopShowHand(false);

            Inventory.Instance.Hand_QuickSlots.SetActive(false);
            Inventory.Instance.Hand_QuickSlots2.SetActive(false);
            Inventory.Instance.Hand_QuickSlots3.SetActive(false);

            Quest.HideGongzuotaiHand = false;

        }
    }

    private void checkHandPos()
    {
        quest = Quest.curQuest;

        if (quest == null)
        {
            Debug.Log("quest is null !!");
            return;
        }

        // Hints are placed only during the Tutorial and Dragon Master quests, and only when the
        // first quick-slot hint object exists.
        if (!quest.title.Equals("Tutorial") && !quest.title.Equals("Dragon Master"))
        {
            return;
        }

        if (!Inventory.Instance.Hand_QuickSlots)
        {
            return;
        }


        //制作引导
        if (quest.StepID.Equals("craft_plank")
                   || quest.StepID.Equals("craft_stick")
                   || quest.StepID.Equals("ask_table2")
                   || quest.StepID.Equals("ask_torch2")
                   || quest.StepID.Equals("end_sword")
                   || quest.StepID.Equals("ask_sword3")
                   )
        {
            // These steps use a downward drag hint instead of item hints, so the item checks below
            // are skipped.
            quest.dragDown();
            return;
        }


        string item1 = quest.questItem1;
        string item2 = quest.questItem2;
        string item3 = quest.questItem3;

        // "nothing" marks an empty quest slot. Each filled slot gets a drag hint, and some steps
        // replace the item and amount, such as Stone with 3 for ask_sword2.
        if (!item1.Equals("nothing"))
        {
            if (quest.StepID.Equals("ask_sword2"))
            {
                quest.dragFromTo("Stone", 3);
            }
            else if (quest.StepID.Equals("food3"))
            {
                quest.dragFromTo("Apple", 4);
            }
            else
            {
                quest.dragFromTo(item1, 1);
            }

            // The first quick-slot hint stays visible for set_wood and food3; for other steps it
            // is hidden once the drag hint is placed.
            if (!quest.StepID.Equals("set_wood") && !quest.StepID.Equals("food3"))
            {
                Inventory.Instance.Hand_QuickSlots.SetActive(false);
            }
        }

        if (!item2.Equals("nothing"))
        {
            if (quest.StepID.Equals("ask_sword2"))
            {
                quest.dragFromTo2("Stick", 3);
            }
            else
            {
                quest.dragFromTo2(item2, 2);
            }
            Inventory.Instance.Hand_QuickSlots2.SetActive(false);
        }

        if (!item3.Equals("nothing"))
        {
            quest.dragFromTo3(item3, 3);
            Inventory.Instance.Hand_QuickSlots3.SetActive(false);
        }
    }

    [Serializable]
    public class StorageRow
    {
        public GameObject row;
        public int unlockSize;

        public GameObject levelRow;
        public UILabel levelLabel;
        public int unlockLevel;
    }
}
