namespace GarriVel.CommandCenter.Tools.Classes
{
	/// <summary>
	/// Chooses between real-time and registry model names when an ALX model is involved.
	/// </summary>
	public static class ModelVerificator
	{
		/// <summary>
		/// E.g. real-time "X-R1" with registry "ALX" returns "ALX"; real-time "ALX" always wins;
		/// neither ALX keeps real-time.
		/// </summary>
		public static string ALXModelShouldPrevail(string realTimeModel, string registryModel)
		{
			// Output what is already there in case it does not meet the ALX conditions
			if (string.IsNullOrEmpty(registryModel) || realTimeModel == registryModel || 
					 (!realTimeModel.ToLower().Contains("alx") && !registryModel.ToLower().Contains("alx")))
			{ 
				return realTimeModel;
			}

			// If we reached this point, the conditions are met and we need to return the right value:
			string resultingModel = realTimeModel.ToLower().Contains("alx") ? realTimeModel : registryModel;

			return resultingModel;
		}
	}
}
