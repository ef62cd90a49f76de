/*
 * Tests two small pieces. RYBUtil packs red, yellow and blue paint amounts of 0 to 3 into one
 * byte, two bits each, and turns that byte into a Color by mixing as paint, with 0 giving white.
 * UITimedFill sets its sprite's fill each frame from the share of time passed between startTime
 * and finalTime, and raises OnComplete once for each final time reached.
 */
using System;
using Syravia.Terrain.renderer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RybColourTests : GameTest
    {
        [Fact]
        public void ChannelsPackIntoTwoBitsEach()
        {
            byte ryb = RYBUtil.getRYB(1, 2, 3);
            // 1 | 2<<2 | 3<<4 = 1 + 8 + 48 = 57: red sits in the low two bits, then yellow, then
            // blue.
            Assert.Equal(1 | 2 << 2 | 3 << 4, ryb);
            Assert.Equal(1, RYBUtil.getR(ryb));
            Assert.Equal(2, RYBUtil.getY(ryb));
            Assert.Equal(3, RYBUtil.getB(ryb));
        }

        [Fact]
        public void ColoursMixAsPaint()
        {
            Assert.Equal(Color.white, RYBUtil.ToColor(0));
            Assert.Equal(Color.red, RYBUtil.ToColor(RYBUtil.getRYB(3, 0, 0)));
            Assert.Equal(new Color(1f, 0.5f, 0f), RYBUtil.ToColor(RYBUtil.getRYB(3, 3, 0)));
            Color partRed = RYBUtil.ToColor(RYBUtil.getRYB(1, 0, 0));
            Assert.Equal(1f, partRed.r, 3);
            Assert.Equal(2f / 3f, partRed.g, 3);
        }
    }

    public class TimedFillTests : GameTest
    {
        [Fact]
        public void CompletesOnceForEachFinalTime()
        {
            UITimedFill fill = Build(delegate
            {
                GameObject go = new GameObject("Fill");
                UITimedFill f = go.AddComponent<UITimedFill>();
                f.sprite = new GameObject("Bar").AddComponent<UISprite>();
                return f;
            });
            int completed = 0;
            fill.OnComplete += delegate { completed++; };

            fill.startTime = DateTime.Now.AddMinutes(-1);
            fill.finalTime = DateTime.Now.AddMinutes(1);
            Engine.Frame();
            Assert.Equal(0, completed);
            // One minute gone of two gives about half.
            Assert.InRange(fill.sprite.fillAmount, 0.45f, 0.55f);

            fill.finalTime = DateTime.Now.AddSeconds(-1);
            // Two frames past the end still count only one completion.
            Engine.Frame();
            Engine.Frame();
            Assert.Equal(1, completed);
            Assert.Equal(1f, fill.sprite.fillAmount);

            // A new final time that has already passed brings one more completion.
            fill.finalTime = DateTime.Now.AddSeconds(-2);
            Engine.Frame();
            Assert.Equal(2, completed);
        }
    }
}
