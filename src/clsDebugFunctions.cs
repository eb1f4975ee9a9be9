using System;
using System.Windows.Forms;

namespace SoldaLin
{
	/// <summary>
	/// Debug lines on the terminal the program was started from, and message boxes.
	/// </summary>
	public static class clsDebugFunctions
	{
		public static void LineOut(string stringtext)
		{
			Console.WriteLine(stringtext);
		}

		public static void LineOut(string stringtext, Exception ex)
		{
			LineOut(stringtext + ": " + ex.Message);
		}

		public static void MsgOut(string stringtitle, string stringtext)
		{
			LineOut(stringtitle + ": " + stringtext);
			MessageBox.Show(stringtext, stringtitle);
		}

		public static void MsgOut(string stringtitle, Exception ex)
		{
			MsgOut(stringtitle, ex.Message);
		}

		public static void MsgOut(string stringtitle, string stringtext, Exception ex)
		{
			MsgOut(stringtitle, stringtext + "\r\n\r\n" + ex.Message);
		}

		/// <summary>
		/// Asks Yes or No; true for Yes.
		/// </summary>
		public static bool MsgOutYes(string stringtitle, string stringtext)
		{
			LineOut(stringtitle + ": " + stringtext);
			return (MessageBox.Show(stringtext, stringtitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes);
		}
	}
}
