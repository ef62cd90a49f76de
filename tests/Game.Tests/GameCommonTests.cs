/*
 * Checks GameCommon's diamond-pack lookup, where a need of 0 still yields a pack and a need beyond
 * every pack gives the largest one, with getViewByDiamond setting its out result to 1 in that
 * case. setPayInfoMap must run before getPayInfo and getPayID are read; an unknown channel id maps
 * to 0.
 */
using Xunit;

namespace Game.Tests
{
    public class GameCommonTests : GameTest
    {
        [Fact]
        public void DiamondPacksAreLookedUpByNeed()
        {
            // A need of 500 is answered by the 700 pack, so the chosen pack can be larger than the
            // need.
            Assert.Equal(700, GameCommon.getDataByDiamond(500).diamondCount);
            Assert.Equal(100, GameCommon.getDataByDiamond(0).diamondCount);
            Assert.Equal(2550, GameCommon.getDataByDiamond(3000).diamondCount);
        }

        [Fact]
        public void ViewForAnOverLargeNeedOffersTheLargestPack()
        {
            int result;
            GameCommon.MyCommonData data = GameCommon.getViewByDiamond(3000, out result);
            Assert.Equal(2550, data.diamondCount);
            Assert.Equal(1, result);
        }

        [Fact]
        public void PayInfoMapLinksOrderIdsAndChannelIds()
        {
            GameCommon.setPayInfoMap();
            GamePayCommon info = GameCommon.getPayInfo(3);
            Assert.Equal("700钻石", info.name);
            Assert.Equal("30", info.price);
            Assert.Equal(3, GameCommon.getPayID("14294"));
            Assert.Equal(0, GameCommon.getPayID("unknown"));
        }
    }
}
