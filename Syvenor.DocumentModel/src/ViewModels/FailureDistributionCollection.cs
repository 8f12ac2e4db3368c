namespace Syvenor.DocumentModel.ViewModels
{
	using System.Collections.ObjectModel;
	using Syvenor.DocumentModel.Interfaces;

	/// <summary>
	/// Represents the list of all supported <see cref="FailureDistribution"/> in the entire application
	/// </summary>
	public class FailureDistributionCollection : ObservableCollection<FailureDistribution>
	{
		/// <summary>
		/// The position of each entry matters because the existing comment says the order is used
		/// in xml, so new types go at the end and existing entries must not be reordered or
		/// removed.
		/// </summary>
		public FailureDistributionCollection()
			: base()
		{
			// Order is important, as being used in xml:

			Add(new FailureDistribution(FailureType.Exponential));
			// Everything from here on keeps its place in the list, so inserting a type above it
			// would shift the position of every later entry.
			Add(new FailureDistribution(FailureType.Weibull));
			Add(new FailureDistribution(FailureType.Linear));
			Add(new FailureDistribution(FailureType.Lognormal));
			Add(new FailureDistribution(FailureType.Fixed));
			Add(new FailureDistribution(FailureType.Normal));
			Add(new FailureDistribution(FailureType.Rectangular));
			Add(new FailureDistribution(FailureType.Seasonal));
			Add(new FailureDistribution(FailureType.Method));
			Add(new FailureDistribution(FailureType.Triangular));
			Add(new FailureDistribution(FailureType.CDFTable));

			// modif ajout fonction parabolic decay
			Add(new FailureDistribution(FailureType.PBD));
			// FIN modif ajout fonction parabolic decay

			Add(new FailureDistribution(FailureType.ExtremeLargeBlock));

		}
	}

}
