/*
 * A fixed-size modal dialog naming the product and its assembly version, closed by its single OK
 * button.
 */
using System;
using System.Windows.Forms;

namespace FindInFiles
{
	/// <summary>
	/// Shows the product's name and version
	/// </summary>
	class About : Form
	{
		private System.Windows.Forms.Label productLabel;
		private System.Windows.Forms.Button okBtn;

		public About()
		{
			this.productLabel = new System.Windows.Forms.Label();
			this.okBtn = new System.Windows.Forms.Button();

			this.productLabel.AutoSize = true;
			this.productLabel.Location = new System.Drawing.Point(12, 20);
			this.productLabel.Name = "productLabel";
			this.productLabel.Text = Program.Product + " " + Program.Version;

			this.okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okBtn.Location = new System.Drawing.Point(197, 60);
			this.okBtn.Name = "okBtn";
			this.okBtn.Text = "OK";

			// OK is both accept and cancel button, so Enter and Esc each close the dialog with
			// DialogResult.OK.
			this.AcceptButton = this.okBtn;
			this.CancelButton = this.okBtn;
			this.ClientSize = new System.Drawing.Size(284, 95);
			this.Controls.AddRange(new Control[] { productLabel, okBtn });
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			// Application.OpenForms finds the open dialog by this name.
			this.Name = "About";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About " + Program.Product;
		}
	}
}
