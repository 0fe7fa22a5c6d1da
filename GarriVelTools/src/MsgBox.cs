using System.Windows.Forms;

namespace GarriVel.Tools
{
	public enum MsgBoxButtons
	{
		OK,
		OKCancel,
		OkCancel = OKCancel,
		YesNo,
		YesNoCancel,
		RetryCancel
	}

	public enum MsgBoxIcon
	{
		None,
		Information,
		Question,
		Warning,
		Exclamation,
		Error
	}

	public enum MsgBoxResult
	{
		None,
		OK,
		Cancel,
		Yes,
		No,
		Retry,
		Ignore
	}

	/// <summary>
	/// The suite's message box: title first, then the text; a Windows Forms message box shows it.
	/// </summary>
	public static class MsgBox
	{
		public static MsgBoxResult Show(string title, string text)
		{
			return Show(title, text, MsgBoxIcon.None, MsgBoxButtons.OK);
		}

		public static MsgBoxResult Show(string title, string text, MsgBoxIcon icon)
		{
			return Show(title, text, icon, MsgBoxButtons.OK);
		}

		public static MsgBoxResult Show(string title, string text, MsgBoxIcon icon, MsgBoxButtons buttons)
		{
			DialogResult result = MessageBox.Show(text, title, ToButtons(buttons), ToIcon(icon));

			switch (result)
			{
				case DialogResult.OK: return MsgBoxResult.OK;
				case DialogResult.Cancel: return MsgBoxResult.Cancel;
				case DialogResult.Yes: return MsgBoxResult.Yes;
				case DialogResult.No: return MsgBoxResult.No;
				case DialogResult.Retry: return MsgBoxResult.Retry;
				case DialogResult.Ignore: return MsgBoxResult.Ignore;
			}

			return MsgBoxResult.None;
		}

		static MessageBoxButtons ToButtons(MsgBoxButtons buttons)
		{
			switch (buttons)
			{
				case MsgBoxButtons.OKCancel: return MessageBoxButtons.OKCancel;
				case MsgBoxButtons.YesNo: return MessageBoxButtons.YesNo;
				case MsgBoxButtons.YesNoCancel: return MessageBoxButtons.YesNoCancel;
				case MsgBoxButtons.RetryCancel: return MessageBoxButtons.RetryCancel;
			}

			return MessageBoxButtons.OK;
		}

		static MessageBoxIcon ToIcon(MsgBoxIcon icon)
		{
			switch (icon)
			{
				case MsgBoxIcon.Information: return MessageBoxIcon.Information;
				case MsgBoxIcon.Question: return MessageBoxIcon.Question;
				case MsgBoxIcon.Warning: return MessageBoxIcon.Warning;
				case MsgBoxIcon.Exclamation: return MessageBoxIcon.Exclamation;
				case MsgBoxIcon.Error: return MessageBoxIcon.Error;
			}

			return MessageBoxIcon.None;
		}
	}
}
