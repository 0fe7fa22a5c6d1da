/*
 * Lazily sets up one shared MacroRecordingSynchronizer per application domain and wraps it in a
 * server or client holder. It first tries to reach a synchronizer published by another process
 * over .NET Remoting TCP on localhost port 45520. If that attempt throws, it falls back to a local
 * instance from ObjectFactory. Server and Client each register their own loopback-only TCP server
 * channel and well-known holder type, then build the holder around the shared synchronizer.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using GarriVel.Keypad.Domain.Classes.Factories;

namespace GarriVel.Keypad.Domain.Classes.Repositories
{
	public class MacroRecordingSynchronizerRepositoryClass
	{
		/// <summary>
		/// Shared by both holders. It is created by whichever of Server or Client is read first,
		/// and the other reuses it.
		/// </summary>
		private static MacroRecordingSynchronizer macroRecordingSynchronizer;
		private static MacroRecordingSynchronizerServer serverHolder;
		private static MacroRecordingSynchronizerClient clientHolder;
		
		public static MacroRecordingSynchronizerServer Server {
			get {
				if(serverHolder == null) {
					createServerInstance();
				}
				
				return serverHolder;
			}
		}
		
		public static MacroRecordingSynchronizerClient Client {
			get {
				if(clientHolder == null) {
					createClientInstance();
				}
				
				return clientHolder;
			}
		}
		
		private static void createMacroRecordingSynchronizerInstance() {
			try {
				BinaryClientFormatterSinkProvider provider = new BinaryClientFormatterSinkProvider();
				
				// Adding the current tick count gives the channel a distinct name, since
				// RegisterChannel throws when a channel with the same name is already registered.
				TcpClientChannel channel = new TcpClientChannel("MacroRecordingSynchronizer_tcp_" + DateTime.Now.Ticks, provider);
				ChannelServices.RegisterChannel(channel, false);
				
				// Activator.GetObject only builds a proxy and does not contact the server yet.
				macroRecordingSynchronizer = (MacroRecordingSynchronizer)Activator.GetObject(typeof(MacroRecordingSynchronizer),
				                                              "tcp://localhost:45520/MacroRecordingSynchronizer_SERVER");
				
				// Reading the property forces a real call. If nothing is listening on the port,
				// this throws and the catch switches to a local instance.
				var result = macroRecordingSynchronizer.DummyProperty;
		        
			} catch(Exception) {
				// Used when no other process publishes a synchronizer, so both holders then share
				// this in-process object.
				macroRecordingSynchronizer = ObjectFactory.NewMacroRecordingSynchronizerClass();
			}
		}
		
		private static void createServerInstance() {
			if(macroRecordingSynchronizer == null) {
				createMacroRecordingSynchronizerInstance();
			}
			
			BinaryServerFormatterSinkProvider provider = new BinaryServerFormatterSinkProvider();
			provider.TypeFilterLevel = TypeFilterLevel.Full; 
			
			Hashtable properties = new Hashtable();
			// Port 0 lets the operating system choose any free port.
			properties["port"] = 0; 
			properties["name"] = "MacroRecordingSynchronizerServerHolderClass_SERVER_" + DateTime.Now.Ticks; 
			// Full deserialization is needed so delegates and MarshalByRefObject references, such
			// as event subscriptions, can cross the channel.
			properties["typeFilterLevel"] = TypeFilterLevel.Full;
			
			properties["exclusiveAddressUse"] = false; 
        	// Accepts connections from the local machine only.
        	properties["rejectRemoteRequests"] = true; 
       		
			TcpServerChannel channel = new TcpServerChannel(properties, provider); 
			ChannelServices.RegisterChannel(channel, false);
	        
	        // In SingleCall mode, each remote call to this URI is served by a newly created
	        // instance of the type.
	        RemotingConfiguration.RegisterWellKnownServiceType(typeof(MacroRecordingSynchronizerServerHolderClass),
	                                                           "MacroRecordingSynchronizerServerHolderClass_SERVER",
	                                                           WellKnownObjectMode.SingleCall);
	        
	        // The holder returned to local callers is built directly around the shared
	        // synchronizer.
	        serverHolder = new MacroRecordingSynchronizerServerHolderClass(macroRecordingSynchronizer);
		}
		
		/// <summary>
		/// Mirrors createServerInstance, but uses the client holder's channel name, URI and type.
		/// </summary>
		private static void createClientInstance() {
			if(macroRecordingSynchronizer == null) {
				createMacroRecordingSynchronizerInstance();
			}
			
			BinaryServerFormatterSinkProvider provider = new BinaryServerFormatterSinkProvider();
			provider.TypeFilterLevel = TypeFilterLevel.Full; 
			
			Hashtable properties = new Hashtable();
			properties["port"] = 0; 
			properties["name"] = "MacroRecordingSynchronizerClientHolderClass_SERVER_" + DateTime.Now.Ticks; 
			properties["typeFilterLevel"] = TypeFilterLevel.Full;
			
			properties["exclusiveAddressUse"] = false; 
        	properties["rejectRemoteRequests"] = true; 
       		
			TcpServerChannel channel = new TcpServerChannel(properties, provider); 
			ChannelServices.RegisterChannel(channel, false);
	        
	        RemotingConfiguration.RegisterWellKnownServiceType(typeof(MacroRecordingSynchronizerClientHolderClass),
	                                                           "MacroRecordingSynchronizerClientHolderClass_SERVER",
	                                                           WellKnownObjectMode.SingleCall);
	        
	        clientHolder = new MacroRecordingSynchronizerClientHolderClass(macroRecordingSynchronizer);
		}
	}
}
