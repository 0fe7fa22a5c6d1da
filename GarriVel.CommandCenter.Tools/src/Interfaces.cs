using System;
using System.Windows.Forms;
using System.Windows.Media;
using GarriVel.CommandCenter.Tools.Classes;

namespace GarriVel.CommandCenter.Tools
{
	public interface RequiredAppArgs
	{
		/// <summary>The executable, with its path.</summary>
		string Name { get; }

		string Parameters { get; }

		/// <summary>Milliseconds to wait after starting it.</summary>
		int Delay { get; }
	}

	public interface RequiredApplicationsLauncher
	{
		void LaunchApplications();
	}

	public interface ICommandCenterDefaultModuleReader
	{
		string GetDefaultModule();
	}

	public interface ICommandCenterDefaultModuleWriter
	{
		void SetDefaultModule(string module);
	}

	public interface ICommandCenterWindowControlReader
	{
		string GetWindowState();

		bool GetWindowLocation(out int left, out int top, out int width, out int height);
	}

	public interface ICommandCenterWindowControlWriter
	{
		void SetWindowState(string state);

		void SetWindowLocation(int left, int top, int width, int height);
	}

	public interface ICommandCenterSupportPageReader
	{
		string GetSupportPage();
	}

	public interface BankColorReader
	{
		string Read(string bank, string defaultColor);
	}

	public interface BankColorDataWriter
	{
		void Write(string bank, string color);
	}

	public interface BankColorSentinel
	{
		event Action BankColorChanged;

		void Start();

		void Stop();
	}

	public interface BankData
	{
		string Name { get; }

		SolidColorBrush Color { get; set; }
	}

	/// <summary>Watches one key under the current user (Location is its path).</summary>
	public interface RegistryWatcher
	{
		string Location { get; set; }

		event Action EntryChanged;

		void Start();

		void Stop();
	}

	public interface ChassisColorReader
	{
		string ReadChassisColor();

		string ReadChassisColorFromBoard();

		string ReadChassisColorFromRegistry();
	}

	public enum ImageType
	{
		Swatch,
		ModelSystem
	}

	public interface ImageNameFormatter
	{
		string ToString(ImageType imageType, string model);

		string ToString(ImageType imageType, string model, string pathFormat);

		string ToString(ImageType imageType, string model, string color, string pathFormat);

		string ChassisColor { get; }
	}

	public enum Manufacturer
	{
		Unknown,
		Cyberel,
		Dell
	}

	public interface ManufacturerProvider
	{
		Manufacturer Manufacturer { get; }
	}

	public interface ModelProvider
	{
		string FromWMI { get; }

		string FromRegistry { get; }
	}

	public delegate bool ReadModelFromBoardDelegate(out string model);

	public interface ModelProviderWithBoardSupport : ModelProvider
	{
		bool ReadRealtimeModelAndSyncWithRegistryValueIfNeeded(out string model);
	}

	public enum UIMode
	{
		Full,
		Lite
	}

	public interface UIModeProvider
	{
		UIMode Mode { get; }
	}

	public interface TrayIconOperations
	{
		TrayIcon Icon { set; }

		void ShowBalloon(string msg, ToolTipIcon iconType);

		void ChangeContextMenu(ContextMenu menu);
	}
}
