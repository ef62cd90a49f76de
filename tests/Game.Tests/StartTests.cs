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
            Assert.Contains("UI Root/Camera/About/Label: About", screen);
            Assert.DoesNotContain("Confirm", screen);
        }
    }
}
