/*
 * Small conversions used around the program: text to a date or a number with a fallback value
 * instead of an exception, character codes, ASCII byte arrays and Yes/No text.
 */
using System;
using System.Text;
using Microsoft.VisualBasic;

namespace SoldaLin
{
	public static class clsStringFunctions
	{
		public static bool IsDate(string stringin)
		{
			return Information.IsDate(stringin);
		}

		public static DateTime ReturnValidDateTime(string stringin)
		{
			DateTime dateout;
			if (!DateTime.TryParse(stringin, out dateout))
			{
				// Text that is no date gives DateTime.MinValue, so callers can test for that value
				// instead of catching an exception.
				dateout = DateTime.MinValue;
			}
			return dateout;
		}

		/// <summary>
		/// The number in the text, or 0 for text that is no number.
		/// </summary>
		public static int ReturnValidInt(string stringin)
		{
			int intout;
			if (!int.TryParse(stringin, out intout))
			{
				intout = 0;
			}
			return intout;
		}

		public static string Chr(int intcharcode)
		{
			return Strings.Chr(intcharcode).ToString();
		}

		public static byte[] StringToByteArray(string stringin)
		{
			// Characters outside ASCII become '?' in the bytes, so a round trip through
			// ByteArrayToString gives back the same text only for ASCII input.
			return Encoding.ASCII.GetBytes(stringin);
		}

		public static string ByteArrayToString(byte[] bain)
		{
			return Encoding.ASCII.GetString(bain);
		}

		public static byte[] ByteArrayConcatenate(byte[] bafirst, byte[] basecond)
		{
			var baout = new byte[bafirst.Length + basecond.Length];
			bafirst.CopyTo(baout, 0);
			basecond.CopyTo(baout, bafirst.Length);
			return baout;
		}

		public static string BoolToYesNoString(bool boolin)
		{
			return boolin ? "Yes" : "No";
		}
	}
}
