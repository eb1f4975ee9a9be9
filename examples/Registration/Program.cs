using System;
using System.Windows.Forms;
using SoldaLin;

namespace Registration
{
	static class Program
	{
		/// <summary>
		/// Opens the MELLENIA registration dialog as a product does: with the product name given on
		/// the command line, "SD Database Utility" when none is.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.Run(new frmRegistration(args.Length > 0 ? args[0] : "SD Database Utility"));
		}
	}
}
