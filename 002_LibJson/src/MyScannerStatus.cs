/*
 * Reports a scanner's state for Json.NET: identity strings plus Online and ErrorCode as 64-bit
 * integers, so any JSON integer within long range fits; a missing key leaves 0.
 */
using Newtonsoft.Json;


namespace LibJson
{
	public class MyScannerStatus
	{
		[JsonProperty(PropertyName = "TimeStamp")]
		public string TimeStamp;
		[JsonProperty(PropertyName = "HostName")]
		public string HostName;
		[JsonProperty(PropertyName = "Model")]
		public string Model;
		[JsonProperty(PropertyName = "SN")]
		public string SN;
		[JsonProperty(PropertyName = "Online")]
		public long Online;
		[JsonProperty(PropertyName = "ErrorCode")]
		public long ErrorCode;
		[JsonProperty(PropertyName = "ErrorMessage")]
		public string ErrorMessage;
	}
}
