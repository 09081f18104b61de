/*
 * Describes the JSON shapes for OCR results and file uploads. MyOCR nests a list of MyFiles, each
 * holding a path, a file name and a list of MyContent entries with page, text and key. MyOCR2
 * lists MyFiles2 entries that pair a JPEG location with a PDF location, and MyUploadfile wraps a
 * MyOCR2 under the OCR key together with a save path. Lists are null, not empty, when their key is
 * missing from the input.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LibJson
{
    // OCR
    public class MyOCR
    {
        [JsonProperty(PropertyName = "Keys")] public string Keys;
        /// <summary>
        /// UploadFile is a string here, unlike the Boolean of the same name in MySecurity, so the
        /// JSON value is kept as text.
        /// </summary>
        [JsonProperty(PropertyName = "UploadFile")] public string UploadFile;
        [JsonProperty(PropertyName = "Files")] public List<MyFiles> Files;
    }

    public class MyFiles
    {
        [JsonProperty(PropertyName = "Path")] public string Path;
        [JsonProperty(PropertyName = "File")] public string File;

        [JsonProperty(PropertyName = "Content")]
        public List<MyContent> Content;
    }

    public class MyContent
    {
        [JsonProperty(PropertyName = "Page")] public string Page;
        [JsonProperty(PropertyName = "Text")] public string Text;
        [JsonProperty(PropertyName = "Key")] public string Key;
    }

    // OCRUpload文件的格式
    public class MyOCR2
    {
        /// <summary>
        /// PDF可能同时存在一个或者多个文件位置列表
        /// </summary>
        [JsonProperty(PropertyName = "Files")]
        public List<MyFiles2> Files;

        /// <summary>
        /// 是否同时上传File，如果设置上传，JPEG/PDF文件需要上传，目前暂不支持 
        /// </summary>
        [JsonProperty(PropertyName = "UploadFile")]
        public string UploadFile;
    }

    public class MyFiles2
    {
        /// <summary>
        /// JPEG文件的本机位置列表
        /// </summary>
        [JsonProperty(PropertyName = "File")]
        public string File;
        /// <summary>
        /// PDF文件的本机位置列表
        /// </summary>
        [JsonProperty(PropertyName = "PDF")]
        public string PDF;
    }

    /// <summary>
    /// JSON类-统一上传文件
    /// </summary>
    public class MyUploadfile
    {
        /// <summary>
        /// 统一文件服务器保存路径-以\分隔
        /// </summary>
        [JsonProperty(PropertyName = "UI_SavePath")]
        public string UI_SavePath;

        [JsonProperty(PropertyName = "OCR")]
        public MyOCR2 OCR;
    }

}
