/*
 * Wraps a single MyPC under the JSON key pc, taken from the field name.
 */
using Newtonsoft.Json;


namespace LibJson
{
	public class MyScannerInfo
	{
		public MyPC pc;
	}
}
