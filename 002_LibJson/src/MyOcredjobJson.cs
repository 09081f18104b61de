/*
 * Holds the header of one OCR job (host, user, model, serial number and app name, all as strings),
 * with its MyOCR results nested under the OCR key for Newtonsoft.Json.
 */
using Newtonsoft.Json;

namespace LibJson
{
    public class MyOcredjobJson
    {
        [JsonProperty(PropertyName = "TimeStamp")] public string TimeStamp;
        [JsonProperty(PropertyName = "HostName")] public string HostName;
        [JsonProperty(PropertyName = "UserName")] public string UserName;
        [JsonProperty(PropertyName = "Model")] public string Model;
        [JsonProperty(PropertyName = "SN")] public string SN;
        [JsonProperty(PropertyName = "UI_ApName")] public string UI_ApName;

        [JsonProperty(PropertyName = "OCR")]
        public MyOCR OCR;
    }
}
