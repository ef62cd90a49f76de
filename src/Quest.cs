/*
 * Runs one quest built from parsed XML. The constructor fills the step dictionary and picks the
 * current step from the per-character save, where the saved value is a step id and "#end" marks a
 * finished quest. Coroutines started on the QuestManager singleton then load completion
 * dependencies, check availability a couple of frames later, resume a saved quest and, for
 * dailies, restart a finished quest after midnight. Advance moves between steps: it reports
 * analytics, switches currentStep, saves or completes, then applies fixed tutorial side effects
 * keyed on title and the new step id. Those effects drive the dragFromTo family, which tweens hint
 * hands from inventory slots to crafting targets, and dragDown, which resets them.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Syravia.Terrain;
using Syravia.Terrain.chunk;
using Syravia.MathLib;


public class Quest {
	/// <summary>
	/// Steps keyed by step id. "#start" must exist for a fresh start or Restart. The constructor
	/// adds an automatic "#end" when the XML defines none, so lookups of "#end" always find a step.
	/// </summary>
	protected Dictionary<string,QuestStep> steps = new Dictionary<string,QuestStep>();
	public string npc;
	public string title;
	/// <summary>
	/// Completion conditions built by LoadDependencies one frame after construction. The list stays
	/// null when the XML lists none, or when a mid-quest or finished save skipped loading them, and
	/// IsAvailable then treats the quest as unlocked.
	/// </summary>
	public List<QuestComplete> dependency;
	/// <summary>
	/// isActive is set by Start and cleared only by Restart. _CheckAvailable reads it so a running
	/// quest is not started twice.
	/// </summary>
	public bool isDaily, isActive;
    public bool custom;  //True of this is a custom made quest not defined in XML files
	//Current Step
	protected QuestStep currentStep;
	/// <summary>
	/// Id of the step the player is on. The tutorial branches in Advance read it after the switch,
	/// so they see the target step.
	/// </summary>
	public string StepID {
		get { return currentStep.id; }
	}
	//Save the current step once advance
	public bool saveProgress;

    private bool isOpenIOSComment = false;

    // Count the number of times completed for daily quests
    public int timesCompleted;

    /// <summary>
    /// Set when a dragFromTo search matched in the first or second storage; getObj2 and getObj3 do
    /// the same for the second and third hands. These flags are static, so every Quest instance
    /// shares them.
    /// </summary>
    public static bool getObj;
    /// <summary>
    /// Taken from the parent of the inventory hand object on each dragFromTo call. dragFromTo2,
    /// dragFromTo3 and dragDown park their hands under whatever value it holds, and every Advance
    /// branch that uses the later ones calls dragFromTo first.
    /// </summary>
    private Transform hand_parent;
    /// <summary>
    /// needHideFrame turns true when a hint lights a quick slot Frame and false in dragDown.
    /// </summary>
    public static bool needHideFrame;
    public static bool needShowHand;
    public static bool needHideArrow;
    public static bool HideGongzuotaiHand;
    public static bool getObj2;
    public static bool getObj3;
    /// <summary>
    /// Names of the items the three hints point at. "nothing" means no hint, and dragDown writes
    /// that value back.
    /// </summary>
    public string questItem1 = "nothing";
    public string questItem2 = "nothing";
    public string questItem3 = "nothing";
    /// <summary>
    /// Slot indices from the last searches, with -1 meaning none. dragDown uses them to turn off
    /// the matching quick slot frames.
    /// </summary>
    private int getObjIndex = -1;
    private int getObjIndex2 = -1;
    private int getObjIndex3 = -1;

	// Use this for initialization
	public Quest(QuestXml questXml) {
		//standard shortcut
		npc = questXml.npc;
		title = questXml.title;
		QuestManager qm = QuestManager.instance;
		//Check if the quest has previous progress saved
		string saved = null;

		// The key holds the step id reached so far. The empty default means the quest was never
		// started.
		saved = CharPrefs.Current().GetString("Quest: " + title, string.Empty);
		//daily quest
		isDaily = questXml.daily != null;
		// Dailies always reparse with dependencies, even when saved as "#end", because they
		// repeat. A non-daily saved as "#end" skips parsing entirely. Its steps then hold only the
		// automatic end step added below, TryGetValue finds that step, and timesCompleted becomes
		// 1.
		if(isDaily) {
			timesCompleted=CharPrefs.Current().GetInt("Quest Complete: "+title,0);
			ParseSteps(questXml,true);
		}else if(saved!="#end") {
			//has not ended, nothing saved case will start the quest
			bool nothingSaved=string.IsNullOrEmpty(saved);
			// Dependencies load only on a fresh start or a
			// save of "#start"; a mid-quest save parses the steps without loading them.
			ParseSteps(questXml,nothingSaved || (!nothingSaved && saved=="#start"));
		}
		//there is no end step, add a automatic one
		if(!steps.ContainsKey("#end"))
			steps["#end"]=QuestStep.CreateEnd(this);
		//create first step from save, default "start" my
		if(string.IsNullOrEmpty(saved) || saved=="#start") {
			//firs time doing the quest
			currentStep=steps["#start"];
			// On a fresh start, saveProgress is turned on here only when the XML sets nojournal.
			if(questXml.nojournal!=null)
				saveProgress=true;
		}else {
			//not starting the quest fresh
			if(!steps.TryGetValue(saved, out currentStep))
				currentStep=steps["#start"];
			//not showing intro, activating save progress when requred
			currentStep.showIntro=false;
			//if not ended
			if(saved!="#end") {
				// When resuming mid-quest the test is reversed: journal quests keep saveProgress
				// true and are added to the active list by LoadActive, while nojournal quests
				// start without being listed. LoadActive then forces saveProgress on for both.
				saveProgress=questXml.nojournal==null;
				qm.StartCoroutine(LoadActive());
			}else if(!isDaily)
				timesCompleted=1;
			//start again this step, to show the latest save
			currentStep.ShowPersists();
		}
		// Runs for every quest, finished ones included. IsAvailable rejects any quest whose
		// current step is "#end".
		CheckAvailable();
		//daily quests need checking for the if one day
		if(isDaily)
			qm.StartCoroutine(CheckDaily());
	}
	//Re parse and restart
	private void ParseSteps(QuestXml questXml,bool loadDependencies) {
		// Called at most once, from the constructor. CreateStep ignores repeated ids, so calling
		// this again would not replace existing steps.
		QuestManager qm = QuestManager.instance;
		//load dependecies if any and first try or daily case
		if(questXml.completes != null && loadDependencies)
			qm.StartCoroutine(LoadDependencies(questXml.completes));
		//parse quest steps
		if(questXml.steps != null)
			foreach(QuestXml.Step step in questXml.steps) step.Create(this);
	}
	//Restart the quest completely as if nothing happened
	public void Restart() {
		// Clearing isActive lets the next availability check start the quest again. Dependency
		// objects are left untouched.
		isActive = false;
		//Reset the stepsd
		currentStep = steps ["#start"];
		foreach (QuestStep step in steps.Values) step.Restart ();
	}
	//check for daily every new day
	IEnumerator CheckDaily() {
		//last said day
		string daily=CharPrefs.Current().GetString("Daily: "+title,null);
		// The last completion date is read only once. If none is stored, today is assumed, so a
		// finished daily is not reset until the next midnight passes.
		DateTime lastDay;
		if(string.IsNullOrEmpty(daily))
			lastDay=DateTime.Now;
		else
			lastDay=DateTime.Parse(daily);
		// Checks once right away, then sleeps until one second after the next local midnight.
		// Example: at 23:59:30, tomorrow minus now is 30 seconds, so the wait is 31 seconds.
		// lastDay is never refreshed, so any later day counts as new. The "#end" test keeps an
		// unfinished daily from being reset.
		while(true) {
			//if current day is contrary than last saved check is completed as finished
			if(DateTime.Now.Date!=lastDay.Date && "#end"==currentStep.id)
				Restart();
			//not ths day calculate how much to wait
			DateTime now=DateTime.Now;
			DateTime tomorow=now.Date.AddDays(1);
			TimeSpan diff=(tomorow-now);
			float secs=(float)diff.TotalSeconds;
			yield return new WaitForSeconds(secs+1);
		}
	}

	//Parse XML
	public void CreateStep(QuestXml.Step stepXml) {
		// The first definition wins: an id seen again is ignored instead of replacing the existing
		// step.
		if(!steps.ContainsKey(stepXml.id))
			steps[stepXml.id] = new QuestStep(stepXml,this);
	}
	//Activate the quest if saved at wait for steps to be done completely
	IEnumerator LoadActive() {
		//wait for a couple frames for town to be in place
		yield return new WaitForEndOfFrame();
		// Two end-of-frame waits let the scene be set up first. The constructor's saveProgress
		// decides whether the quest is listed as active; it is then forced true so later advances
		// save.
		yield return new WaitForEndOfFrame();
		//add to active list
		if(saveProgress)
			QuestManager.instance.AddActiveQuest(this);
		//quest not available, but saving progress from now if needed
		saveProgress=true;
		//start quest
		Start();
	}
	/// <summary>
	/// Tears down the dependency conditions first, then every step.
	/// </summary>
	public void OnDestroy() {
		//destroy all quest stuff
		if(dependency!=null)
			foreach(QuestComplete d in dependency) d.OnDestroy();
		foreach(KeyValuePair<string,QuestStep> kv in steps)
			kv.Value.OnDestroy();
	}
    //Async available quest check for dependencies
	public void CheckAvailable() {
		// Started on the QuestManager because Quest is a plain class with no coroutine runner of
		// its own.
		QuestManager.instance.StartCoroutine(_CheckAvailable());
	}
	private IEnumerator _CheckAvailable() {
		//wait for a couple frames for town to be in place
		yield return new WaitForEndOfFrame();
		// The second wait matters when both coroutines start from the constructor.
		// LoadDependencies builds the list after the first end-of-frame, so by the second one
		// IsAvailable can see it.
		yield return new WaitForEndOfFrame();
		//if is not active and should be, start the quest
		if(!isActive && IsAvailable()) 
		{
			// Dependencies are activated only after the quest itself starts, and only on this
			// inactive-to-active transition.
			Start();
			//activate dependencies
			if(dependency != null)
				foreach(QuestComplete depends in dependency) depends.Activate();
		}
	}
	//Load the dependencies
	IEnumerator LoadDependencies(QuestXml.Complete[] completes) {
		//wait for a couple frames for town to be in place
		yield return new WaitForEndOfFrame();
		//create and first start dependencies this is needed for chains
		dependency=new  List<QuestComplete>();
		// Creation and start run as two separate passes, so every condition exists before the
		// first one's Start runs.
		foreach(QuestXml.Complete complete in completes)
			dependency.Add(QuestComplete.Create(complete, this));
		foreach(QuestComplete depends in dependency) depends.Start();
	} 
	//Quest is available when all dependecies are true, is not active and is not complete
	public bool IsAvailable() {
		// The checks run in order. A finished quest is never available. An active quest, or one
		// without a dependency list, is always available. Otherwise every condition's Verify must
		// pass, and the first failure returns false.
		if(IsComplete()) return false;
        if (dependency != null && !isActive)
        {
            foreach (QuestComplete depends in dependency)
            {
                if (!depends.Verify())
                {
                    return false;
                }
            }
        }
        return true;
	}
	//Save the current step without saving 
	public void SaveStep() {
		// Writes under the same key the constructor reads. Save adds the CharPrefs.Save call after
		// this write.
		CharPrefs.Current().SetString ("Quest: " + title, currentStep.id);
	}
	public void Save() {
		SaveStep ();
		CharPrefs.Current().Save();
	}

	//how this quest is seen on journal
	public string GetTitle() {
		return T.translate(Helper.ParseEnum<SheetTitle>(npc),title);
	}
    
    /// <summary>
    /// Set at the end of each Advance call that gets past the window checks, so it holds the quest
    /// that advanced last.
    /// </summary>
    public static Quest curQuest = null;

	//Prefab infos
	public void CreateInfo(GameObject parent=null) {
		currentStep.CreateInfo (parent);
    }

	//Verify current quest step
	public bool Verify() {
        return currentStep.Verify ();
    }
	/// <summary>
	/// Marks the quest active before starting the step, so availability checks made during the step
	/// start already see it as active.
	/// </summary>
	public void Start() {
		isActive = true;
		currentStep.Start ();
	}
		
	public void Activate() {
		currentStep.Activate ();
	}
		
    /// <summary>
    /// Moves to the entry after the current step in the dictionary's enumeration order. If the
    /// current step is last, or is not found, nothing happens.
    /// </summary>
    public void AdvanceNext()
    {
        bool passedCurrent = false;
        foreach (KeyValuePair<string, QuestStep> kv in steps)
        {
            if (passedCurrent)
            {
                Advance(kv.Value.id);
                break;
            }
            if (kv.Value.id.Equals(currentStep.id))
            {
                passedCurrent = true;
            }
        }
    }
	//before going on activate the time for analitics
	public void Advance(string to) {
		//skip empty
		if(string.IsNullOrEmpty(to)) return;
        
		QuestManager qm = QuestManager.instance;
		// The target "#close" never moves the quest. It only closes the panel, when the panel is
		// open for this quest.
		bool closing = to == "#close";
        // Analytics mark the current step as finished and the target as begun before the step
        // lookup runs. A target id that does not exist is therefore still reported as begun.
        if (!closing)
        {
            LDReYun.GameQuest(title + ": id= " + StepID, "c", npc);
            LDReYun.GameQuest(title + ": id= " + to, "a", npc);
            UmengStatistics.FinishQuest(title + "_" + StepID);
            UmengStatistics.StartQuest(title + "_" + to);
        }
		//clear cached prefabs
		qm.ClearPrefabs();
		//invalid step operation when window closed or not jumped to end of quest
		if ((qm.WindowOpen() || closing))
        {
            // Only the closing case gets here with the window shut, and it returns without doing
            // anything. With the window open, a closing call closes the panel if it belongs to
            // this quest and returns. Any other target falls through to the step change. Example:
            // Advance("x") with the window closed skips this block entirely.
            if (!qm.WindowOpen())
            {
                return;
            }
            if (closing)
            {
                if (qm.currentQuest == this)
                {
                    qm.ClosePanel();
                }
                return;
            }
        }

        // A known id becomes current once the old step's persisted display is cleared. An unknown
        // id other than "#undef" keeps currentStep as it is but saves it when saveProgress is on.
        // After either path, "#end" completes the quest through the manager, and any other target
        // makes the manager recheck availability.
        if (steps.ContainsKey(to))
        {
			//clear current quest step persist so can show the next step persist
            currentStep.ClearPersist();
			currentStep=steps[to];
			currentStep.Start();
            // Logged after the switch, so StepID is already the new id.
            Analytics.LogEvent(title + " @ " + StepID);

			//activate here if the quest window is not open and not shown
			if(!qm.closeWindow && qm.currentQuest==this)
				currentStep.Activate();
			else
				//show persists
				currentStep.ShowPersists();
		}
		else if(to!="#undef") {
			//if there is any steps but failed to progress save and make avaialble for the player
			if(saveProgress)	Save();
		}
		//progress to next step if complete, advance to #end is complete flag too
		if(to=="#end")
			qm.CompleteQuest(this);
		else
		    //recheck for available quests
			qm.CheckAvailable();
        curQuest = this;

        

        Debug.Log("GetCoal is : "+playerPrefManager.getBoolData(PlayerPrefEnums.PlayerPref_GetCoal)+ " | "+StepID);

        // The blocks below key on title and the step now current. Within each if/else-if chain
        // only the first match runs. The chains are independent, so one step can both change the
        // arrows and start a hand hint.
        if (title.Equals("Tutorial") && StepID.Equals("ask_break2"))
        {
            // Entering this step clears the saved GetCoal flag and the cave spawn flag, and points
            // both arrow objects at the same fixed position.
            playerPrefManager.saveBoolData(PlayerPrefEnums.PlayerPref_GetCoal, false);
            XinShouCunCaveSpawn.questCoal = false;
            LDQuestArrow.Instance.SetTargetPos(new Vector3(16.5f, 3.5f, 12f));
            LDChangAn.Instance.SetTargetPos(new Vector3(16.5f, 3.5f, 12f));

        }
        else if (title.Equals("Tutorial") && StepID.Equals("ask_bark"))
        {
            LDQuestArrow.Instance.SetTargetPos(new Vector3(16f, 3f, 26f));
            LDChangAn.Instance.SetTargetPos(new Vector3(16.5f, 3f, 26.5f));
        }

        else if (title.Equals("Tutorial") && StepID.Equals("get_coal1"))
        {
            LDQuestArrow.Instance.SetTargetPos(new Vector3(47.5f, -4.5f, 45.5f));
            LDChangAn.Instance.SetTargetPos(new Vector3(47.5f, -4.5f, 45.5f));
        }
        else if (title.Equals("Tutorial") && StepID.Equals("talk_sword"))
        {
            LDQuestArrow.Instance.SetTargetPos(new Vector3(12.5f, 1.5f, 24.5f));
            LDChangAn.Instance.SetTargetPos(new Vector3(12.5f, 1.5f, 24.5f));
        }
        else if (title.Equals("Dragon Master") && StepID.Equals("ask_dark3"))
        {
            // needHideArrow is set here and cleared again at go_home and finish. Only the quest
            // arrow gets a new target at this step.
            needHideArrow = true;
            LDQuestArrow.Instance.SetTargetPos(new Vector3(50f, 0f, 50f));
            XinShouCunCaveSpawn.questCoal = true;
        }
        
        else if (title.Equals("Tutorial") && StepID.Equals("end_move") ||
           title.Equals("Tutorial") && StepID.Equals("talk_plank")  ||
           title.Equals("Tutorial") && StepID.Equals("ask_sword1") ||
           title.Equals("Dragon Master") && StepID.Equals("ask_dark3~end"))
        {
            // These steps hide both arrow objects without changing their targets.
            LDQuestArrow.Instance.showArrow(false);
            LDChangAn.Instance.showArrow(false);
        }
        else if (title.Equals("Tutorial") && StepID.Equals("go_home"))
        {
            needHideArrow = false;
            LDQuestArrow.Instance.showArrow(false);
            LDChangAn.Instance.showArrow(false);
            // go_home reverses ask_break2 by setting the GetCoal flag and the cave spawn flag back
            // to true.
            playerPrefManager.saveBoolData(PlayerPrefEnums.PlayerPref_GetCoal, true);
            XinShouCunCaveSpawn.questCoal = true;
        }
    
    

        // In the hand hints, pos picks the crafting target, and the second and third hands are
        // used for recipes that need several items. Example: ask_sword2 points hands one and three
        // at Stone and hand two at Stick, all with target 3 on the craft table.
        if (title.Equals("Tutorial") && StepID.Equals("set_wood"))
        {
            dragFromTo("Bark", 1);
        }
        else if (title.Equals("Tutorial") && StepID.Equals("set_plank"))
        {
            dragFromTo("Plank", 1);
            dragFromTo2("Plank", 2);
            Inventory.Instance.startLoopShowHand(true);
        }

        else if (title.Equals("Tutorial") && StepID.Equals("ask_table"))
        { 
        }
        else if (title.Equals("Tutorial") && StepID.Equals("ask_torch"))
        {
            dragFromTo("Coal Ore", 1);
            dragFromTo2("Stick", 2);
            Inventory.Instance.startLoopShowHand(true);
          
        }
        else if (title.Equals("Tutorial") && StepID.Equals("ask_sword2"))
        {
            dragFromTo("Stone", 3);
            dragFromTo3("Stone", 3);
            dragFromTo2("Stick", 3);
            Inventory.Instance.startLoopShowHand(true);

        }
        else if (title.Equals("Mining Master") && StepID.Equals("ask_pickaxe"))
        {
            // Needs an object tagged Inventory that carries an InventoryCollector.
            GameObject inventoryObject = GameObject.FindGameObjectWithTag("Inventory");
            InventoryCollector invColle = inventoryObject.GetComponent<InventoryCollector>();
            invColle.Collect("Craft Table", 0, 1);
        }

        else if (title.Equals("Tutorial") && StepID.Equals("craft_plank") ||
           title.Equals("Tutorial") && StepID.Equals("craft_stick") ||
           title.Equals("Tutorial") && StepID.Equals("ask_table2") ||
           title.Equals("Tutorial") && StepID.Equals("ask_torch2") ||
           title.Equals("Tutorial") && StepID.Equals("end_sword"))
        {
            // These steps end a hint: the looping hand stops, and dragDown hides all three hands
            // and their slot frames.
            Inventory.Instance.startLoopShowHand(false);
            dragDown();
        }
        
        if (title.Equals("Tutorial") && StepID.Equals("ask_sword3"))
        {
            // Does the same reset as above and also sets the static HideGongzuotaiHand flag.
            HideGongzuotaiHand = true;
            Inventory.Instance.startLoopShowHand(false);
            dragDown();

        }




        if (title.Equals("Dragon Master") && StepID.Equals("food"))
        {
            LDQuestArrow.Instance.SetTargetPos(new Vector3(14.5f, 4.5f, 26.5f));
            LDChangAn.Instance.SetTargetPos(new Vector3(14.5f, 4.5f, 26.5f));
    
        }
        else if (title.Equals("Dragon Master") && StepID.Equals("food2"))
        {
            LDQuestArrow.Instance.showArrow(false);
            LDChangAn.Instance.showArrow(false);
        }        
        else if (title.Equals("Dragon Master") && StepID.Equals("food3"))
        {
            // Target 4 is the throw gesture. dragFromTo also shows throwApple next to the hand,
            // and needShowHand stays on until finish.
            dragFromTo("Apple", 4);
            needShowHand = true;
        }
        else if (title.Equals("Dragon Master") && StepID.Equals("finish"))
        {
            // finish ends the guided sequence. Flags are cleared, dragDown resets the hints, and
            // the apple, all three hands and both arrow objects are passed to DestoryObj.
            Inventory.Instance.throwApple.SetActive(false);
            needShowHand = false;
            needHideArrow = false;
            Inventory.Instance.startLoopShowHand(false);
            dragDown();
            Inventory.Instance.DestoryObj(Inventory.Instance.throwApple);
            Inventory.Instance.DestoryObj(Inventory.Instance.Hand_QuickSlots);
            Inventory.Instance.DestoryObj(Inventory.Instance.Hand_QuickSlots2);
            Inventory.Instance.DestoryObj(Inventory.Instance.Hand_QuickSlots3);
            Inventory.Instance.DestoryObj(LDQuestArrow.Instance.gameObject);
            Inventory.Instance.DestoryObj(LDChangAn.Instance.gameObject);
            Debug.Log("new player quest is over!");
        }
	}
    /// <summary>
    /// Shows the inventory hand object only while the inventory is closed.
    /// </summary>
    private void showHand()
    {

        if (!Inventory.Instance.IsOpenInv)
        {

            Inventory.Instance.Hand_InvSlots.SetActive(true);
        }
    }
    /// <summary>
    /// Points the first hint hand from the slot holding strObj to a target chosen by pos. Values 1
    /// and 2 offset from Hecheng, 3 uses the craft table, and 4 is a throw path with the apple. It
    /// records the slot index, item name and found flag, lights the slot's Frame for quick slots,
    /// and sets the TweenPosition endpoints. When nothing matches, the hand is parked under
    /// hand_parent and hidden.
    /// </summary>
    public  void dragFromTo(string strObj,int pos=1)
    {
        GameObject hand = Inventory.Instance.Hand_QuickSlots;
        hand_parent = Inventory.Instance.Hand_InvSlots.transform.parent;


        // Storage order matters. _index 1 is the first storage, whose slot indices address
        // quickSlots. _index 2 is the second, placed with the grid formula below.
        List<ItemStorage> storages = GameObject.FindGameObjectWithTag("Inventory").GetComponent<InventoryCollector>().storage;


        Vector3 infomation = new Vector3(-470, 0, 0);
        getObj = false;
        int _index = 0;
        getObj = false;
        foreach (ItemStorage itemStorage in storages)
        {
            if (getObj == true)
            {
                break;
            }
            _index++;
            foreach (ItemSlot item in itemStorage)
            {
                if (item.item == null)
                {
                    continue;
                }
                // Locked slots are skipped here, so by the next test Locked is false, and any slot
                // with a null name or baseItem is skipped too.
                if (item.Locked == true)
                {
                    continue;
                }
                if (item.item.name == null || item.item.baseItem == null)
                {
                    if (item.Locked == false)
                    {
                        continue;
                    }
                }
                // The first matching slot wins. A match in a third or later storage records
                // getObjIndex but leaves getObj false, so the search goes on into the next
                // storage.
                if (item.item.name == strObj)
                {
                    getObjIndex = item.index;
                    if (_index == 1)
                    {
                        getObj = true;
                        // In the quick slot case the start point is the slot's local position plus
                        // (90, 100). pos 3 divides it by 0.8. pos 4 nets out to (slot + (45, 50))
                        // * 0.5. Example: a slot at (100, 0) gives (72.5, 25).
                        infomation = Inventory.Instance.quickSlots[getObjIndex].transform.localPosition;
                        infomation += new Vector3(90, 100, 0);
                        if (pos == 3)
                        {
                            infomation /= 0.8f;
                        }else if (pos == 4)
                        {
                            infomation += new Vector3(-90, -100, 0);
                            infomation += new Vector3(90, 100, 0)*0.5f;
                            infomation *= 0.5f;
                        }
                    }
                    else if (_index == 2)
                    {
                        getObj = true;
                        // In the second storage the index maps to a grid five wide with 130-unit
                        // steps, counted from index 4. Example: index 10 gives column 1 and row 1,
                        // so x = -679 + 130 + 50 = -499 and y = -75 - 130 + 50 = -155. The hand is
                        // parented to the player storage first, so these are local coordinates
                        // there.
                        infomation.x = -679 + 130 * ((getObjIndex - 4) % 5) + 50;
                        infomation.y = -75 - 130 * ((getObjIndex - 4) / 5) + 50;
                        hand.transform.parent = Inventory.Instance.playerInvStorage.transform;
                    }

                    break;
                }
            }
        }

        if (getObj)
        {
            questItem1 = strObj;
            Transform hecheng = Inventory.Instance.Hecheng.parent;
            Transform CraftTable = Inventory.Instance.CraftTable.parent;


            // The target starts at Hecheng's local position. pos 1 and 2 offset it, pos 3 switches
            // to the craft table's position, pos 4 uses the start point raised by 100, and any
            // other value leaves it unchanged.
            Vector3 infomation2 = Inventory.Instance.Hecheng.localPosition;

            switch (pos)
			{
				case 1:
					infomation2.x += 135;
					infomation2.y -= 45;
					break;
				case 2:
					infomation2.x += 135;
					infomation2.y -= 170;
					break;
				case 3:
					infomation2 = Inventory.Instance.CraftTable.localPosition;
					infomation2.x += 120;
					infomation2.y -= 35;
					break;
				case 4:
					infomation2 = infomation;
					infomation2.y += 100;
					break;
				default:
					break;
            
			}
            // In the quick slot case the hand is reset to hand_parent's origin at quarter scale
            // before it is shown.
            if (_index == 1)
            {
                hand.transform.parent = hand_parent;
                hand.transform.localPosition = new Vector3(0, 0, 0);
                hand.transform.localScale = new Vector3(0.25f, 0.25f, 0.5f);

            }
            hand.SetActive(true);
            if (_index == 2)
            {
                // In the second-storage case the start point is applied under the player storage,
                // before any reparenting.
                hand.transform.localPosition = infomation;
            }
            // Assigning transform.parent keeps the world position, so after this switch the hand's
            // local position is its old spot expressed in the new parent. pos 4 keeps the current
            // parent.
            switch (pos)
			{
				case 1:
					hand.transform.parent = hecheng;

					break;
				case 2:
					hand.transform.parent = hecheng;

					break;
				case 3:
					hand.transform.parent = CraftTable;
					break;
				case 4:
					break;

				default:
					break;
            
			}
            if (_index == 1)
            {
				if(pos!=4)
                	hand.transform.localScale = new Vector3(1, 1, 1);
                // The tween starts at the hand's local position offset by the start point. For pos
                // 4 the quarter scale set earlier is kept.
                hand.GetComponent<TweenPosition>().from = hand.transform.localPosition + infomation;
                hand.GetComponent<TweenPosition>().to = infomation2;
                // needHideFrame records that a slot Frame stays lit until dragDown runs.
                Inventory.Instance.quickSlots[getObjIndex].transform.FindChild("Frame").gameObject.SetActive(true);
                needHideFrame = true;


                GameObject apple = Inventory.Instance.throwApple;
                if (pos == 4)
                {
                    // For the throw, throwApple is placed under hand_parent, 26 units above the
                    // start point.
                    apple.transform.parent = hand_parent;
                    infomation.y += 26;
                    apple.transform.localPosition = infomation;
                    apple.SetActive(true);

                }


            }
            else if (_index == 2)
            {
                if (pos == 4)
                {
                    // The second-storage throw moves the hand under Hecheng's parent. The tween
                    // target keeps its current y and z, with x at 95% of the screen width.
                    // Example: 1824 on a 1920-pixel screen.
                    hand.transform.parent = hecheng;

                    infomation2 = hand.transform.localPosition;
                    infomation2.x = Screen.width*0.95f;
                }
                hand.transform.localScale = new Vector3(1, 1, 1);
                hand.GetComponent<TweenPosition>().from = hand.transform.localPosition;
                hand.GetComponent<TweenPosition>().to = infomation2;
                GameObject apple = Inventory.Instance.throwApple;
                
                    if (pos == 4)
                    {
                        // The apple goes 26 units left of and 26 units above the hand, under the
                        // same parent.
                        Vector3 infomation3 = hand.transform.localPosition;
                        infomation3.x -= 26;
                        infomation3.y += 26;
                        apple.transform.parent = hand.transform.parent;
                        apple.SetActive(true);
                        apple.transform.localPosition = infomation3;

                    }
                
            }
        }
        else
        {
            // When nothing is found, the hand returns to the same hidden rest pose that dragDown
            // uses.
            hand.transform.parent = hand_parent;
            hand.transform.localPosition = new Vector3(0, 0, 0);
            hand.transform.localScale = new Vector3(0.25f, 0.25f, 0.5f);
            hand.SetActive(false);
        }
    }



    /// <summary>
    /// Runs the same search and tween as dragFromTo for the second hand, tracked in getObj2,
    /// getObjIndex2 and questItem2. pos 3 aims 260 units below the craft table position instead of
    /// 35. pos 4 leaves the target at Hecheng's unoffset position and does not change the parent,
    /// and no apple is shown. hand_parent comes from the last dragFromTo call.
    /// </summary>
    public void dragFromTo2(string strObj, int pos = 2)
    {
        GameObject hand2 = Inventory.Instance.Hand_QuickSlots2;



        List<ItemStorage> storages = GameObject.FindGameObjectWithTag("Inventory").GetComponent<InventoryCollector>().storage;

        getObj2 = false;
        int _index = 0;
        Vector3 infomation = new Vector3(-470, 0, 0);
        foreach (ItemStorage itemStorage in storages)
        {
            if (getObj2 == true)
            {
                break;
            }
            _index++;
            foreach (ItemSlot item in itemStorage)
            {
                if (item.item == null)
                {
                    continue;
                }
                if (item.Locked == true)
                {
                    continue;
                }
                if (item.item.name == null || item.item.baseItem == null)
                {
                    if (item.Locked == false)
                    {
                        continue;
                    }
                }
                if (item.item.name == strObj)
                {
                    getObjIndex2 = item.index;
                    if (_index == 1)
                    {
                        getObj2 = true;
                        infomation = Inventory.Instance.quickSlots[getObjIndex2].transform.localPosition;
                        infomation += new Vector3(90, 100, 0);
                        if (pos == 3)
                        {
                            infomation /= 0.8f;
                        }
                    }
                    else if (_index == 2)
                    {
                        getObj2 = true;
                        infomation.x = -679 + 130 * ((getObjIndex2 - 4) % 5) + 50;
                        infomation.y = -75 - 130 * ((getObjIndex2 - 4) / 5) + 50;
                        hand2.transform.parent = Inventory.Instance.playerInvStorage.transform;
                    }

                    break;
                }
            }
        }

        if (getObj2)
        {
            questItem2 = strObj;
            Transform hecheng = Inventory.Instance.Hecheng.parent;
            Transform CraftTable = Inventory.Instance.CraftTable.parent;

            Vector3 infomation2 = Inventory.Instance.Hecheng.localPosition;

            switch (pos)
            {
                case 1:
                    infomation2.x += 135;
                    infomation2.y -= 45;
                    break;
                case 2:
                    infomation2.x += 135;
                    infomation2.y -= 170;
                    break;
                case 3:
                    infomation2 = Inventory.Instance.CraftTable.localPosition;
                    infomation2.x += 120;
                    infomation2.y -= 260;
                    break;
                default:
                    break;
                case 4:
                    break;

            }
            if (_index == 1)
            {
                hand2.transform.parent = hand_parent;
                hand2.transform.localPosition = new Vector3(0, 0, 0);
                hand2.transform.localScale = new Vector3(0.25f, 0.25f, 0.5f);

            }
            hand2.SetActive(true);
            if (_index == 2)
            {
                hand2.transform.localPosition = infomation;
            }
            switch (pos)
            {
                case 1:
                    hand2.transform.parent = hecheng;

                    break;
                case 2:
                    hand2.transform.parent = hecheng;

                    break;
                case 3:
                    hand2.transform.parent = CraftTable;
                    break;
                default:
                    break;
                case 4:
                    break;
            }
            if (_index == 1)
            {
                hand2.transform.localScale = new Vector3(1, 1, 1);
                hand2.GetComponent<TweenPosition>().from = hand2.transform.localPosition + infomation;
                hand2.GetComponent<TweenPosition>().to = infomation2;
                Inventory.Instance.quickSlots[getObjIndex2].transform.FindChild("Frame").gameObject.SetActive(true);
                needHideFrame = true;
            }
            else
            {
                hand2.transform.localScale = new Vector3(1, 1, 1);
                hand2.GetComponent<TweenPosition>().from = hand2.transform.localPosition;
                hand2.GetComponent<TweenPosition>().to = infomation2;
            }
        }
        else
        {
            hand2.transform.parent = hand_parent;
            hand2.transform.localPosition = new Vector3(0, 0, 0);
            hand2.transform.localScale = new Vector3(0.25f, 0.25f, 0.5f);
            hand2.SetActive(false);
        }
    }

    /// <summary>
    /// Third-hand version of the same logic, using getObj3, getObjIndex3 and questItem3. pos 3 aims
    /// 130 units below the craft table position. pos values outside 1 to 3 change neither the
    /// target nor the parent.
    /// </summary>
    public void dragFromTo3(string strObj, int pos = 3)
    {
        GameObject hand3 = Inventory.Instance.Hand_QuickSlots3;



        List<ItemStorage> storages = GameObject.FindGameObjectWithTag("Inventory").GetComponent<InventoryCollector>().storage;

        getObj3 = false;
        int _index = 0;
        Vector3 infomation = new Vector3(-470, 0, 0);
        foreach (ItemStorage itemStorage in storages)
        {
            if (getObj3 == true)
            {
                break;
            }
            _index++;
            foreach (ItemSlot item in itemStorage)
            {
                if (item.item == null)
                {
                    continue;
                }
                if (item.Locked == true)
                {
                    continue;
                }
                if (item.item.name == null || item.item.baseItem == null)
                {
                    if (item.Locked == false)
                    {
                        continue;
                    }
                }
                if (item.item.name == strObj)
                {
                    getObjIndex3 = item.index;
                    if (_index == 1)
                    {
                        getObj3 = true;
                        infomation = Inventory.Instance.quickSlots[getObjIndex3].transform.localPosition;
                        infomation += new Vector3(90, 100, 0);
                        if (pos == 3)
                        {
                            infomation /= 0.8f;
                        }
                    }
                    else if (_index == 2)
                    {
                        getObj3 = true;
                        infomation.x = -679 + 130 * ((getObjIndex3 - 4) % 5) + 50;
                        infomation.y = -75 - 130 * ((getObjIndex3 - 4) / 5) + 50;
                        hand3.transform.parent = Inventory.Instance.playerInvStorage.transform;
                    }

                    break;
                }
            }
        }

        if (getObj3)
        {
            questItem3 = strObj;
            Transform hecheng = Inventory.Instance.Hecheng.parent;
            Transform CraftTable = Inventory.Instance.CraftTable.parent;

            Vector3 infomation2 = Inventory.Instance.Hecheng.localPosition;

            switch (pos)
            {
                case 1:
                    infomation2.x += 135;
                    infomation2.y -= 45;
                    break;
                case 2:
                    infomation2.x += 135;
                    infomation2.y -= 170;
                    break;
                case 3:
                    infomation2 = Inventory.Instance.CraftTable.localPosition;
                    infomation2.x += 120;
                    infomation2.y -= 130;
                    break;
            }
            if (_index == 1)
            {
                hand3.transform.parent = hand_parent;
                hand3.transform.localPosition = new Vector3(0, 0, 0);
                hand3.transform.localScale = new Vector3(0.25f, 0.25f, 0.5f);

            }
            hand3.SetActive(true);
            if (_index == 2)
            {
                hand3.transform.localPosition = infomation;
            }
            switch (pos)
            {
                case 1:
                    hand3.transform.parent = hecheng;
                    break;
                case 2:
                    hand3.transform.parent = hecheng;
          
                    break;
                case 3:
                    hand3.transform.parent = CraftTable;
                    break;
          
            }
            if (_index == 1)
            {
                hand3.transform.localScale = new Vector3(1, 1, 1);
                hand3.GetComponent<TweenPosition>().from = hand3.transform.localPosition + infomation;
                hand3.GetComponent<TweenPosition>().to = infomation2;
                Inventory.Instance.quickSlots[getObjIndex3].transform.FindChild("Frame").gameObject.SetActive(true);
                needHideFrame = true;
            }
            else
            {
                hand3.transform.localScale = new Vector3(1, 1, 1);
                hand3.GetComponent<TweenPosition>().from = hand3.transform.localPosition;
                hand3.GetComponent<TweenPosition>().to = infomation2;
            }
        }
        else
        {
            hand3.transform.parent = hand_parent;
            hand3.transform.localPosition = new Vector3(0, 0, 0);
            hand3.transform.localScale = new Vector3(0.25f, 0.25f, 0.5f);
            hand3.SetActive(false);
        }
    }
    /// <summary>
    /// Undoes every hint. It turns off each recorded quick slot Frame, resets the indices to -1 and
    /// the names to "nothing", and hides all three hands under hand_parent at quarter scale. With
    /// no hint active the frame steps are skipped because the indices are -1.
    /// </summary>
    public void dragDown()
    {
        needHideFrame = false;
        int quickSlotCount = Inventory.Instance.quickSlots.Count;
        // The bound check covers second-storage indices, which need not address a quick slot.
        if (getObjIndex != -1 && getObjIndex < quickSlotCount && Inventory.Instance.quickSlots[getObjIndex].transform.FindChild("Frame").gameObject != null)
        {
            Inventory.Instance.quickSlots[getObjIndex].transform.FindChild("Frame").gameObject.SetActive(false);
        }
        if (getObjIndex2 != -1 && getObjIndex2 < quickSlotCount && Inventory.Instance.quickSlots[getObjIndex2].transform.FindChild("Frame").gameObject != null)
        {
            Inventory.Instance.quickSlots[getObjIndex2].transform.FindChild("Frame").gameObject.SetActive(false);
        }
        if (getObjIndex3 != -1 && getObjIndex3 < quickSlotCount && Inventory.Instance.quickSlots[getObjIndex3].transform.FindChild("Frame").gameObject != null)
        {
            Inventory.Instance.quickSlots[getObjIndex3].transform.FindChild("Frame").gameObject.SetActive(false);
        }
        getObjIndex = -1;
        getObjIndex2 = -1;
        getObjIndex3 = -1;
        questItem1 = "nothing";
        questItem2 = "nothing";
        questItem3 = "nothing";
        GameObject hand = Inventory.Instance.Hand_QuickSlots;
        hand.transform.parent = hand_parent;
        hand.transform.localPosition = new Vector3(0, 0, 0);
        hand.transform.localScale = new Vector3(0.25f, 0.25f, 0.5f);
        hand.SetActive(false);
        GameObject hand2 = Inventory.Instance.Hand_QuickSlots2;
        hand2.transform.parent = hand_parent;
        hand2.transform.localPosition = new Vector3(0, 0, 0);
        hand2.transform.localScale = new Vector3(0.25f, 0.25f, 0.5f);
        hand2.SetActive(false);
        GameObject hand3 = Inventory.Instance.Hand_QuickSlots3;
        hand3.transform.parent = hand_parent;
        hand3.transform.localPosition = new Vector3(0, 0, 0);
        hand3.transform.localScale = new Vector3(0.25f, 0.25f, 0.5f);
        hand3.SetActive(false);
    }

    /// <summary>
    /// For the Tutorial ask_coal step, places one coal ore block in each of four directions, 10
    /// units along +x, +z, -x and -z from the player. Each search starts one unit below the
    /// player's truncated position. Example: a player at (5.7, 12.2, 3.4) gives a first start of
    /// (15, 11, 3).
    /// </summary>
    private void createCoal() {
        if (title.Equals("Tutorial") && StepID.Equals("ask_coal"))
        {
            //find a neighbor chunk and place coal in there
            
            IWorld world = MasterDatabase.instance.terrain.world;

            Syravia.Terrain.chunk.Block nb = new Syravia.Terrain.chunk.Block(Syravia.Terrain.chunk.BlockTypes.CoalOre);

            GameObject player = GameObject.FindWithTag("Player");
            Vector3i v3=Vector3i.Zero;
            v3 = new Vector3i((int)player.transform.position.x + 10, (int)player.transform.position.y - 1, (int)player.transform.position.z);
            _createCoal(v3, nb, world);

            v3 = new Vector3i((int)player.transform.position.x, (int)player.transform.position.y - 1, (int)player.transform.position.z + 10);
            _createCoal(v3, nb, world);

            v3 = new Vector3i((int)player.transform.position.x - 10, (int)player.transform.position.y - 1, (int)player.transform.position.z);
            _createCoal(v3, nb, world);

            v3 = new Vector3i((int)player.transform.position.x, (int)player.transform.position.y - 1, (int)player.transform.position.z - 10);
            _createCoal(v3, nb, world);
            


        }
	}

    /// <summary>
    /// Walks straight down from v3 until the world reports a solid block, then overwrites that
    /// block with nb. The ore therefore replaces the first solid block at or below the start.
    /// </summary>
    private void _createCoal(Vector3i v3, Syravia.Terrain.chunk.Block nb, IWorld world)
    {
        while (true)
        {
            if (!world[v3].IsSolid)
            {
                v3 = new Vector3i(v3.X, v3.Y - 1, v3.Z);
            }
            else
            {
                break;
            }
        }
        world[v3] = nb;
    }

    //complete the quest for the days count for dailies
    public void Complete() {
        // Every completion is counted, but only dailies store the count and today's date.
        // CheckDaily reads that date back with DateTime.Parse on the next load.
        timesCompleted++;
        if(isDaily) {
			CharPrefs.Current().SetInt("Quest Complete: " + title, timesCompleted);
			CharPrefs.Current().SetString("Daily: "+title, DateTime.Now.Date.ToShortDateString());
			Save();
		}
	}
	public bool IsComplete() {
		// Finished means the current step is "#end". A Restart, direct or through CheckDaily,
		// returns to "#start" and makes the quest available again.
		return StepComplete ("#end");
	}
    //Verify a specific step event if current step is defferent
	public bool StepComplete(string id) {
		// Compares only with the current step, so a step passed earlier reports false.
		return currentStep.id == id;
	}
}
