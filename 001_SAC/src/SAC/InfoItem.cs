/*
 * Holds string and numeric descriptors, file paths and an optional nested MyDownloadItem, each
 * mapped by Newtonsoft.Json to a key named like its field. Equality and hashing use only Tag, Type
 * and Model, so items with that same triple count as one.
 */
using System;
using LibJson;

namespace SAC
{
    public class InfoItem
    {
        /// <summary>
        /// If the JSON lacks this key, Tag keeps its initializer value of 0.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Tag")]
        public uint Tag = 0;

        [Newtonsoft.Json.JsonProperty("ID")]
        public int ID = 0;

        [Newtonsoft.Json.JsonProperty("Type")]
        public string Type;

        [Newtonsoft.Json.JsonProperty("Model")]
        public string Model;

        [Newtonsoft.Json.JsonProperty("Version")]
        public string Version;

        [Newtonsoft.Json.JsonProperty("SN")]
        public string SN;
        
        [Newtonsoft.Json.JsonProperty("VID")]
        public string VID;

        [Newtonsoft.Json.JsonProperty("PID")]
        public string PID;

        [Newtonsoft.Json.JsonProperty("LinkName")]
        public string LinkName;

        [Newtonsoft.Json.JsonProperty("RegPath")]
        public string RegPath;

        [Newtonsoft.Json.JsonProperty("FileSavePath")]
        public string FileSavePath;

        /// <summary>
        /// Stays null unless the JSON supplies this key; comparison ignores it.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("ServerMyDownloadItem")]
        public MyDownloadItem ServerMyDownloadItem = null;

        #region override functions by added for Compare
        /// <summary>
        /// Equal only when Tag, Type and Model all match by ordinal string comparison; e.g. two
        /// items with Tag 3, Type "A", Model "B" are equal even if their SN or paths differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            else
            {
                InfoItem b = obj as InfoItem;
                if (b == null)
                {
                    return false;
                }
                else
                {
                    if (((this.Tag == b.Tag) && (this.Type == b.Type) && (this.Model == b.Model)))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// A null Type or Model hashes as an empty string, so hashing doesn't throw.
        /// </summary>
        public override int GetHashCode()
        {
            // Built from the fields Equals compares, so equal items hash alike.
            return Tag.GetHashCode() ^ (Type ?? "").GetHashCode() ^ (Model ?? "").GetHashCode();
        }
        #endregion
    }

}
