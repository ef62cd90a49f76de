using UnityEngine;

namespace Syravia.Terrain.renderer
{
	/// <summary>
	/// The colour byte of RYB items: red, yellow and blue amounts of 0 to 3 in bits 0-1, 2-3 and
	/// 4-5. No colour is white and all three at full are near black, as paint mixes.
	/// </summary>
	public class RYBUtil
	{
		public static byte getR(byte ryb)
		{
			return (byte)(ryb & 3);
		}

		public static byte getY(byte ryb)
		{
			return (byte)((ryb >> 2) & 3);
		}

		public static byte getB(byte ryb)
		{
			return (byte)((ryb >> 4) & 3);
		}

		public static byte getRYB(byte r, byte y, byte b)
		{
			return (byte)((r & 3) | ((y & 3) << 2) | ((b & 3) << 4));
		}

		// Corners of the RYB colour cube, indexed r + 2y + 4b.
		static readonly Color[] corners = {
			new Color(1f, 1f, 1f),          // none: white
			new Color(1f, 0f, 0f),          // red
			new Color(1f, 1f, 0f),          // yellow
			new Color(1f, 0.5f, 0f),        // red + yellow: orange
			new Color(0.163f, 0.373f, 0.6f),// blue
			new Color(0.5f, 0f, 0.5f),      // red + blue: purple
			new Color(0f, 0.66f, 0.2f),     // yellow + blue: green
			new Color(0.2f, 0.094f, 0f),    // all: black-brown
		};

		/// <summary>
		/// Blends the cube's corners by the three amounts.
		/// </summary>
		public static Color ToColor(byte ryb)
		{
			float r = getR(ryb) / 3f;
			float y = getY(ryb) / 3f;
			float b = getB(ryb) / 3f;
			Color color = new Color(0f, 0f, 0f, 1f);
			for (int i = 0; i < 8; i++)
			{
				float weight = ((i & 1) != 0 ? r : 1f - r) * ((i & 2) != 0 ? y : 1f - y) * ((i & 4) != 0 ? b : 1f - b);
				color.r += corners[i].r * weight;
				color.g += corners[i].g * weight;
				color.b += corners[i].b * weight;
			}
			return color;
		}
	}
}
