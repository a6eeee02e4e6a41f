using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace FindInFiles
{
	/// <summary>
	/// Invites the user to support the project with a donation via PayPal
	/// </summary>
	static class Donate
	{
		public static void Show(IWin32Window owner)
		{
			DialogResult result = MessageBox.Show(owner, "Find In Files is free. If you find it useful, please consider donating the amount of your choice via PayPal.\n\nPress OK to open the donation page in your browser.", "Donate", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);

			if (result == DialogResult.OK)
				Process.Start("http://www.findtool.example/findinfiles/donate/");
		}
	}
}
