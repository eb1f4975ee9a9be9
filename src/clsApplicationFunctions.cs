/*
 * Gives the program's per-user data folder, its version text, its saved settings, the machine name
 * and a text prompt, with settings and the prompt going through the Visual Basic Interaction
 * helpers. Every folder path and setting is keyed by the executing assembly's name, so builds
 * under different assembly names keep separate folders and settings.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.VisualBasic;

namespace SoldaLin
{
	public static class clsApplicationFunctions
	{
		/// <summary>
		/// Read once, when the class is first used; it is both the data folder's name and the
		/// settings' application key.
		/// </summary>
		private static string stringappname = Assembly.GetExecutingAssembly().GetName().Name;

		/// <summary>
		/// This program's folder under the user's application data folder, ending with a separator.
		/// </summary>
		public static string GetApplicationDataFolderPath()
		{
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), stringappname) + Path.DirectorySeparatorChar;
		}

		public static void VerifyAndCreateAppDataFolders()
		{
			Directory.CreateDirectory(GetApplicationDataFolderPath());
		}

		public static string GetApplicationVersionString()
		{
			return Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}

		public static string GetAppSetting(string stringkey, string stringdefault)
		{
			return Interaction.GetSetting(stringappname, "Settings", stringkey, stringdefault);
		}

		public static void SaveAppSetting(string stringkey, string stringvalue)
		{
			Interaction.SaveSetting(stringappname, "Settings", stringkey, stringvalue);
		}

		public static string GetThisComputerName()
		{
			return Environment.MachineName;
		}

		/// <summary>
		/// The text typed, or "" when cancelled.
		/// </summary>
		public static string InputBox(string stringprompt, string stringtitle, string stringdefault)
		{
			return Interaction.InputBox(stringprompt, stringtitle, stringdefault);
		}
	}
}
