namespace GarriVel.CommandCenter.Tools.Classes
{
	public class ModelProviderWithBoardSupportClass : ModelProviderClass, ModelProviderWithBoardSupport
	{
		private readonly ReadModelFromBoardDelegate readModelFromBoard;

		public ModelProviderWithBoardSupportClass(ReadModelFromBoardDelegate readBoardModelDelegate)
		{
			readModelFromBoard = readBoardModelDelegate;
		}
		
		/// <summary>
		/// Returns true only when the model was corrected against the registry value; model always
		/// holds the value to use.
		/// </summary>
		public bool ReadRealtimeModelAndSyncWithRegistryValueIfNeeded(out string model)
		{
			bool readSuccessful = readModelFromBoard(out model);

			// if the model is read successfully from board, all good, just use it. 
			// Otherwise, try to get the model from WMI:
			if (!readSuccessful)
			{
				// Board read failure falls back to WMI, which may still disagree with the
				// registry.
				model = FromWMI;
			}
			
			// Make corrections to the model if needed: some machines do not return a valid model via WMI so the value in the Registry
			// should take precedence (ALX models can contain R1, R2 while the Registry provide correct data)
			string modelToUse = ModelVerificator.ALXModelShouldPrevail(model, FromRegistry);

			// False means no correction was made, so the caller has nothing to sync.
			if (model == modelToUse) return false;

			model = modelToUse;

			return true;
		}
	}
}
