/*
 * Debug module entry: localized display names plus an install option string.
 */
using System.Collections.Generic;
using Install.Model.ContentServer.Entities;

namespace Install.Model.Debug
{
	public class DebugModuleInfo
	{
		public List<LocalizedValue> DisplayNameList { get; set; }

		public string InstallOption { get; set; }
	}
}
