/*
 * A short scanner summary held in MyPC.ScannerInfo, with model, TWAIN version, serial number and
 * IDs all stored as strings, so their formatting stays unchanged.
 */
using Newtonsoft.Json;


namespace LibJson
{
	public class MySimpleScannerInfo
	{
		[JsonProperty(PropertyName = "ModelName")]
		public string ModelName;
		[JsonProperty(PropertyName = "TwainVersion")]
		public string TwainVersion;
		[JsonProperty(PropertyName = "SN")]
		public string SN;
		[JsonProperty(PropertyName = "VID")]
		public string VID;
		[JsonProperty(PropertyName = "PID")]
		public string PID;
	}
}
