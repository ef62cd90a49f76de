/*
 * Runs a timed crafting output slot for either the furnace or the cauldron. OnEnable reloads the
 * saved output and start time for the static location and picks station-specific static delegates.
 * Each getRecipe pass works out how many batches the inputs and fuel allow, starts a timer when a
 * batch begins, and posts a delayed notification for when every batch would finish. Timer
 * completion crafts one batch per elapsed period, and a purchase crafts all remaining batches at
 * once. While speedUp is enabled, available.count includes recipeCount units for the running
 * batch, so every pickup path subtracts them first.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Syravia.MathLib;
using Syravia.Terrain;

public class CraftingOutputSlotSpeedUp : CraftingOutputSlot
{
	public PurchaseSpeedUp speedUp;
	public FurnaceItemStorage storage;
	public UITimedFill timedFill;
	public UICraftingSlotTimed timedSlot;

	/// <summary>
	/// Bounds of the batch now running, mirrored into timedFill so its fill bar tracks the same
	/// span.
	/// </summary>
	DateTime startTime;
	DateTime finalTime;
	
	/// <summary>
	/// When all affordable batches would be done, counted from startTime; set to DateTime.Now when
	/// no batch can run, which makes PostNotification remove the station's entry.
	/// </summary>
	DateTime maxCraftTime;
	int maxCraftAmount;

	Recipe currentRecipe;
	/// <summary>
	/// Units one batch yields; while speedUp is enabled this many units of available are held back
	/// as the running batch and cannot be picked up.
	/// </summary>
	int recipeCount = 0;
	
	InvGameItem available;

	/// <summary>
	/// Gates every pickup path; false while the slot holds only the held-back batch.
	/// </summary>
	bool canPickUp = false;
	/// <summary>
	/// False while OnEnable restores state, so getRecipe returns early and OnComplete leaves
	/// maxCraftAmount alone until the final UpdateItem.
	/// </summary>
	bool didInit = false;

	/// <summary>
	/// Static, so every instance loads, saves and notifies for the same block position, which must
	/// be set before OnEnable runs.
	/// </summary>
	public static Vector3i location;
	
	/// <summary>
	/// Bound in OnEnable to the furnace or cauldron set; they keep whatever the last recognised
	/// station assigned.
	/// </summary>
	static Action<Vector3i, Notify.DelayedMessage> AddLocation;
	static Action<Vector3i> RemoveLocation;
	
	static Action AddCraftTime;
	static Action RemoveCraftTime;

	/// <summary>
	/// Reloads state through OnEnable, then writes the pickable part of the output back to storage.
	/// With a timed slot the last loot entry loses one unit. Example: available 7, recipeCount 2,
	/// batch running, so storage.output gets 5.
	/// </summary>
	public void CalculateDrop ()
	{
		OnEnable();
		if (timedSlot != null)
		{
			LootItem newLoot = new LootItem();
			int index = storage.lootList.Count - 1;
			if (index >= 0)
			{
				LootItem original = storage.lootList[index];
				
				newLoot.name = original.name;
				newLoot.data = original.data;
				newLoot.count = original.count - 1;
				
				storage.lootList[index] = newLoot;
				storage.Save();
			}
		}
		
		if (available != null)
		{
			CalculateMaxCraftTime();
			RemoveCraftTime();
			
			InvGameItem temp = InvDatabase.CreateItem(available);
			if (speedUp.enabled)
			{
				temp.count -= recipeCount;
			}
			storage.output = temp;
			
			storage.start = startTime;
		}
	}
	
	/// <summary>
	/// Reloads state and, if anything is in the slot, reschedules the finish notification.
	/// </summary>
	public void CalculateNotification ()
	{
		OnEnable();
		if (available != null)
		{
			PostNotification();
		}
	}
	
	/// <summary>
	/// Rebuilds the slot from storage. The station is found by comparing this instance with the two
	/// registered outputs.
	/// </summary>
	public void OnEnable ()
	{
		storage.LoadData(location);
		Notify.location = location;
		if (this == MasterDatabase.instance.furnaceOutput)
		{
			AddLocation = MasterDatabase.instance.AddFurnace;
			RemoveLocation = MasterDatabase.instance.RemoveFurnace;
			AddCraftTime = AddCraftTimeFurnace;
			RemoveCraftTime = RemoveCraftTimeFurnace;
		}
		else if (this == MasterDatabase.instance.cauldronOutput)
		{
			AddLocation = MasterDatabase.instance.AddCauldron;
			RemoveLocation = MasterDatabase.instance.RemoveCauldron;
			AddCraftTime = AddCraftTimeCauldron;
			RemoveCraftTime = RemoveCraftTimeCauldron;
		}
		
		maxCraftTime = DateTime.Now;
		maxCraftAmount = 0;
		didInit = false;
		
		available = storage.output;
		currentRecipe = base.getRecipe() as Recipe;
		// A batch is resumed only when the saved output is the same item the current inputs would
		// make.
		if (currentRecipe != null && available != null && currentRecipe.result.baseItemID == available.baseItemID)
		{
			recipeCount = currentRecipe.result.count;
			startTime = storage.start;
			finalTime = storage.start.AddMinutes(currentRecipe.minutes);
			timedFill.startTime = startTime;
			timedFill.finalTime = finalTime;
			
			CalculateMaxCraftTime();
			speedUp.displayTime.finalTime = maxCraftTime;
			
			// If the batch finished while the slot was closed, OnComplete catches up on every
			// elapsed batch.
			if (finalTime < DateTime.Now)
			{
				if (!speedUp.enabled)
				{
					speedUp.enabled = true;
				}
				OnComplete();
			}
			else
			{
				if (!speedUp.enabled)
				{
					speedUp.enabled = true;
				}
				if (!timedFill.enabled)
				{
					timedFill.enabled = true;
				}
			}
		}
		else
		{
			// No batch of this station runs, whatever another station opened before left on.
			speedUp.enabled = false;
			timedFill.enabled = false;
		}
		
		// CalculateDrop and CalculateNotification call this without OnDisable, so the handlers
		// are taken off first and never added twice.
		speedUp.OnPurchase -= OnPurchase;
		timedFill.OnComplete -= OnComplete;
		speedUp.OnPurchase += OnPurchase;
		timedFill.OnComplete += OnComplete;
		
		// Pickup is allowed when the stack holds more than the running batch, or when no batch
		// runs.
		if (available != null)
		{
			if (available.count > recipeCount || !speedUp.enabled)
			{
				canPickUp = true;
			}
		}
		// Only now does UpdateItem run getRecipe's full logic.
		didInit = true;
		UpdateItem();
	}
	
	/// <summary>
	/// Stops listening and saves the stack and batch start for the next OnEnable.
	/// </summary>
	void OnDisable ()
	{
		canPickUp = false;
		speedUp.OnPurchase -= OnPurchase;
		timedFill.OnComplete -= OnComplete;
		
		storage.output = available;
		storage.start = startTime;
	}
	
	/// <summary>
	/// Counts affordable batches. With a fuel slot this is the burn time divided by recipe minutes,
	/// capped by each non-Energy ingredient's ratio. Example: 50 burn minutes, 10-minute recipe
	/// gives 5; 7 of an ingredient needing 2 gives 3; result 3, so maxCraftTime = startTime + 30
	/// minutes.
	/// </summary>
	void CalculateMaxCraftTime ()
	{
		InvGameItem[,] inputArray = GetItemArray();
		ConvertToEnergy(inputArray);
		Recipe inputRecipe = new Recipe(inputArray);
		IRecipe output = recipeManager.search(inputRecipe);
		
		if (output != null)
		{
			double duration;
			if (timedSlot != null)
			{
				duration = timedSlot.TotalBurnTime;
				
				if (duration > 0)
				{
					Recipe source = output as Recipe;
					int count = (int)(duration / source.minutes);
					maxCraftAmount = count;
					
					if (count > 0)
					{
						for (int row = 0; row < source.ingredients.GetLength(0); row++)
						{
							for (int col = 0; col < source.ingredients.GetLength(1); col++)
							{
								InvGameItem targetItem = inputRecipe.ingredients[row, col];
								InvGameItem sourceItem = source.ingredients[row, col];
								if (sourceItem != null && sourceItem.name != "Energy")
								{
									// Integer division rounds down, so partial ingredient sets
									// count as no batch.
									int amount = targetItem.count / sourceItem.count;
									maxCraftAmount = Mathf.Min(maxCraftAmount, amount);
								}
							}
						}
					}
				}
			}
			else
			{
				maxCraftAmount = output.MaxCraft(inputRecipe);
			}
			
			duration = (output as Recipe).minutes * maxCraftAmount;
			if (maxCraftAmount > 0)
			{
				maxCraftTime = startTime.AddMinutes(duration);
			}
			else
			{
				maxCraftTime = DateTime.Now;
			}
			speedUp.displayTime.finalTime = maxCraftTime;
		}
		else
		{
			maxCraftTime = DateTime.Now;
		}
	}
	
	/// <summary>
	/// Clears this location's old notification first, then schedules a new one naming the total
	/// units maxCraftAmount * recipeCount, or drops the entry when nothing is left to craft.
	/// </summary>
	void PostNotification ()
	{
		RemoveCraftTime();
		CalculateMaxCraftTime();
		
		if (maxCraftTime > DateTime.Now)
		{
			Notify.DelayedMessage dMessage = Notify.DelayedNotification(maxCraftTime, "成功合成...\n" + (maxCraftAmount * recipeCount) + "x " + T.ItemNames(available.name), Color.green, 5);
			AddLocation(location, dMessage);
			
			AddCraftTime();
		}
		else
		{
			RemoveLocation(location);
		}
	}
	
	/// <summary>
	/// Looks up each registered message's DateTime key in Notify.message and returns the latest
	/// one, or DateTime.MinValue if none is found.
	/// </summary>
	DateTime FindFinalTime (Dictionary<Vector3i, Notify.DelayedMessage>.ValueCollection messages)
	{
		DateTime latest = DateTime.MinValue;
		int index;
		
		foreach (Notify.DelayedMessage message in messages)
		{
			index = Notify.message.IndexOfValue(message);
			if (index >= 0 && index < Notify.message.Count)
			{
				KeyValuePair<DateTime, Notify.DelayedMessage> pair = Notify.message.ElementAt(Notify.message.IndexOfValue(message));
				if (pair.Key > latest)
				{
					latest = pair.Key;
				}
			}
		}
		return latest;
	}
	
	/// <summary>
	/// Keeps the latest furnace finish time per world in PlayerPrefs as a DateTime string.
	/// </summary>
	void AddCraftTimeFurnace ()
	{
		DateTime final = FindFinalTime(MasterDatabase.furnaceLocation.Values);
		PlayerPrefs.SetString(WorldManager.loadedWorldName + "Furnace", final.ToString());
	}
	
	/// <summary>
	/// Removes this location's furnace notification, then rewrites the stored latest time from the
	/// rest, or deletes the key when no furnace is left.
	/// </summary>
	void RemoveCraftTimeFurnace ()
	{
		Notify.DelayedMessage dMessage;
		if (MasterDatabase.furnaceLocation.TryGetValue(location, out dMessage))
		{
			Notify.RemoveDelayedNotification(dMessage);
			MasterDatabase.furnaceLocation.Remove(location);
		}
		
		if (MasterDatabase.furnaceLocation.Count > 0)
		{
			DateTime final = FindFinalTime(MasterDatabase.furnaceLocation.Values);
			PlayerPrefs.SetString(WorldManager.loadedWorldName + "Furnace", final.ToString());
		}
		else
		{
			PlayerPrefs.DeleteKey(WorldManager.loadedWorldName + "Furnace");
		}
	}
	
	/// <summary>
	/// Same as the furnace pair, for cauldron entries and key.
	/// </summary>
	void AddCraftTimeCauldron ()
	{
		DateTime final = FindFinalTime(MasterDatabase.cauldronLocation.Values);
		PlayerPrefs.SetString(WorldManager.loadedWorldName + "Cauldron", final.ToString());
	}
	
	void RemoveCraftTimeCauldron ()
	{
		Notify.DelayedMessage dMessage;
		if (MasterDatabase.cauldronLocation.TryGetValue(location, out dMessage))
		{
			Notify.RemoveDelayedNotification(dMessage);
			MasterDatabase.cauldronLocation.Remove(location);
		}
		
		if (MasterDatabase.cauldronLocation.Count > 0)
		{
			DateTime final = FindFinalTime(MasterDatabase.cauldronLocation.Values);
			PlayerPrefs.SetString(WorldManager.loadedWorldName + "Cauldron", final.ToString());
		}
		else
		{
			PlayerPrefs.DeleteKey(WorldManager.loadedWorldName + "Cauldron");
		}
	}

	/// <summary>
	/// The displayed stack includes the held-back batch.
	/// </summary>
	public override InvGameItem observedItem { get { return available; } }
	
	/// <summary>
	/// getRecipe runs first so the batch state is current before the base slot redraws.
	/// </summary>
	public override void UpdateItem ()
	{
		getRecipe();
		base.UpdateItem ();
	}
	
	/// <summary>
	/// Decides each update whether a batch starts, continues or stops, and adjusts available to
	/// match.
	/// </summary>
	public override IRecipe getRecipe ()
	{
		currentRecipe = base.getRecipe() as Recipe;
		if (currentRecipe != null)
		{
			(recipeManager as RecipeExperimentManager).recipeVariant.TryGetValue(currentRecipe, out speedUp.variant);
		}
		
		// During OnEnable only the recipe is reported, so no state changes.
		if (!didInit)
		{
			return currentRecipe;
		}
		
		if (currentRecipe != null)
		{
			CalculateMaxCraftTime();
			
			// Inputs or fuel too short for even one batch count as no recipe.
			if (maxCraftAmount <= 0)
			{
				currentRecipe = null;
			}
		}
		
		if (currentRecipe != null)
		{
			if (available != null)
			{
				// Same item: a running batch just refreshes its notification; an idle slot adds a
				// new held-back batch and falls through to start the timer.
				if (currentRecipe.result.baseItemID == available.baseItemID)
				{
					if (speedUp.enabled)
					{
						PostNotification();
						return currentRecipe;
					}
					else
					{
						available.count += currentRecipe.result.count;
					}
				}
				else
				{
					// Different item while running: drop the held-back units, stop the timers,
					// clear the notification and re-run UpdateItem with speedUp now off. An idle
					// slot holding another item starts nothing.
					if (speedUp.enabled)
					{
						available.count -= recipeCount;
						if (available.count == 0)
						{
							available = null;
						}
						speedUp.enabled = false;
						timedFill.enabled = false;
						RemoveLocation(location);
						UpdateItem();
						return currentRecipe;
					}
					else
					{
						return currentRecipe;
					}
				}
			}
			else // available == null
			{
				// An empty slot takes the recipe's result as its stack, which is the held-back
				// batch.
				available = currentRecipe.result;
			}
			
			// A new batch starts now and runs for the recipe's minutes.
			if (!speedUp.enabled)
			{
				recipeCount = currentRecipe.result.count;
				speedUp.costPerMinute = currentRecipe.cost;
				DateTime now = DateTime.Now;
				startTime = now;
				finalTime = now.AddMinutes(currentRecipe.minutes);
				timedFill.startTime = startTime;
				timedFill.finalTime = finalTime;
				speedUp.enabled = true;
				timedFill.enabled = true;
				PostNotification();
			}
		}
		else // currentRecipe == null
		{
			// With no recipe, a running batch's held-back units go away; if only those were left,
			// the slot empties.
			if (speedUp.enabled && available != null)
			{
				if (!canPickUp)
				{
					available = null;
				}
				else
				{
					available.count -= recipeCount;
				}
			}
			speedUp.enabled = false;
			timedFill.enabled = false;
			PostNotification();
		}
		return currentRecipe;
	}
	
	/// <summary>
	/// Takes half of the pickable count, rounded down by the shift. Example: 9 in slot, recipeCount
	/// 2, running: 7 pickable, 3 taken, 6 stay.
	/// </summary>
	public override void DragHalf ()
	{
		InvGameItem temp = InvDatabase.CreateItem(available);
		int count = available.count;
		if (speedUp.enabled) // if it is being sped up
		{
			count -= recipeCount;
		}
		if (count > 1) // if it is more than 1
		{
			count = count >> 1;
		}
		temp.count = count;
		
		longHoldEnabled = false;
		mDraggedItem = temp;
		dragOrigin = this;
		dragTouch = UICamera.currentTouch;
		NGUITools.PlaySound(grabSound);
		UpdateCursor();
		
		available.count -= count;
		if (available.count == 0)
		{
			available = null;
		}
		
		// Once only the held-back batch is left, pickup stays locked until a batch completes.
		if (available != null && (available.count <= recipeCount && speedUp.enabled))
		{
			canPickUp = false;
		}
		
		UpdateItem();
	}
	
	/// <summary>
	/// Takes a single unit.
	/// </summary>
	public override void DragOne ()
	{
		if (!canPickUp) return;
		
		longHoldEnabled = false;
		mDraggedItem = InvDatabase.CreateItem(available.baseItem, available.data, 1);
		dragOrigin = this;
		dragTouch = UICamera.currentTouch;
		NGUITools.PlaySound(grabSound);
		UpdateCursor();
		
		available.count--;
		if (available.count == 0)
		{
			available = null;
		}
		
		if (available != null && (available.count <= recipeCount && speedUp.enabled))
		{
			canPickUp = false;
		}
		
		UpdateItem();
	}
	
	/// <summary>
	/// Takes every pickable unit, after which only the held-back batch can remain, so pickup is
	/// locked.
	/// </summary>
	public override void GrabAll ()
	{
		if (canPickUp)
		{
			NGUITools.PlaySound(placeSound);
			
			if (UIItemSlot.mDraggedItem != null) return;
			int count = available.count;
			if (speedUp.enabled)
			{
				count -= recipeCount;
			}
			
			longHoldEnabled = false;
			mDraggedItem = InvDatabase.CreateItem(available.baseItem, available.data, count);
			dragOrigin = this;
			dragTouch = UICamera.currentTouch;
			NGUITools.PlaySound(grabSound);
			UpdateCursor();
			
			available.count -= count;
			if (available.count == 0)
			{
				available = null;
			}
			
			{
				canPickUp = false;
			}
			
			UpdateItem();
		}
	}
	
	/// <summary>
	/// A press with nothing dragged starts the LongHold coroutine; releasing stops it and resets
	/// the drag total.
	/// </summary>
	public override void OnPress (bool pressed)
	{
		if (!pressed)
		{
			totalDrag = 0f;
		}
		
		if (ControllerCheck.hasController)
		{
			UICustomCursor.SetPosition(gameObject);
		}
		
		if (pressed && mDraggedItem == null && available != null)
		{
			dragTouch = UICamera.currentTouch;
			dragOrigin = this;
			StartCoroutine("LongHold");
		}
		else
		{
			StopCoroutine("LongHold");
		}
		
		if (!pressed && dragTouch == UICamera.currentTouch)
		{
			dragTouch = null;
		}
	}
	
	/// <summary>
	/// Acts only when pickup is allowed and nothing is being dragged. Touch IDs pick the action,
	/// then Shift and Alt, then a plain left click.
	/// </summary>
	public override void OnClick ()
	{
		if (canPickUp)
		{
			if (mDraggedItem != null) return;
			
			if (UICamera.currentTouchID == -105) //left click
			{
				OnLeftClick();
			}
			else if (UICamera.currentTouchID == -104 || UICamera.currentTouchID == -106 || UICamera.currentTouchID == -2) //right click or hold left click
			{
				GrabAll();
			}
			else if (UICamera.currentTouchID == -103 || UICamera.currentTouchID == -3) //middle click
			{
				DragHalf();
			}
			else if (UICamera.currentTouchID == -101) //right alt click
			{
				DragOne();
			}
			else if (UICamera.currentTouchID == -102) //right alt right click
			{
				return;
			}
			else if (Input.GetKey(KeyCode.LeftShift)) //shift
			{
				DragHalf();
			}
			else if (Input.GetKey(KeyCode.LeftAlt)) //alt
			{
				GrabAll();
			}
			else
			{
				OnLeftClick();
			}
		}
	}
	
	/// <summary>
	/// Sends the pickable units to the inventory only when all of them fit.
	/// </summary>
	public override void OnLeftClick ()
	{
		if (available != null)
		{
			int count = available.count;
			if (speedUp.enabled)
			{
				count -= recipeCount;
			}
			if (inventoryCollector.CanCollect(available.name, available.data, count))
			{
				inventoryCollector.Collect(available.name, available.data, count);
				available.count -= count;
				if (available.count == 0)
				{
					available = null;
				}
				{
					canPickUp = false;
				}
				UpdateItem();
			}
		}
	}
	
	/// <summary>
	/// Squared drag deltas add up until 200, so two moves of about 10 pixels start the drag.
	/// </summary>
	public override void OnDrag (Vector2 delta)
	{
		MonoBehaviour.print("override ondrag");
		if (!canPickUp) return;
		
		totalDrag += delta.sqrMagnitude;
		
		if (totalDrag < 200f) return;
		
		if (mDraggedItem != null) return;
		int count = available.count;
		if (speedUp.enabled)
		{
			count -= recipeCount;
		}
		if (count <= 0) return;
		
		// Drags available.topStack, but no more than the pickable count.
		count = Mathf.Min(count, available.topStack);
		longHoldEnabled = false;
		mDraggedItem = InvDatabase.CreateItem(available.baseItem, available.data, count);
		dragOrigin = this;
		dragTouch = UICamera.currentTouch;
		NGUITools.PlaySound(grabSound);
		UpdateCursor();
		
		available.count -= count;
		if (available.count == 0)
		{
			available = null;
		}
		
		if (available != null)
		{
			if (available.count <= recipeCount && speedUp.enabled)
			{
				canPickUp = false;
			}
		}
		UpdateItem();
	}
	
	/// <summary>
	/// Each loop pass crafts one batch and starts the next at the previous finalTime, so time spent
	/// closed counts. Example: 10-minute recipe, finalTime 25 minutes ago gives three passes.
	/// </summary>
	void OnComplete ()
	{
		if (available != null && maxCraftAmount > 0)
		{
			IRecipe output = base.getRecipe();
			if (output != null && output.result.baseItemID == currentRecipe.result.baseItemID)
			{
				while (output != null && finalTime < DateTime.Now)
				{
					canPickUp = true;
					Craft(1);
					if (didInit)
					{
						// During OnEnable maxCraftAmount is not reduced.
						maxCraftAmount--;
					}
					available.count += recipeCount;
					
					output = base.getRecipe();
					if (output != null)
					{
						Recipe recipe = output as Recipe;
						speedUp.costPerMinute = recipe.cost;
						startTime = finalTime;
						finalTime = startTime.AddMinutes(recipe.minutes);
						timedFill.startTime = startTime;
						timedFill.finalTime = finalTime;
					}
					else
					{
						// The loop had just held back a batch that cannot be made, so those units
						// are removed and timing stops.
						available.count -= recipeCount;
						speedUp.enabled = false;
						timedFill.enabled = false;
						RemoveLocation(location);
					}
				}
				UpdateItem();
			}
		}
	}
	
	/// <summary>
	/// Crafts all remaining batches at once. Example: recipeCount 2, maxCraftAmount 3 adds 6 units.
	/// </summary>
	void OnPurchase ()
	{
		RemoveCraftTime();
		
		timedFill.enabled = false;
		int final = recipeCount * maxCraftAmount;
		
		canPickUp = true;
		Craft(maxCraftAmount);
		
		available.count += final;
		maxCraftAmount = 0;
		UpdateItem();
	}
	
	/// <summary>
	/// Burns recipe minutes times count from the fuel slot, then consumes ingredients; the stack
	/// itself is grown by the callers.
	/// </summary>
	protected override InvGameItem Craft(int count)
	{
		InvGameItem[,] inputArray = GetItemArray();
		ConvertToEnergy(inputArray);
		Recipe inputRecipe = new Recipe(inputArray);
		IRecipe output = recipeManager.search(inputRecipe);
		
		if (output == null) return null;
		
		if (timedSlot != null)
		{
			timedSlot.ConsumeEnergy(count * (output as Recipe).minutes);
		}
		
		output.Consume(inputRecipe, count);
		return available;
	}
}
