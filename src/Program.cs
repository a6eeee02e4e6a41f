/*
 * Entry point that runs the main window on an STA thread, plus the product name and version shown
 * in window titles.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace FindInFiles
{
	static class Program
	{
		public const string Product = "Find In Files";
		/// <summary>
		/// Read once from assembly metadata.
		/// </summary>
		public static readonly string Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new MainForm());
		}
	}
}
