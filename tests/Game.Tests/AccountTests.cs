using System;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The account jobs of the Menu scene, with the game server stand-in running.</summary>
    public class AccountTests : ServerTest
    {
        [Fact]
        public void ServerTimeIsTaken()
        {
            LDGameState.hasGetServerTime = false;
            LDUtil util = LDUtil.instance;
            Player.Wait(1f);
            Assert.True(LDGameState.hasGetServerTime);
        }
    }
}
