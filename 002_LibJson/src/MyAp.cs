/*
 * Holds a name and version string pair, mapped by Json.NET to the keys Name and Ver.
 */
using Newtonsoft.Json;


namespace LibJson
{
	public class MyAp
	{
		[JsonProperty(PropertyName = "Name")]
		public string Name;
		[JsonProperty(PropertyName = "Ver")]
		public string Ver;
	}
}
