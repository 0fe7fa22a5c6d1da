/*
 * Wraps a NotifyIcon for the tray: tooltip, icon, visibility, context menu and balloons. After
 * Release the inner icon is null and every other method returns without effect. Clicking an error
 * balloon in full mode opens a message box with BallonClickedText, and icon clicks are re-raised
 * as Click and DoubleClick once ChangeContextMenu has attached the handlers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using GarriVel.Tools;

namespace GarriVel.CommandCenter.Tools.Classes
{
	public class TrayIcon
	{
		private NotifyIcon icon = new NotifyIcon();
		/// <summary>
		/// Balloon display time in milliseconds, passed to ShowBalloonTip.
		/// </summary>
		private const int timeOut = 1000;
		public string BallonClickedText
		{
			private get; 
			set;
		}

		public string BalloonTipTitle
		{
			get { return icon.BalloonTipTitle; }
			set { icon.BalloonTipTitle = value; }
		}

		/// <summary>
		/// Kept because the balloon click event does not say which balloon was clicked.
		/// </summary>
		ToolTipIcon lastBallonShown = ToolTipIcon.None;

		public TrayIcon()
		{
			Initialize();
		}

		public event EventHandler DoubleClick;
		public event EventHandler Click;

		void Initialize()
		{
			icon.BalloonTipIcon = ToolTipIcon.None;
			icon.BalloonTipClicked += icon_BalloonTipClicked;
		}

		public void Release()
		{
			if (icon == null)
			{
				return;
			}

			icon.BalloonTipClicked -= icon_BalloonTipClicked;
			icon.Dispose();
			icon = null;
		}

		public void Show()
		{
			if (icon == null)
			{
				return;
			}

			icon.Visible = true;
		}

		public void Hide()
		{
			if (icon == null)
			{
				return;
			}

			icon.Visible = false;
		}

		public void ChangeToolTip(string toolTipText)
		{
			if (icon == null)
			{
				return;
			}

			// Long text is shortened to 63 characters, e.g. a 70-character tooltip becomes its
			// first 29 characters, " ... " and its last 29.
			if (toolTipText.Length >= 64)
			{
                string toolTipFirstPart = toolTipText.Substring(0, 29);
                string toolTipSecondPart = toolTipText.Substring(toolTipText.Length-29);

                toolTipText = string.Format("{0} ... {1}", toolTipFirstPart, toolTipSecondPart); 
			}

			icon.Text = toolTipText;
		}

		public void ChangeContextMenu(ContextMenu menu)
		{
			if (icon == null)
			{
				return;
			}

			icon.ContextMenu = menu;
			icon.DoubleClick += icon_DoubleClick;
			icon.Click += icon_Click;
		}

		public void ShowBalloon(string text, ToolTipIcon iconType)
		{
			if (icon == null)
			{
				return;
			}

			icon.BalloonTipIcon = iconType;

			lastBallonShown = iconType;

			icon.BalloonTipText = text;

			icon.ShowBalloonTip(timeOut);

		}

		public void ChangeIcon(Icon img)
		{
			if (icon == null)
			{
				return;
			}

			icon.Icon = img;
		}

		void icon_BalloonTipClicked(object sender, EventArgs e)
		{
			if (lastBallonShown != ToolTipIcon.Error || !UIModeServiceProvider.IsFullMode)
			{
				return;
			}

			string content = BallonClickedText;

			if (string.IsNullOrEmpty(content))
			{
				return;
			}

			// A null title becomes empty, so ToUpper cannot fail.
			string title = icon.BalloonTipTitle ?? "";

			MsgBox.Show(title.ToUpper(), content);
		}

		void OnDoubleClick()
		{
			if (DoubleClick != null)
			{
				// Subscribers receive a null sender and null arguments.
				DoubleClick.Invoke(null, null);
			}
		}

		void OnClick()
		{
			if (Click != null)
			{
				Click.Invoke(null, null);
			}
		}

		void icon_DoubleClick(object sender, EventArgs e)
		{
			OnDoubleClick();
		}

		void icon_Click(object sender, EventArgs e)
		{
			OnClick();
		}
	}
}
