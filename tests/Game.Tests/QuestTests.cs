/*
 * Builds a minimal play scene for QuestManager: a tagged player, an inventory from InventoryTests,
 * the quest arrow, an LDChangAn object and the quest window, which SceneKit.Fill completes. Quest
 * progress is kept in the current character's prefs under keys such as "Quest: Tutorial". For that
 * reason each test creates or loads a character before BuildPlay. Progress is checked through the
 * step id, the hint label and the quests' active flags.
 */
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class QuestTests : GameTest
    {
        InventoryCollector inventory;
        GameObject player;

        /// <summary>What the quests reach in the play scene: the player, the inventory, the arrows and the quest window.</summary>
        QuestManager BuildPlay()
        {
            return Build(delegate
            {
                player = new GameObject("Player");
                player.tag = "Player";
                // The arrows turn toward the player's health; its own Start needs the terrain.
                player.AddComponent<PlayerHealth>().enabled = false;
                inventory = InventoryTests.BuildInventory();
                LDQuestArrow arrow = new GameObject("QuestArrow").AddComponent<LDQuestArrow>();
                // The arrow is given its own transform to turn.
                arrow.transfArrow = arrow.transform;
                new GameObject("ChangAn").AddComponent<LDChangAn>();
                QuestManager quests = SceneKit.Add<QuestManager>("UI Root/Camera/Quests");
                SceneKit.Fill(quests);
                return quests;
            });
        }

        [Fact]
        public void TheTutorialMovesOnAsItsGoalsAreMetAndResumesAtTheSavedStep()
        {
            CharPrefs.Create("Steve");
            QuestManager quests = BuildPlay();
            Player.Wait(1f);
            Quest tutorial = quests.FindQuest("Tutorial");
            // A new character starts the tutorial at ask_break2, with the walk hint and the arrow
            // shown.
            Assert.Equal("ask_break2", tutorial.StepID);
            Assert.Equal("Tutorial: Walk to the arrow", quests.hint.text);
            Assert.True(LDQuestArrow.Instance.gameObject.activeSelf);

            Player.Wait(1f);
            Assert.Equal("ask_break2", tutorial.StepID);
            // A further second of standing still left the step unchanged. Placing the player at
            // this point moves the tutorial on within 1.5 seconds.
            player.transform.position = new Vector3(16f, 3.5f, 12.5f);
            Player.Wait(1.5f);
            Assert.Equal("ask_bark", tutorial.StepID);
            Assert.Equal("Tutorial: Break the tree at the arrow to get bark", quests.hint.text);

            // After a reset and reloading the same character, the tutorial resumes at the saved
            // step, is active again and shows the same hint.
            Engine.Reset();
            CharPrefs.Load("Steve");
            quests = BuildPlay();
            Player.Wait(0.2f);
            tutorial = quests.FindQuest("Tutorial");
            Assert.Equal("ask_bark", tutorial.StepID);
            Assert.Contains(tutorial, quests.activeQuests);
            Assert.Equal("Tutorial: Break the tree at the arrow to get bark", quests.hint.text);
        }

        [Fact]
        public void AQuestIsOfferedOnlyOnceTheQuestItNeedsIsComplete()
        {
            CharPrefs.Create("Steve");
            // Saving "#end" as the tutorial's state makes it complete. Dragon Master then becomes
            // active and announced, while Mining Master stays inactive.
            CharPrefs.Current().SetString("Quest: Tutorial", "#end");
            QuestManager quests = BuildPlay();
            Player.Wait(0.5f);
            Assert.True(quests.FindQuest("Tutorial").IsComplete());
            Assert.True(quests.FindQuest("Dragon Master").isActive);
            Assert.False(quests.FindQuest("Mining Master").isActive);
            Assert.Equal("New quest: Dragon Master", quests.hint.text);
        }
    }
}
