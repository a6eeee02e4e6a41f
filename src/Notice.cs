using System;
using System.Windows.Forms;

namespace FindInFiles
{
	/// <summary>
	/// A modal notice that the user can choose not to see again (remembered in the settings)
	/// </summary>
	class Notice : Form
	{
		private System.Windows.Forms.Label textLabel;
		private System.Windows.Forms.CheckBox dontShowCheckBox;
		private System.Windows.Forms.Button okBtn;
		private System.Windows.Forms.Button cancelBtn;

		private Notice(bool cancel, string caption, string text)
		{
			this.textLabel = new System.Windows.Forms.Label();
			this.dontShowCheckBox = new System.Windows.Forms.CheckBox();
			this.okBtn = new System.Windows.Forms.Button();
			this.cancelBtn = new System.Windows.Forms.Button();

			this.textLabel.Location = new System.Drawing.Point(12, 12);
			this.textLabel.Name = "textLabel";
			this.textLabel.Size = new System.Drawing.Size(360, 60);
			this.textLabel.Text = text;

			this.dontShowCheckBox.AutoSize = true;
			this.dontShowCheckBox.Location = new System.Drawing.Point(12, 84);
			this.dontShowCheckBox.Name = "dontShowCheckBox";
			this.dontShowCheckBox.Text = "Don't show this again";

			this.okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okBtn.Location = new System.Drawing.Point(216, 112);
			this.okBtn.Name = "okBtn";
			this.okBtn.Text = "OK";

			this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelBtn.Location = new System.Drawing.Point(297, 112);
			this.cancelBtn.Name = "cancelBtn";
			this.cancelBtn.Text = "Cancel";
			this.cancelBtn.Visible = cancel;

			this.AcceptButton = this.okBtn;
			this.CancelButton = this.cancelBtn;
			this.ClientSize = new System.Drawing.Size(384, 147);
			this.Controls.AddRange(new Control[] { textLabel, dontShowCheckBox, okBtn, cancelBtn });
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Notice";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = caption;
		}

		/// <summary>
		/// Shows the notice unless the user asked not to see it again
		/// </summary>
		/// <param name="cancel">Whether Cancel is offered</param>
		/// <param name="name">Name the "Don't show this again" choice is remembered by</param>
		/// <returns>false when the user cancels</returns>
		public static bool Show(IWin32Window owner, bool cancel, string name, string caption, string text)
		{
			bool hidden;
			Settings.ReadBool(out hidden, "Notices", name, false);
			if (hidden) return true;

			using (Notice notice = new Notice(cancel, caption, text))
			{
				if (notice.ShowDialog(owner) != DialogResult.OK) return false;

				if (notice.dontShowCheckBox.Checked) Settings.WriteBool("Notices", name, true);
				return true;
			}
		}
	}
}
