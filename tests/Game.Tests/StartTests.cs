/*
 * Loads the Menu scene by name through the scene registry, waits two seconds, and checks that the
 * logo, Start and About entries and the version label are on screen while no confirmation dialog
 * is.
 */
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void MenuLoadsThroughTheRegistryAndShowsItsScreen()
        {
            Engine.LoadScene("Menu");
            Player.Wait(2f);

            string screen = Player.Screen();
            Assert.Equal("Menu", Application.loadedLevelName);
            Assert.Contains("UI Root/Camera/Logo/Image [logo]", screen);
            Assert.Contains("UI Root/Camera/Menu/Title/Start/Label: Start", screen);
            Assert.Contains("UI Root/Camera/Menu/Title/About/Label: About", screen);
            Assert.Contains("UI Root/Camera/Menu/Version: 版本号: 13.0.4", screen);
            Assert.DoesNotContain("Confirm", screen);
        }
    }
}
