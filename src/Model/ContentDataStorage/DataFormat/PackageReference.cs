using System.Collections.Generic;

namespace Install.Model.ContentDataStorage.DataFormat
{
	public class PackageReference
	{
		/// <summary>
		/// Server-relative path to the package XML.
		/// </summary>
		public string PackageInfoPath { get; set; }

		/// <summary>
		/// Destinations this reference applies to; null or empty never matches.
		/// </summary>
		public List<string> DestinationList { get; set; }
	}
}
