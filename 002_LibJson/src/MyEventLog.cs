/*
 * Records one event as Json.NET properties with explicit keys: a timestamp, host and device
 * strings, and two 16-bit codes. Origin and Type are short, so a JSON number outside -32768..32767
 * cannot be read into them.
 */
using System;
using Newtonsoft.Json;


namespace LibJson
{
	public class MyEventLog
	{
		[JsonProperty(PropertyName = "TimeStamp")]
		public string TimeStamp { get; set; }
		[JsonProperty(PropertyName = "Origin")]
		public short Origin { get; set; }
		[JsonProperty(PropertyName = "Type")]
		public short Type { get; set; }
		[JsonProperty(PropertyName = "HostName")]
		public string HostName { get; set; }
		[JsonProperty(PropertyName = "Model")]
		public string Model { get; set; }
		[JsonProperty(PropertyName = "SN")]
		public string SN { get; set; }
		[JsonProperty(PropertyName = "Message")]
		public string Message { get; set; }
		[JsonProperty(PropertyName = "Description")]
		public string Description { get; set; }
	}
}
