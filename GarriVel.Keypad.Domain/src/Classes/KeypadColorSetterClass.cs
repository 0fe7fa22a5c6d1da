using System.Collections.Generic;
using GarriVel.GalraLix.Communication;
using GarriVel.GalraLix.Communication.Core;
using GarriVel.GalraLix.Communication.PID0x518.Classes;
using GarriVel.GalraLix.Tools;
using MaterCmdID = GarriVel.MasterIOBoard.Communication.DataID;
using ResetModifiers = GarriVel.MasterIOBoard.Communication.ResetModifiers;
namespace GarriVel.Keypad.Domain.Classes
{
    public class KeypadColorSetterClass : KeypadColorSetter
    {
		/// <summary>
		/// Writes the colour only when isFirstBank is set and shows it live only when
		/// showColorInKeypad is set, so the two happen independently.
		/// </summary>
		public void SetColor(string color, bool isFirstBank, bool showColorInKeypad)
		{
			GalraLixCapableDevice keypad = GalraLixCapableDeviceRepository.Instance;
			VisualizationData input = GalraLix.Communication.Core.ObjectFactory.NewVisualizationData(ResetModifiers.LEDON, 0, false, createCommandList(color));
			KeypadColorController keypadColorController = keypad as KeypadColorController;
			// Devices that are not a keypad colour controller are silently skipped.
			if (keypadColorController == null)
			{
				return;
			}
			if (isFirstBank)
			{
				keypadColorController.WriteRealTimeColor(MaterCmdID.SET_COLOR, input);
			}
			if (showColorInKeypad)
			{
				keypadColorController.SetRealTimeColor(input);
			}
		}

		private List<byte[]> createCommandList(string color)
		{
			byte[] commandList = new byte[12];
			commandList[0] = 0;
			commandList[1] = 131;
			commandList[2] = 1;
			commandList[3] = 0;
			commandList[4] = 0;
			commandList[5] = 0;
			byte alpha;
			Utils.GetColorComponents(color, out alpha, out commandList[6], out commandList[7], out commandList[8]);
			// Alpha is applied by scaling the channels, e.g. red 200 at alpha 128 gives
			// 200*128/255, about 100.4, which truncates to 100.
			if (alpha != 255)
			{
				commandList[6] = (byte)((decimal)commandList[6] * ((decimal)alpha / new decimal(255)));
				commandList[7] = (byte)((decimal)commandList[7] * ((decimal)alpha / new decimal(255)));
				commandList[8] = (byte)((decimal)commandList[8] * ((decimal)alpha / new decimal(255)));
			}
			commandList[9] = 0;
			commandList[10] = 0;
			commandList[11] = 0;
			return new List<byte[]>
			{
				commandList
			};
		}
    }
}
