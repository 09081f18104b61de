/*
 * Defines JSON records for update delivery. MyUpdateFileusage reports the use of one update file
 * on a host, and UpdateInfo carries a list of UpdateItem entries under the UpdateInfo key.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LibJson
{
    public class MyUpdateFileusage
    {
        [JsonProperty(PropertyName = "UpdateFileID")] public string UpdateFileID;
        [JsonProperty(PropertyName = "VID")] public string VID;
        [JsonProperty(PropertyName = "HostName")] public string HostName;
        [JsonProperty(PropertyName = "ProductName")] public string ProductName;
        [JsonProperty(PropertyName = "ProductSN")] public string ProductSN;
        [JsonProperty(PropertyName = "IP")] public string IP;
        [JsonProperty(PropertyName = "MAC")] public string MAC;
        [JsonProperty(PropertyName = "Software")] public string Software;

        /// <summary>
        /// Status, Message and TimeStamp are free text, and no format is parsed or checked here.
        /// </summary>
        [JsonProperty(PropertyName = "Status")] public string Status;
        [JsonProperty(PropertyName = "Message")] public string Message;
        [JsonProperty(PropertyName = "TimeStamp")] public string TimeStamp;
    }

    public class UpdateItem
    {
        [JsonProperty(PropertyName = "Type")] public string Type;
        [JsonProperty(PropertyName = "Name")] public string Name;
        [JsonProperty(PropertyName = "Ver")] public string Ver;
        [JsonProperty(PropertyName = "TargetScanner")] public string TargetScanner;
        [JsonProperty(PropertyName = "UpdateGroup")] public string UpdateGroup;
        [JsonProperty(PropertyName = "TimePeriod")] public string TimePeriod;
        [JsonProperty(PropertyName = "StartTime")] public string StartTime;
        [JsonProperty(PropertyName = "EndTime")] public string EndTime;
        /// <summary>
        /// AutoInstalled is a bool here but a UInt32 in MyDownloadItem, so the two records expect
        /// different JSON value types for the same key name.
        /// </summary>
        [JsonProperty(PropertyName = "AutoInstalled")] public bool AutoInstalled;
        [JsonProperty(PropertyName = "Url")] public string Url;
        [JsonProperty(PropertyName = "Size")] public string Size;
    }

    public class UpdateInfo
    {
        /// <summary>
        /// The field name updateList differs from the JSON key UpdateInfo. A missing key leaves the
        /// list null.
        /// </summary>
        [JsonProperty(PropertyName = "UpdateInfo")] public List<UpdateItem> updateList;
    }
}
