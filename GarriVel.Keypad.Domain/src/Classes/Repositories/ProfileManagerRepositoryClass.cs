using GarriVel.Keypad.Domain.Classes.Factories;
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;

namespace GarriVel.Keypad.Domain.Classes.Repositories
{
	/// <summary>
	/// Gives a single ProfileManagerHolder. It wraps a profile manager served over TCP remoting by
	/// another process, or a local one when none answers.
	/// </summary>
	public class ProfileManagerRepositoryClass
	{
		private static ProfileManager profileManager;
		#region Singleton implementation
		private static ProfileManagerHolder instance;
		
		public static ProfileManagerHolder Instance
		{
			get
			{
				if (instance == null)
				{
					createProfileManagerInstance();

					instance = new ProfileManagerHolderClass(profileManager);
				}
				return instance;
			}
		}

		private static void createProfileManagerInstance()
		{
			try
			{
				// Create a custom channel that will use the binary formatter
				var clientProvider = new BinaryClientFormatterSinkProvider();
				// Ticks make each channel name distinct, so registering it does not clash with an
				// existing name.
				var binaryChannel = new TcpClientChannel("KeypadProfileManager_tcp_" + DateTime.Now.Ticks, clientProvider);

				// Register our custom channel.
				ChannelServices.RegisterChannel(binaryChannel, false);

				// Client
				profileManager =
					(ProfileManager)Activator.GetObject(
						typeof(ProfileManager),
						"tcp://localhost:45520/KeypadProfileManager_SERVER");

				// Activator.GetObject only builds a proxy. Reading a member forces a round trip,
				// which throws here if no server is listening, so control moves to the local
				// fallback.
				var dummyGetProfile = profileManager.Modes;//Trigger the exception

				// Create custom channel
				var provider = new BinaryServerFormatterSinkProvider();
				// Full type filtering lets callers pass object references, such as
				// MarshalByRefObject instances, into this server.
				provider.TypeFilterLevel = TypeFilterLevel.Full;

				var properties = new Hashtable
				{
					{"port", 0},
					{"name", "ProfileManagerHolderClass_SERVER_" + DateTime.Now.Ticks},
					{"typeFilterLevel", TypeFilterLevel.Full},
					{"exclusiveAddressUse", false}, // false - allowing our channel to share a port
					{"rejectRemoteRequests",true} // true - allowing our channel only local requests
				};

				var channel = new TcpServerChannel(properties, provider);
				ChannelServices.RegisterChannel(channel, false);

				// Register our ProfileManagerHolderClass as a server-activated well known object
				RemotingConfiguration.RegisterWellKnownServiceType(typeof(ProfileManagerHolderClass), "ProfileManagerHolderClass_SERVER",
																											WellKnownObjectMode.SingleCall);

			}
			catch (Exception)
			{
				// Any failure, including after the remote proxy was reached, falls back to a local
				// manager. Channels already registered stay registered.
				profileManager = ObjectFactory.NewProfileManagerClass();
			}

			// A manager with no modes loaded reads its profile once here, whether local or remote.
			if (profileManager.Modes == null)
			{
				profileManager.LoadProfile();
			}
		}
		#endregion 
	}
}
