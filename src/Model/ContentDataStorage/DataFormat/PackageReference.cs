/*
 * XML-serialized link from a package info path to the destinations it serves, each written as a
 * Destination element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Install.Model.ContentDataStorage.DataFormat
{
	public class PackageReference
	{
		public string PackageInfoPath { get; set; }

		[XmlArrayItem("Destination")]
		public List<string> DestinationList { get; set; }
	}
}
