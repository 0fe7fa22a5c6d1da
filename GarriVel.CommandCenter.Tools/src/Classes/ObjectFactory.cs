/*
 * Wires the tool classes to readers from the shared GarriVel.Tools factory. Every method except
 * NewUIModeProvider builds a new object on each call.
 */
using GarriVel.Tools;
using GarriVel.Tools.Classes;

namespace GarriVel.CommandCenter.Tools.Classes
{
	public class ObjectFactory
	{
		private static readonly ObjectFactory Instance = new ObjectFactory();

		/// <summary>
		/// Holds the single UI mode provider, so every caller shares its cached mode.
		/// </summary>
		static UIModeProvider uiMode;

		static internal ChassisColorReader NewChassisColorReader()
		{
			return new ChassisColorReaderClass();
		}

		public static ImageNameFormatter NewImageNameFormatter()
		{
			// The formatter reads its chassis color through this reader, so it must be set here.
			return new ImageNameFormatterClass
			       		    {
			       		    	ColorReader = NewChassisColorReader(),
			       		    };
		}

		public static ManufacturerProvider NewManufacturerProvider()
		{
			return new ManufacturerProviderClass
			       		    {
			       		    	ManufacturerReader = GarriVel.Tools.Classes.ObjectFactory.NewManufacturerReader(),
			       		    };
		}

		public static ModelProvider NewModelProvider()
		{
			return new ModelProviderClass
			       		    {
			       		    	WMIModelReader = GarriVel.Tools.Classes.ObjectFactory.NewWMIModelReader(),
								RegistryModelReader = GarriVel.Tools.Classes.ObjectFactory.NewRegistryModelReader()
			       		    };
		}

		public static ModelProviderWithBoardSupport NewModelProviderWithBoardSupportClass(ReadModelFromBoardDelegate readBoardModelDelegate)
		{
			// Uses the same WMI and registry readers as NewModelProvider, plus the delegate that
			// reads the model from the board.
			return new ModelProviderWithBoardSupportClass(readBoardModelDelegate) 
			       		    {
			       		    	WMIModelReader = GarriVel.Tools.Classes.ObjectFactory.NewWMIModelReader(),
								RegistryModelReader = GarriVel.Tools.Classes.ObjectFactory.NewRegistryModelReader()
			       		    };
		}

		public static UIModeProvider NewUIModeProvider()
		{
			// The first call creates the provider over the local-machine application key and
			// stores it; later calls return that same instance.
			return uiMode ?? 
			       (uiMode = new UIModeProviderClass
			       		     {
			       		     	RegistryService = GarriVel.Tools.Classes.ObjectFactory.NewRegistryService(false, Microsoft.Win32.Registry.LocalMachine, @"Software", @"Cyberel\Command Center")
			       		     });
		}
	}
}
