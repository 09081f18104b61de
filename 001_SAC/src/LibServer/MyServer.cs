/*
 * Sends HTTP requests with HttpWebRequest and reduces every outcome to a bool plus text: true with
 * the response body read as UTF-8, or false with the exception message. Each request is built by
 * CreateRequest, which sets method, timeout and optional Authorization header. JSON calls share
 * SendJson, while file transfers stream directly between a FileStream and the request or response.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace LibServer
{
    /// <summary>
    /// HTTP calls to the management server. Each returns false with the error text in message
    /// when the request fails.
    /// </summary>
    public class MyServer
    {
        public static bool PutToServer(string m_Url, string m_Token, string m_JsonContent, out string m_ResponseText, out string message)
        {
            return SendJson("PUT", m_Url, m_Token, m_JsonContent, out m_ResponseText, out message);
        }

        public static bool PostToServer(string m_Url, string m_Token, string m_JsonContent, out string m_ResponseText, out string message)
        {
            return SendJson("POST", m_Url, m_Token, m_JsonContent, out m_ResponseText, out message);
        }

        public static bool GetToServer(string m_Url, string m_Token, string m_JsonContent, out string m_ResponseText, out string message)
        {
            return SendJson("GET", m_Url, m_Token, m_JsonContent, out m_ResponseText, out message);
        }

        public static bool GetInformation(string m_Url, string m_Token, out string m_ResponseText, out string message)
        {
            return SendJson("GET", m_Url, m_Token, null, out m_ResponseText, out message);
        }

        public static bool DownloadFile(string m_Url, string m_Token, string m_SavePath, out string message)
        {
            message = "";
            try
            {
                HttpWebRequest request = CreateRequest("GET", m_Url, m_Token);
                // GetResponse throws a WebException for error statuses such as 404, so those also
                // end in the catch and return false.
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (Stream input = response.GetResponseStream())
                using (FileStream output = new FileStream(m_SavePath, FileMode.Create))
                {
                    // FileMode.Create truncates any existing file at m_SavePath; if the copy fails
                    // partway, the partly written file remains.
                    input.CopyTo(output);
                }
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        public static bool PutFileToServer(string m_Url, string m_Token, string m_FilePath, out string m_ResponseText, out string message)
        {
            m_ResponseText = "";
            message = "";
            try
            {
                HttpWebRequest request = CreateRequest("PUT", m_Url, m_Token);
                // The file goes as raw bytes. ContentLength is taken from the file length before
                // the request stream is opened, since it cannot be changed once writing has
                // started.
                request.ContentType = "application/octet-stream";
                using (FileStream input = File.OpenRead(m_FilePath))
                {
                    request.ContentLength = input.Length;
                    using (Stream output = request.GetRequestStream())
                    {
                        input.CopyTo(output);
                    }
                }
                // The reply is awaited only after the whole file has been written; its body
                // becomes m_ResponseText.
                m_ResponseText = ReadResponse(request);
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns an unsent request with a 30,000 ms timeout. A non-empty token is put in the
        /// Authorization header exactly as given, with no scheme added.
        /// </summary>
        private static HttpWebRequest CreateRequest(string m_Method, string m_Url, string m_Token)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(m_Url);
            request.Method = m_Method;
            request.Timeout = 30000;
            if (!string.IsNullOrEmpty(m_Token))
                request.Headers[HttpRequestHeader.Authorization] = m_Token;
            return request;
        }

        private static bool SendJson(string m_Method, string m_Url, string m_Token, string m_JsonContent, out string m_ResponseText, out string message)
        {
            // Both out values are set first so they are defined on the failure path too.
            m_ResponseText = "";
            message = "";
            try
            {
                HttpWebRequest request = CreateRequest(m_Method, m_Url, m_Token);
                // Only non-GET requests carry a body: the JSON, or "" when null, encoded as UTF-8.
                // ContentLength therefore counts bytes, not characters, so a string holding one
                // "é" is 2 bytes long.
                if (m_Method != "GET")
                {
                    byte[] body = Encoding.UTF8.GetBytes(m_JsonContent ?? "");
                    request.ContentType = "application/json";
                    request.ContentLength = body.Length;
                    using (Stream output = request.GetRequestStream())
                    {
                        output.Write(body, 0, body.Length);
                    }
                }
                m_ResponseText = ReadResponse(request);
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Blocks until the response arrives, reads the whole body as UTF-8, and disposes the
        /// response so the connection is released.
        /// </summary>
        private static string ReadResponse(HttpWebRequest request)
        {
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
