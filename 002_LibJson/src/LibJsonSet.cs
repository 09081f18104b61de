/*
 * Defines plain data classes that Newtonsoft.Json reads and writes. Each public field is bound to
 * the JSON key named in its JsonProperty attribute, so the key, not the field name, sets the wire
 * format. MyDownload holds a list of MyDownloadItem records, and MyMessage carries a nested
 * MyServerFunction. MySecurityKeys extends MyMessage, so one object holds every MyMessage key plus
 * a Security block of MySecurity. There are no methods or checks, and keys missing from the input
 * leave strings null and numbers or booleans at zero or false.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LibJson
{
    public class MyDownloadItem
    {
        [JsonProperty(PropertyName = "TimeStamp")] public string TimeStamp;
        [JsonProperty(PropertyName = "DeviceType")] public UInt32 DeviceType;            //0->FW,1->3in1
        [JsonProperty(PropertyName = "UpdateType")] public UInt32 UpdateType;           //1(MCU)->2(WIA UI)->3(WIA SN)->4(SN+UI,New)
        [JsonProperty(PropertyName = "FileType")] public string FileType;
        /// <summary>
        /// Length is UInt32, so during deserialization a negative number, or one above 4294967295,
        /// makes the conversion fail instead of being stored.
        /// </summary>
        [JsonProperty(PropertyName = "Length")] public UInt32 Length;
        [JsonProperty(PropertyName = "ID")] public string ID;
        [JsonProperty(PropertyName = "Vendor")] public string Vendor;
        [JsonProperty(PropertyName = "VID")] public string VID;
        [JsonProperty(PropertyName = "PID")] public string PID;
        [JsonProperty(PropertyName = "Name")] public string Name;
        [JsonProperty(PropertyName = "File")] public string File;
        [JsonProperty(PropertyName = "Version")] public string Version;
        [JsonProperty(PropertyName = "ReleaseDate")] public string ReleaseDate;
        [JsonProperty(PropertyName = "TargetScanner")] public string TargetScanner;
        [JsonProperty(PropertyName = "GroupName")] public string GroupName;
        [JsonProperty(PropertyName = "AutoInstalled")] public UInt32 AutoInstalled;
        [JsonProperty(PropertyName = "UpdateCountAllowed")] public UInt32 UpdateCountAllowed;
        [JsonProperty(PropertyName = "VersionRange")] public UInt32 VersionRange;             //0->无限制 1->最小 2->最大 3->范围
        [JsonProperty(PropertyName = "VersionLimit")] public string VersionLimit;
        [JsonProperty(PropertyName = "Link")] public string Link;
        [JsonProperty(PropertyName = "Checksum")] public string Checksum;
    }

    public class MyDownload
    {
        /// <summary>
        /// The list sits under the JSON key "name", not "MyListItem". An input without that key
        /// leaves the field null, so code that iterates it must check for null first.
        /// </summary>
        [JsonProperty(PropertyName = "name")] public List<MyDownloadItem> MyListItem;
    }

    public class MyServerFunction
    {
        [JsonProperty(PropertyName = "update")] public Int32 update;
        [JsonProperty(PropertyName = "deviceinfo")] public Int32 deviceinfo;
        /// <summary>
        /// event is a C# keyword, so the field is named events and the attribute keeps the JSON key
        /// as "event".
        /// </summary>
        [JsonProperty(PropertyName = "event")] public Int32 events;
        [JsonProperty(PropertyName = "job")] public Int32 job;
    }

    public class MyMessage
    {
        [JsonProperty(PropertyName = "ServerName")] public string ServerName;
        [JsonProperty(PropertyName = "ServerVersion")] public string ServerVersion;
        [JsonProperty(PropertyName = "ServerBuildDate")] public string ServerBuildDate;
        /// <summary>
        /// This nested object is null when the JSON has no ServerFunction key or sets it to null.
        /// </summary>
        [JsonProperty(PropertyName = "ServerFunction")] public MyServerFunction ServerFunction;
        [JsonProperty(PropertyName = "DbName")] public string DbName;
        [JsonProperty(PropertyName = "DbVersion")] public string DbVersion;
        [JsonProperty(PropertyName = "UpdateInterval")] public Int32 UpdateInterval;
        [JsonProperty(PropertyName = "StatusInterval")] public Int32 StatusInterval;
        /// <summary>
        /// Encryption and the power flags below are Int32 values, unlike the Boolean fields of
        /// MySecurity, so the JSON carries numbers for them rather than true or false.
        /// </summary>
        [JsonProperty(PropertyName = "Encryption")] public Int32 Encryption;
        [JsonProperty(PropertyName = "PowerSavingEnabled")] public Int32 PowerSavingEnabled;
        [JsonProperty(PropertyName = "PowerSavingTime")] public Int32 PowerSavingTime;
        [JsonProperty(PropertyName = "PowerOffEnabled")] public Int32 PowerOffEnabled;
        [JsonProperty(PropertyName = "PowerOffTime")] public Int32 PowerOffTime;
        [JsonProperty(PropertyName = "Url")] public string Url;
        [JsonProperty(PropertyName = "Status")] public string Status;
        [JsonProperty(PropertyName = "Message")] public string Message;
    }

    public class MyLogin
    {
        [JsonProperty(PropertyName = "Name")] public string Name;
        [JsonProperty(PropertyName = "Password")] public string Password;
    }

    public class MySecurity
    {
        [JsonProperty(PropertyName = "Enabled")] public Boolean Enabled;
        [JsonProperty(PropertyName = "UploadFile")] public Boolean UploadFile;
        [JsonProperty(PropertyName = "LocaleID")] public string LocaleID;
        [JsonProperty(PropertyName = "Language")] public string Language;
        [JsonProperty(PropertyName = "Keys")] public string Keys;
        [JsonProperty(PropertyName = "FileUrl")] public string FileUrl;
    }

    /// <summary>
    /// Through inheritance, serializing a MySecurityKeys writes the inherited MyMessage keys
    /// together with Security, and deserializing fills both from a single JSON object.
    /// </summary>
    public class MySecurityKeys : MyMessage
    {
        [JsonProperty(PropertyName = "Security")] public MySecurity Security;
    }

}
