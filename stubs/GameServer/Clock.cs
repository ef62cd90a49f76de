// Game server stand-in, its clock: this machine's clock, moved by the GAME_SERVER_CLOCK_OFFSET setting (minutes,
// read at each request) so that the hours of the game's timed events can be reached.
using System;
using System.Globalization;

namespace GameServer
{
    public static class Clock
    {
        public const string OffsetSetting = "GAME_SERVER_CLOCK_OFFSET";

        public static DateTime Now()
        {
            double minutes;
            string offset = Environment.GetEnvironmentVariable(OffsetSetting);
            if (!string.IsNullOrEmpty(offset) && double.TryParse(offset, NumberStyles.Float, CultureInfo.InvariantCulture, out minutes))
                return DateTime.Now.AddMinutes(minutes);
            return DateTime.Now;
        }
    }
}
