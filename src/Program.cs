using System;
using System.Windows.Forms;

namespace SoldaLin
{
	static class Program
	{
		/// <summary>
		/// The KIT6K Utility's start: runs its main window.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new frmKit6k());
		}
	}
}
