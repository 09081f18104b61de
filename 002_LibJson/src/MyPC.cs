/*
 * Describes one PC for Json.NET: host, OS and network details as strings, plus lists of
 * MySimpleScannerInfo and MyAp entries. The two list fields have no attribute, so their field
 * names are used as the JSON keys.
 */
using System.Collections.Generic;
using Newtonsoft.Json;


namespace LibJson
{
	public class MyPC
	{
		[JsonProperty(PropertyName = "TimeStamp")]
		public string TimeStamp;
		[JsonProperty(PropertyName = "HostName")]
		public string HostName;
		[JsonProperty(PropertyName = "OS")]
		public string OS;
		[JsonProperty(PropertyName = "IP")]
		public string IP;
		[JsonProperty(PropertyName = "SubnetMask")]
		public string SubnetMask;
		[JsonProperty(PropertyName = "MAC")]
		public string MAC;
		public List<MySimpleScannerInfo> ScannerInfo;
		public List<MyAp> ApInfo;
	}
}
