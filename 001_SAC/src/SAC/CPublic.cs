/*
 * Gathers PC and scanner state from the PC and Scanner objects, turns it into JSON and exchanges
 * it with a web server; it also loads settings, runs installers and manages local files and
 * folders. Most server calls follow one path. They build a URL from the server base, port and an
 * API path held in Settings, and log the request when Settings.m_LogMode is on. They encrypt the
 * body when Settings.m_ServerInfo.Encryption is above zero and send it through a MyServer helper.
 * They then strip quotes, decrypt any reply that is not JSON, and treat a Status of "false" as
 * failure. All members are static and share state only through Settings, so LoadSetting must run
 * first to fill the paths, address and API paths that the rest read, and RunSetting after it. The
 * installer helpers find setup files in an unpacked folder, run them through CallProcess and judge
 * success by reading DisplayVersion from the registry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Diagnostics;
using System.Globalization;
using System.Security.Cryptography;
using System.Windows.Forms;
using Microsoft.Win32;

using LibJson;
using LibAfx;
using LibPC;
using LibScanner;
using LibServer;
using Newtonsoft.Json;

using System.Web;

namespace SAC
{
    /// <summary>
    /// Static helper class with no fields of its own; every value it shares with the rest of the
    /// program lives in Settings.
    /// </summary>
    class CPublic
    {
        /// <summary>
        /// Reports this PC, its attached scanners and its installed applications to the server,
        /// naming the PC by the MAC of m_PC's network interface in the URL path. Returns true only
        /// when the transport call succeeds and the reply's Status is not "false"; message then
        /// holds either the transport error or the server's Message text.
        /// </summary>
        public static bool SendScannerPC2Server(PC m_PC, Scanner m_Scanner, out string message)
        {
            // Starts empty, so a fully successful call hands back an empty message.
            message = "";

            string strResponseText = "";

            bool bFuncResult = true;

            MyScannerInfo m_MyScannerInfo = new MyScannerInfo();
            m_MyScannerInfo.pc = new MyPC();
            // Local time with no offset, so the receiver cannot tell the time zone from this field
            // alone.
            m_MyScannerInfo.pc.TimeStamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            m_MyScannerInfo.pc.OS = m_PC.m_PCInfo.OS_Name;
            m_MyScannerInfo.pc.HostName = m_PC.m_PCInfo.MachineName;
            m_MyScannerInfo.pc.IP = m_PC.m_PCInfo.Net_IP;
            m_MyScannerInfo.pc.SubnetMask = m_PC.m_PCInfo.Net_SubnetMask;
            // GetPhysicalAddress().ToString() gives the hex digits with no separators; the same
            // string is appended to the URL below, so body and path name the same PC.
            m_MyScannerInfo.pc.MAC = m_PC.m_PCInfo.NetInterface.GetPhysicalAddress().ToString();
            m_MyScannerInfo.pc.ScannerInfo = new List<MySimpleScannerInfo>();
            m_MyScannerInfo.pc.ApInfo = new List<MyAp>();

            // One entry per scanner in m_ScannerList whether or not it is switched on; an empty
            // list sends an empty ScannerInfo array.
            foreach (var item in m_Scanner.m_ScannerList)
            {
                MySimpleScannerInfo m_MyTemp = new MySimpleScannerInfo();
                m_MyTemp.ModelName = item.Value.m_REG.DriverDesc;
                m_MyTemp.TwainVersion = item.Value.m_InstInfo.DisplayVersion;
                m_MyTemp.SN = item.Value.m_STATUS.m_SN;
                m_MyTemp.VID = item.Value.m_STATUS.m_VID;
                m_MyTemp.PID = item.Value.m_STATUS.m_PID;
                m_MyScannerInfo.pc.ScannerInfo.Add(m_MyTemp);
            }

            // Copies each installed application's display name and version as found by the PC
            // layer.
            foreach (var item in m_PC.m_PCInfo.InstApList)
            {
                MyAp m_MyAp = new MyAp();
                m_MyAp.Name = item.Value.DisplayName;
                m_MyAp.Ver = item.Value.DisplayVersion;
                m_MyScannerInfo.pc.ApInfo.Add(m_MyAp);
            }

            // The running program itself is added last, using the title string and the version
            // text that LoadSetting stores from GetApVsersion.
            MyAp SAC_Ap;
            SAC_Ap = new MyAp();
            SAC_Ap.Name = Settings.SAC_TitleStr;
            SAC_Ap.Ver = Settings.m_ApVersion;
            m_MyScannerInfo.pc.ApInfo.Add(SAC_Ap);

            // The log lines below show this plain JSON, before any encryption is applied.
            string m_JsonContent = MyJson.SerializeObject<MyPC>(m_MyScannerInfo.pc);
            string m_Url = string.Format("{0}:{1}{2}/{3}", Settings.m_ServerIP.TrimEnd('/'), Settings.m_ServerPort, Settings.API_scanner_pc, m_PC.m_PCInfo.NetInterface.GetPhysicalAddress().ToString());
            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_PC] Url: {0}", m_Url));
            // Only CR-LF pairs are removed, so each request is logged on one line.
            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_PC] JsonContent: {0}", m_JsonContent.Replace("\r\n", "")));

            try
            {
                // Encryption follows the Encryption value of the server info stored in Settings;
                // if encrypting throws, the empty catch leaves the plain JSON in place and that is
                // what gets sent.
                if (Settings.m_ServerInfo.Encryption > 0) m_JsonContent = CryptoService.AesEnprypt(m_JsonContent);
            }
            catch (Exception)
            {
            }

            // On transport failure message is whatever MyServer reported and the reply is not
            // parsed at all.
            if (false == MyServer.PutToServer(m_Url, "", m_JsonContent, out strResponseText, out message))
            {
                bFuncResult = false;
            }
            else
            {
                try
                {
                    // Surrounding double quotes are stripped because an encrypted reply may arrive
                    // as a JSON string literal; text that is then not a JSON object or array is
                    // taken as cipher text and decrypted. A failed decrypt is swallowed and the
                    // text stays as received.
                    strResponseText = strResponseText.Trim("\"".ToCharArray());
                    if (false == IsValidJson(strResponseText))
                    {
                        strResponseText = CryptoService.AesDecrypt(strResponseText);
                    }
                }
                catch (Exception)
                {
                }

                // Only a Status equal to "false" in any letter case counts as a refusal; any other
                // Status value leaves the result true.
                MyMessage m_Message = JsonConvert.DeserializeObject<MyMessage>(strResponseText);
                if (m_Message.Status.ToLower() == "false")
                {
                    message = m_Message.Message;
                    bFuncResult = false;
                }
            }

            // The logged reply is the decrypted text whenever decryption succeeded.
            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_PC] ResponseText: {0}", strResponseText));
            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_PC] Message: {0}", message));

            return bFuncResult;

        }

        /// <summary>
        /// Posts a job record that the caller has already serialized to the job API of the server
        /// held in Settings, not one passed in. Encryption, reply decoding and the Status check
        /// work as in SendScannerPC2Server.
        /// </summary>
        public static bool SendScannerJob2Server(string m_JsonContent, out string message)
        {
            message = "";

            string strResponseText;

            bool bFuncResult = true;

            string m_Url = string.Format("{0}:{1}{2}", Settings.m_ServerIP.TrimEnd('/'), Settings.m_ServerPort, Settings.API_scanner_job);
            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_Job] Url: {0}", m_Url));
            // Newlines are replaced by spaces so a multi-line JSON body is logged on one line.
            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_Job] JsonContent: {0}", m_JsonContent.Replace('\n', ' ').Replace("\r\n", "")));

            try
            {
                if (Settings.m_ServerInfo.Encryption > 0) m_JsonContent = CryptoService.AesEnprypt(m_JsonContent);
            }
            catch (Exception)
            {
            }

            // A new job goes through PostToServer, while SendScannerJobId2Server sends updates for
            // an existing job id through PutToServer on the same path.
            if (false == MyServer.PostToServer(m_Url, "", m_JsonContent, out strResponseText, out message))
            {
                bFuncResult = false;
            }
            else
            {
                try
                {
                    strResponseText = strResponseText.Trim("\"".ToCharArray());
                    if (false == IsValidJson(strResponseText))
                    {
                        strResponseText = CryptoService.AesDecrypt(strResponseText);
                    }
                }
                catch (Exception)
                {
                }

                MyMessage m_Message = JsonConvert.DeserializeObject<MyMessage>(strResponseText);
                if (m_Message.Status.ToLower() == "false")
                {
                    message = m_Message.Message;
                    bFuncResult = false;
                }
            }

            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_Job] ResponseText: {0}", strResponseText));
            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_Job] Message: {0}", message));

            return bFuncResult;
        }

        /// <summary>
        /// Posts a caller-built reset-log record to the resetlog API of the given address and port;
        /// the encryption switch still comes from Settings.m_ServerInfo.
        /// </summary>
        public static bool SendScannerResetlog2Server(string m_ServerIP, string m_ServerPort, string m_JsonContent, out string message)
        {
            message = "";

            string strResponseText;

            bool bFuncResult = true;

            string m_Url = string.Format("{0}:{1}{2}", m_ServerIP.TrimEnd('/'), m_ServerPort, Settings.API_scanner_resetlog);
            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_ResetLog] Url: {0}", m_Url));
            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_ResetLog] JsonContent: {0}", m_JsonContent.Replace("\r\n", "")));

            try
            {
                if (Settings.m_ServerInfo.Encryption > 0) m_JsonContent = CryptoService.AesEnprypt(m_JsonContent);
            }
            catch (Exception)
            {
            }

            if (false == MyServer.PostToServer(m_Url, "", m_JsonContent, out strResponseText, out message))
            {
                bFuncResult = false;
            }
            else
            {
                try
                {
                    strResponseText = strResponseText.Trim("\"".ToCharArray());
                    if (false == IsValidJson(strResponseText))
                    {
                        strResponseText = CryptoService.AesDecrypt(strResponseText);
                    }
                }
                catch (Exception)
                {
                }

                MyMessage m_Message = JsonConvert.DeserializeObject<MyMessage>(strResponseText);
                if (m_Message.Status.ToLower() == "false")
                {
                    message = m_Message.Message;
                    bFuncResult = false;
                }
            }

            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_ResetLog] ResponseText: {0}", strResponseText));
            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_ResetLog] Message: {0}", message));

            return bFuncResult;
        }

        /// <summary>
        /// Updates one existing job: the job id becomes the last path segment of the job API and
        /// the body goes out through PutToServer.
        /// </summary>
        public static bool SendScannerJobId2Server(string m_ServerIP, string m_ServerPort, string m_JobID, string m_JsonContent, out string message)
        {
            message = "";

            string strResponseText;

            bool bFuncResult = true;

            // e.g. job id "42" gives the job path followed by "/42".
            string m_Url = string.Format("{0}:{1}{2}/{3}", m_ServerIP.TrimEnd('/'), m_ServerPort, Settings.API_scanner_job, m_JobID);
            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_JobId] Url: {0}", m_Url));
            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_JobId] JsonContent: {0}", m_JsonContent.Replace("\r\n", "")));

            try
            {
                if (Settings.m_ServerInfo.Encryption > 0) m_JsonContent = CryptoService.AesEnprypt(m_JsonContent);
            }
            catch (Exception)
            {
            }

            if (false == MyServer.PutToServer(m_Url, "", m_JsonContent, out strResponseText, out message))
            {
                bFuncResult = false;
            }
            else
            {
                try
                {
                    strResponseText = strResponseText.Trim("\"".ToCharArray());
                    if (false == IsValidJson(strResponseText))
                    {
                        strResponseText = CryptoService.AesDecrypt(strResponseText);
                    }
                }
                catch (Exception)
                {
                }

                MyMessage m_Message = JsonConvert.DeserializeObject<MyMessage>(strResponseText);
                if (m_Message.Status.ToLower() == "false")
                {
                    message = m_Message.Message;
                    bFuncResult = false;
                }
            }

            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_JobId] ResponseText: {0}", strResponseText));
            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_JobId] Message: {0}", message));

            return bFuncResult;
        }

        /// <summary>
        /// Sends the current state of one scanner, picked by m_KeyStr from m_ScannerList, to the
        /// status API under the id m_ID. The key must be present in the list, since each field
        /// below indexes the list with it directly.
        /// </summary>
        public static bool SendScannerStatus2Server(string m_ServerIP, string m_ServerPort, string m_ID, PC m_PC, Scanner m_Scanner, string m_KeyStr, out string message)
        {
            message = "";

            string strResponseText;

            bool bFuncResult = true;

            // Online carries the raw m_Boot value, so whatever number the scanner layer stores
            // there reaches the server unchanged.
            string m_JsonContent = MyJson.SerializeObject<MyScannerStatus>(new MyScannerStatus()
            {
                TimeStamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                HostName = m_PC.m_PCInfo.MachineName,
                Model = m_Scanner.m_ScannerList[m_KeyStr].m_STATUS.m_Model,
                SN = m_Scanner.m_ScannerList[m_KeyStr].m_STATUS.m_SN,
                Online = m_Scanner.m_ScannerList[m_KeyStr].m_STATUS.m_Boot,
                ErrorCode = m_Scanner.m_ScannerList[m_KeyStr].m_STATUS.m_ErrorCode,
                ErrorMessage = m_Scanner.m_ScannerList[m_KeyStr].m_STATUS.m_ErrorMessage
            });

            // m_ID, not the scanner key, forms the last path segment.
            string m_Url = string.Format("{0}:{1}{2}/{3}", m_ServerIP.TrimEnd('/'), m_ServerPort, Settings.API_scanner_status, m_ID);
            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_Status] Url: {0}", m_Url));
            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_Status] JsonContent: {0}", m_JsonContent.Replace("\r\n", "")));

            try
            {
                if (Settings.m_ServerInfo.Encryption > 0) m_JsonContent = CryptoService.AesEnprypt(m_JsonContent);
            }
            catch (Exception)
            {
            }

            if (false == MyServer.PutToServer(m_Url, "", m_JsonContent, out strResponseText, out message))
            {
                bFuncResult = false;
            }
            else
            {
                try
                {
                    strResponseText = strResponseText.Trim("\"".ToCharArray());
                    if (false == IsValidJson(strResponseText))
                    {
                        strResponseText = CryptoService.AesDecrypt(strResponseText);
                    }
                }
                catch (Exception)
                {
                }

                MyMessage m_Message = JsonConvert.DeserializeObject<MyMessage>(strResponseText);
                if (m_Message.Status.ToLower() == "false")
                {
                    message = m_Message.Message;
                    bFuncResult = false;
                }
            }

            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_Status] ResponseText: {0}", strResponseText));
            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_Status] Message: {0}", message));

            return bFuncResult;
        }

        /// <summary>
        /// Posts one event-log entry built from the current error code and message of the scanner
        /// picked by m_KeyStr; the entry is built from those fields whatever they currently hold.
        /// </summary>
        public static bool SendScannerEventlog2Server(string m_ServerIP, string m_ServerPort, PC m_PC, Scanner m_Scanner, string m_KeyStr, out string message)
        {
            message = "";

            bool bFuncResult = true;
            string strResponseText = "";

            string m_Url = string.Format("{0}:{1}{2}", m_ServerIP.TrimEnd('/'), m_ServerPort, Settings.API_scanner_eventlog);
            // Origin and Type are fixed at 2 for every entry sent from here and Description is
            // always empty. Message puts the text first and the code in brackets, e.g. code 110
            // with text "Paper jam" becomes "Paper jam (110)".
            string m_JsonContent = MyJson.SerializeObject<MyEventLog>(new MyEventLog()
            {
                TimeStamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                Origin = 2,
                Type = 2,
                HostName = m_PC.m_PCInfo.MachineName,
                Model = m_Scanner.m_ScannerList[m_KeyStr].m_STATUS.m_Model,
                SN = m_Scanner.m_ScannerList[m_KeyStr].m_STATUS.m_SN,
                Message = string.Format("{1} ({0})", m_Scanner.m_ScannerList[m_KeyStr].m_STATUS.m_ErrorCode, m_Scanner.m_ScannerList[m_KeyStr].m_STATUS.m_ErrorMessage),
                Description = ""
            });
            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_EventLog] Url: {0}", m_Url));
            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_EventLog] JsonContent: {0}", m_JsonContent.Replace("\r\n", "")));

            try
            {
                if (Settings.m_ServerInfo.Encryption > 0) m_JsonContent = CryptoService.AesEnprypt(m_JsonContent);
            }
            catch (Exception)
            {
            }

            if (false == MyServer.PostToServer(m_Url, "", m_JsonContent, out strResponseText, out message))
            {
                bFuncResult = false;
            }
            else
            {
                try
                {
                    strResponseText = strResponseText.Trim("\"".ToCharArray());
                    if (false == IsValidJson(strResponseText))
                    {
                        strResponseText = CryptoService.AesDecrypt(strResponseText);
                    }
                }
                catch (Exception)
                {
                }

                MyMessage m_Message = JsonConvert.DeserializeObject<MyMessage>(strResponseText);
                if (m_Message.Status.ToLower() == "false")
                {
                    message = m_Message.Message;
                    bFuncResult = false;
                }
            }

            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_EventLog] ResponseText: {0}", strResponseText));
            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_EventLog] Message: {0}", message));

            return bFuncResult;
        }

        /// <summary>
        /// Appends one tab-separated line of group, time and event to the event file path
        /// LoadSetting built from the day it ran; this method does not recompute that path. Nothing
        /// is written when the event folder setting is null or empty, and any I/O error is dropped
        /// so the caller is never stopped by it.
        /// </summary>
        public static void WriteEvent(EventPack m_EventPack)
        {
            if (string.IsNullOrEmpty(Settings.m_SacEventFolder)) return;

            try
            {
                string m_EventStr = string.Format("{0}\t{1}\t{2}", m_EventPack.m_Group, m_EventPack.m_Time, m_EventPack.m_Event);
                // true appends to an existing file; Encoding.Unicode writes UTF-16 little-endian,
                // so anything reading this file must decode it that way.
                StreamWriter sw = new StreamWriter(Settings.m_SacTodayEventFile, true, Encoding.Unicode);
                sw.WriteLine(m_EventStr);
                sw.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Counts scanners whose m_Boot is exactly 1; a scanner with any other non-zero value is
        /// not counted here, whereas BootScannerCount counts every value above zero.
        /// </summary>
        public static uint GetBootScannerCount(Scanner m_Scanner)
        {
            uint m_ScannerNum = 0;
            foreach (var item in m_Scanner.m_ScannerList)
            {
                if (item.Value.m_STATUS.m_Boot == 1) m_ScannerNum = m_ScannerNum + 1;
            }

            return m_ScannerNum;
        }

        /// <summary>
        /// Looks up the text for an error code in the ErrorCode.ini file whose path LoadSetting
        /// stores, using section EC1 for protocol 1 and EC2 for protocol 2. Any other protocol
        /// value leaves the section empty, and a missing key yields the fixed fallback text.
        /// </summary>
        static string GetErrorCodeString(uint m_PotocolVer, long m_ErrorCode)
        {
            string m_Section = "";

            switch (m_PotocolVer)
            {
                case 0x0001:
                    m_Section = "EC1";
                    break;
                case 0x0002:
                    m_Section = "EC2";
                    break;
            }
            // The key is the decimal form of the code, so -3010 is looked up under the key
            // "-3010".
            return Afx.AfxReadIni(m_Section, m_ErrorCode.ToString(), "Unknow error.", Settings.m_ScannerErrorCodeIni);
        }

        /// <summary>
        /// Builds one flat JSON object describing the PC and the scanner picked by m_KeyStr,
        /// copying device abilities and non-volatile counters from the low-level structure that
        /// matches the driver protocol version. For a version other than 100 or 200 only the PC
        /// fields and VID/PID are set and everything else keeps its default.
        /// </summary>
        public static string GetScannerJsonStr(Scanner m_Scanner, PC m_PC, string m_KeyStr)
        {
            MyAppendScanner m_ModelInfo = new MyAppendScanner();
            m_ModelInfo.PC_HostName = m_PC.m_PCInfo.MachineName;

            // The interface may be missing or fail; MAC and IP then both fall back to empty
            // strings and the JSON is still produced.
            try
            {
                m_ModelInfo.PC_MAC = m_PC.m_PCInfo.NetInterface.GetPhysicalAddress().ToString();
                m_ModelInfo.PC_IP = m_PC.m_PCInfo.Net_IP;
            }
            catch
            {
                m_ModelInfo.PC_MAC = "";
                m_ModelInfo.PC_IP = "";
            }

            // The stored values are prefixed with "0x" as text with no number conversion, e.g. a
            // stored "1234" becomes "0x1234".
            m_ModelInfo.ABILITY_VID = "0x" + m_Scanner.m_ScannerList[m_KeyStr].m_STATUS.m_VID;
            m_ModelInfo.ABILITY_PID = "0x" + m_Scanner.m_ScannerList[m_KeyStr].m_STATUS.m_PID;

            // Only 100 and 200 are handled; the switch has no default branch.
            switch (m_Scanner.m_ScannerList[m_KeyStr].m_STATUS.m_DriverPortocolVer)
            {
                case 100:
                    // Protocol 100 keeps text as fixed-size char arrays; each becomes a string and
                    // NUL characters at both ends are trimmed, e.g. "ABC" followed by five NULs
                    // becomes "ABC".
                    m_ModelInfo.ABILITY_VendorName = new string(m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_SCANNERABILITYEX.VendorName).Trim((char)0x00);
                    m_ModelInfo.ABILITY_ModelName = new string(m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_SCANNERABILITYEX.ModelName).Trim((char)0x00);
                    m_ModelInfo.ABILITY_FWVersion = new string(m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_SCANNERABILITYEX.FirmwareVersion).Trim((char)0x00);
                    m_ModelInfo.ABILITY_PortType = new string(m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_SCANNERABILITYEX.PortType).Trim((char)0x00);
                    m_ModelInfo.ABILITY_PortAddress = new string(m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_SCANNERABILITYEX.PortAddress).Trim((char)0x00);
                    m_ModelInfo.ABILITY_FlatbedMaxWidth = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_SCANNERABILITYEX.FlatbedMaxWidth;
                    m_ModelInfo.ABILITY_FlatbedMaxLength = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_SCANNERABILITYEX.FlatbedMaxLength;
                    m_ModelInfo.ABILITY_ADFMaxWidth = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_SCANNERABILITYEX.ADFMaxWidth;
                    m_ModelInfo.ABILITY_ADFMaxLength = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_SCANNERABILITYEX.ADFMaxLength;
                    m_ModelInfo.ABILITY_ImageType = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_SCANNERABILITYEX.ImageType;
                    m_ModelInfo.ABILITY_ScanMethod = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_SCANNERABILITYEX.ScanMethod;
                    m_ModelInfo.ABILITY_OpticalRes = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_SCANNERABILITYEX.OpticalRes;
                    m_ModelInfo.ABILITY_HalftoneNum = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_SCANNERABILITYEX.HalftoneNum;
                    m_ModelInfo.ABILITY_ErrorDiffusionNum = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_SCANNERABILITYEX.ErrorDiffusionNum;
                    m_ModelInfo.ABILITY_LineartPixelBound = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_SCANNERABILITYEX.LineartPixelBound;
                    m_ModelInfo.ABILITY_GrayPixelBound = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_SCANNERABILITYEX.GrayPixelBound;
                    m_ModelInfo.ABILITY_ColorPixelBound = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_SCANNERABILITYEX.ColorPixelBound;
                    m_ModelInfo.ABILITY_HalftonePixelBound = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_SCANNERABILITYEX.HalftonePixelBound;
                    m_ModelInfo.ABILITY_Gray4bitsPixelBound = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_SCANNERABILITYEX.Gray4bitsPixelBound;
                    m_ModelInfo.ABILITY_UltraSonicSensorCount = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_SCANNERABILITYEX.UltraSonicSensorCount;
                    m_ModelInfo.ABILITY_YCbCrCapability = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_SCANNERABILITYEX.YCbCrCapability;
                    m_ModelInfo.ABILITY_ScannerCapability1 = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_SCANNERABILITYEX.ScannerCapability;
                    m_ModelInfo.ABILITY_ScannerCapability2 = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_SCANNERABILITYEX.ScannerCapability2;
                    m_ModelInfo.ABILITY_ScannerCapability3 = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_SCANNERABILITYEX.ScannerCapability3;

                    // Counters and settings from the scanner's non-volatile data block in the
                    // protocol 100 layout.
                    m_ModelInfo.NVMDATA_PadScanCount = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_NVMDATA.PadScanCount;
                    m_ModelInfo.NVMDATA_ADFSingleModeScanCount = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_NVMDATA.ADFSingleModeScanCount;
                    m_ModelInfo.NVMDATA_ADFDuplexModeScanCount = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_NVMDATA.ADFDuplexModeScanCount;
                    m_ModelInfo.NVMDATA_FletbedScanCount = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_NVMDATA.FletbedScanCount;
                    m_ModelInfo.NVMDATA_LeadingEdgeFletbed = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_NVMDATA.LeadingEdgeFletbed;
                    m_ModelInfo.NVMDATA_SideEdgeFletbed = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_NVMDATA.SideEdgeFletbed;
                    m_ModelInfo.NVMDATA_LeadingEdgeADFFrontPage = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_NVMDATA.LeadingEdgeADFFrontPage;
                    m_ModelInfo.NVMDATA_SideEdgeADFFrontPage = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_NVMDATA.SideEdgeADFFrontPage;
                    m_ModelInfo.NVMDATA_LeadingEdgeADFRearPage = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_NVMDATA.LeadingEdgeADFRearPage;
                    m_ModelInfo.NVMDATA_SideEdgeADFRearPage = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_NVMDATA.SideEdgeADFRearPage;
                    m_ModelInfo.NVMDATA_BornMonth = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_NVMDATA.BornMonth;
                    m_ModelInfo.NVMDATA_BornDay = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_NVMDATA.BornDay;
                    m_ModelInfo.NVMDATA_BornYear = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_NVMDATA.BornYear;
                    m_ModelInfo.NVMDATA_FirstScanMonth = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_NVMDATA.FirstScanMonth;
                    m_ModelInfo.NVMDATA_FirstScanDay = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_NVMDATA.FirstScanDay;
                    m_ModelInfo.NVMDATA_FirstScanYear = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_NVMDATA.FirstScanYear;
                    m_ModelInfo.NVMDATA_VerticalMagnification = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_NVMDATA.VerticalMagnification;
                    m_ModelInfo.NVMDATA_HorizontalMagnification = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_NVMDATA.HorizontalMagnification;
                    m_ModelInfo.NVMDATA_CCDType = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_NVMDATA.CCDType;
                    m_ModelInfo.NVMDATA_ScanSpeed = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_NVMDATA.ScanSpeed;
                    m_ModelInfo.NVMDATA_SN = new string(m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_NVMDATA.SN).Trim((char)0x00);
                    m_ModelInfo.NVMDATA_PowerSavingTime = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_NVMDATA.PowerSavingTime;
                    m_ModelInfo.NVMDATA_RollerCount = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_NVMDATA.RollerCount;
                    m_ModelInfo.NVMDATA_MultifeedCount = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_NVMDATA.MultifeedCount;
                    m_ModelInfo.NVMDATA_JamCount = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_NVMDATA.JamCount;
                    m_ModelInfo.NVMDATA_IdentifyInfo = new string(m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_NVMDATA.IdentifyInfo).Trim((char)0x00);
                    m_ModelInfo.NVMDATA_FormalName = new string(m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_NVMDATA.FormalName).Trim((char)0x00);
                    m_ModelInfo.NVMDATA_PreFeed = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_NVMDATA.PreFeed;
                    m_ModelInfo.NVMDATA_PreFeedTime = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_NVMDATA.PreFeedTime;
                    m_ModelInfo.NVMDATA_PowerOffTime = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER100.m_NVMDATA.PowerOffTime;

                    // Fields this layout does not carry are set to the literal 0xffffffff
                    // (4294967295) instead of being left at zero.
                    m_ModelInfo.NVMDATA_ReverseRollerCount = 0xffffffff;
                    m_ModelInfo.NVMDATA_PickupRollerCount = 0xffffffff;
                    m_ModelInfo.NVMDATA_PadLife = 0xffffffff;
                    m_ModelInfo.NVMDATA_ReverseRollerLife = 0xffffffff;
                    m_ModelInfo.NVMDATA_PickupRollerLife = 0xffffffff;
                    m_ModelInfo.NVMDATA_ERPSettingTime = 0xffffffff;
                    m_ModelInfo.NVMDATA_ADFRollerLife = 0xffffffff;
                    m_ModelInfo.NVMDATA_FrictionRollerCount = 0xffffffff;
                    m_ModelInfo.NVMDATA_FrictionRollerLife = 0xffffffff;
                    m_ModelInfo.NVMDATA_LowInkCartridgeWarning = 0xffffffff;
                    m_ModelInfo.NVMDATA_CleanCounter = 0xffffffff;

                    break;
                case 200:
                    // Protocol 200 splits abilities into a base structure of numbers and an
                    // extended structure whose text fields are assigned directly, without the NUL
                    // trimming used for protocol 100.
                    m_ModelInfo.ABILITY_Version = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.Version;
                    m_ModelInfo.ABILITY_Size = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.Size;
                    m_ModelInfo.ABILITY_VendorName = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200_EX.VendorName;
                    m_ModelInfo.ABILITY_ModelName = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200_EX.ModelName;
                    m_ModelInfo.ABILITY_FWVersion = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200_EX.FWVersion;
                    m_ModelInfo.ABILITY_PortType = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200_EX.PortType;
                    m_ModelInfo.ABILITY_PortAddress = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200_EX.PortAddress;
                    m_ModelInfo.ABILITY_BaseRes = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.BaseRes;
                    m_ModelInfo.ABILITY_FlatbedMaxWidth = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.FlatbedMaxWidth;
                    m_ModelInfo.ABILITY_FlatbedMaxLength = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.FlatbedMaxLength;
                    m_ModelInfo.ABILITY_ADFMaxWidth = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.ADFMaxWidth;
                    m_ModelInfo.ABILITY_ADFMaxLength = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.ADFMaxLength;
                    m_ModelInfo.ABILITY_XPAMaxWidth = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.XPAMaxWidth;
                    m_ModelInfo.ABILITY_XPAMaxLength = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.XPAMaxLength;
                    m_ModelInfo.ABILITY_FlatbedMinWidth = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.FlatbedMinWidth;
                    m_ModelInfo.ABILITY_FlatbedMinLength = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.FlatbedMinLength;
                    m_ModelInfo.ABILITY_ADFMinWidth = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.ADFMinWidth;
                    m_ModelInfo.ABILITY_ADFMinLength = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.ADFMinLength;
                    m_ModelInfo.ABILITY_XPAMinWidth = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.XPAMinWidth;
                    m_ModelInfo.ABILITY_XPAMinLength = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.XPAMinLength;
                    m_ModelInfo.ABILITY_LongPageLengthIndex = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.LongPageLengthIndex;
                    m_ModelInfo.ABILITY_ImageType = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.ImageType;
                    m_ModelInfo.ABILITY_DeviceType = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.DeviceType;
                    m_ModelInfo.ABILITY_ScanMethod = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.ScanMethod;
                    m_ModelInfo.ABILITY_OpticalRes = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.OpticalRes;
                    m_ModelInfo.ABILITY_ADFMotorRes = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.ADFMotorRes;
                    m_ModelInfo.ABILITY_FlatbedMotorRes = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.FlatbedMotorRes;
                    m_ModelInfo.ABILITY_ResolutionIndex = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.ResolutionIndex;
                    m_ModelInfo.ABILITY_HalftoneNum = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.HalftoneNum;
                    m_ModelInfo.ABILITY_ErrorDiffusionNum = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.ErrorDiffusionNum;
                    m_ModelInfo.ABILITY_LineartPixelBound = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.LineartPixelBound;
                    m_ModelInfo.ABILITY_GrayPixelBound = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.GrayPixelBound;
                    m_ModelInfo.ABILITY_ColorPixelBound = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.ColorPixelBound;
                    m_ModelInfo.ABILITY_HalftonePixelBound = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.HalftonePixelBound;
                    m_ModelInfo.ABILITY_DiffusionPixelBound = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.DiffusionPixelBound;
                    m_ModelInfo.ABILITY_Gray4bitsPixelBound = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.Gray4bitsPixelBound;
                    m_ModelInfo.ABILITY_ButtonFunctionNumber = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.ButtonFunctionNumber;
                    m_ModelInfo.ABILITY_UltraSonicSensorCount = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.UltraSonicSensorCount;
                    m_ModelInfo.ABILITY_YCbCrCapability = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.YCbCrCapability;
                    m_ModelInfo.ABILITY_MinimumRes = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.MinimumRes;
                    m_ModelInfo.ABILITY_FrontADFBackground_R = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.FrontADFBackground_R;
                    m_ModelInfo.ABILITY_FrontADFBackground_G = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.FrontADFBackground_G;
                    m_ModelInfo.ABILITY_FrontADFBackground_B = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.FrontADFBackground_B;
                    m_ModelInfo.ABILITY_RearADFBackground_R = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.RearADFBackground_R;
                    m_ModelInfo.ABILITY_RearADFBackground_G = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.RearADFBackground_G;
                    m_ModelInfo.ABILITY_RearADFBackground_B = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.RearADFBackground_B;
                    m_ModelInfo.ABILITY_FlatbedBackground_R = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.FlatbedBackground_R;
                    m_ModelInfo.ABILITY_FlatbedBackground_G = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.FlatbedBackground_G;
                    m_ModelInfo.ABILITY_FlatbedBackground_B = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.FlatbedBackground_B;
                    m_ModelInfo.ABILITY_ApplyLearningData = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.ApplyLearningData;
                    m_ModelInfo.ABILITY_ScannerCapability0 = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.ScannerCapability0;
                    m_ModelInfo.ABILITY_ScannerCapability1 = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.ScannerCapability1;
                    m_ModelInfo.ABILITY_ScannerCapability2 = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.ScannerCapability2;
                    m_ModelInfo.ABILITY_ScannerCapability3 = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.ScannerCapability3;
                    m_ModelInfo.ABILITY_ScannerCapability4 = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_DEVICEABILITY_VER200.ScannerCapability4;

                    // The NVM block inside protocol 200 has its own version: 100 fills the older
                    // counter set and marks the newer roller, life and cleaning fields with
                    // 0xffffffff, while 200 fills them all. A version that is neither leaves every
                    // NVMDATA field at its default.
                    if (m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_Version == 100)
                    {
                        m_ModelInfo.NVMDATA_CtrlID = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER100.CtrlID;
                        m_ModelInfo.NVMDATA_Version = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER100.Version;
                        m_ModelInfo.NVMDATA_Size = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER100.Size;
                        m_ModelInfo.NVMDATA_PadScanCount = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER100.PadScanCount;
                        m_ModelInfo.NVMDATA_ADFSingleModeScanCount = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER100.ADFSingleModeScanCount;
                        m_ModelInfo.NVMDATA_ADFDuplexModeScanCount = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER100.ADFDuplexModeScanCount;
                        m_ModelInfo.NVMDATA_FletbedScanCount = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER100.FletbedScanCount;
                        m_ModelInfo.NVMDATA_LeadingEdgeFletbed = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER100.LeadingEdgeFletbed;
                        m_ModelInfo.NVMDATA_SideEdgeFletbed = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER100.SideEdgeFletbed;
                        m_ModelInfo.NVMDATA_LeadingEdgeADFFrontPage = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER100.LeadingEdgeADFFrontPage;
                        m_ModelInfo.NVMDATA_SideEdgeADFFrontPage = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER100.SideEdgeADFFrontPage;
                        m_ModelInfo.NVMDATA_LeadingEdgeADFRearPage = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER100.LeadingEdgeADFRearPage;
                        m_ModelInfo.NVMDATA_SideEdgeADFRearPage = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER100.SideEdgeADFRearPage;
                        m_ModelInfo.NVMDATA_BornMonth = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER100.BornMonth;
                        m_ModelInfo.NVMDATA_BornDay = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER100.BornDay;
                        m_ModelInfo.NVMDATA_BornYear = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER100.BornYear;
                        m_ModelInfo.NVMDATA_FirstScanMonth = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER100.FirstScanMonth;
                        m_ModelInfo.NVMDATA_FirstScanDay = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER100.FirstScanDay;
                        m_ModelInfo.NVMDATA_FirstScanYear = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER100.FirstScanYear;
                        m_ModelInfo.NVMDATA_VerticalMagnification = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER100.VerticalMagnification;
                        m_ModelInfo.NVMDATA_HorizontalMagnification = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER100.HorizontalMagnification;
                        m_ModelInfo.NVMDATA_CCDType = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER100.CCDType;
                        m_ModelInfo.NVMDATA_ScanSpeed = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER100.ScanSpeed;
                        // The serial number arrives as a char array and is trimmed of NUL padding
                        // like the protocol 100 text fields.
                        m_ModelInfo.NVMDATA_SN = new string(m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER100.SN).Trim((char)0x00);
                        m_ModelInfo.NVMDATA_PowerSavingTime = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER100.PowerSavingTime;
                        m_ModelInfo.NVMDATA_RollerCount = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER100.RollerCount;
                        m_ModelInfo.NVMDATA_MultifeedCount = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER100.MultifeedCount;
                        m_ModelInfo.NVMDATA_JamCount = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER100.JamCount;
                        m_ModelInfo.NVMDATA_IdentifyInfo = new string(m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER100.IdentifyInfo).Trim((char)0x00);
                        m_ModelInfo.NVMDATA_FormalName = new string(m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER100.FormalName).Trim((char)0x00);
                        m_ModelInfo.NVMDATA_PreFeed = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER100.PreFeed;
                        m_ModelInfo.NVMDATA_PreFeedTime = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER100.PreFeedTime;
                        m_ModelInfo.NVMDATA_FunctionIndex = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER100.FunctionIndex;
                        m_ModelInfo.NVMDATA_PowerOffTime = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER100.PowerOffTime;
                        m_ModelInfo.NVMDATA_PowerOnTime = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER100.PowerOnTime;

                        m_ModelInfo.NVMDATA_ReverseRollerCount = 0xffffffff;
                        m_ModelInfo.NVMDATA_PickupRollerCount = 0xffffffff;
                        m_ModelInfo.NVMDATA_PadLife = 0xffffffff;
                        m_ModelInfo.NVMDATA_ReverseRollerLife = 0xffffffff;
                        m_ModelInfo.NVMDATA_PickupRollerLife = 0xffffffff;
                        m_ModelInfo.NVMDATA_ERPSettingTime = 0xffffffff;
                        m_ModelInfo.NVMDATA_ADFRollerLife = 0xffffffff;
                        m_ModelInfo.NVMDATA_FrictionRollerCount = 0xffffffff;
                        m_ModelInfo.NVMDATA_FrictionRollerLife = 0xffffffff;
                        m_ModelInfo.NVMDATA_LowInkCartridgeWarning = 0xffffffff;
                        m_ModelInfo.NVMDATA_CleanCounter = 0xffffffff;
                    }

                    // A separate if, not an else: for any one version value at most one of the two
                    // blocks runs.
                    if (m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_Version == 200)
                    {
                        m_ModelInfo.NVMDATA_CtrlID = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.CtrlID;
                        m_ModelInfo.NVMDATA_Version = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.Version;
                        m_ModelInfo.NVMDATA_Size = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.Size;
                        m_ModelInfo.NVMDATA_PadScanCount = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.PadScanCount;
                        m_ModelInfo.NVMDATA_ADFSingleModeScanCount = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.ADFSingleModeScanCount;
                        m_ModelInfo.NVMDATA_ADFDuplexModeScanCount = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.ADFDuplexModeScanCount;
                        m_ModelInfo.NVMDATA_FletbedScanCount = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.FletbedScanCount;
                        m_ModelInfo.NVMDATA_LeadingEdgeFletbed = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.LeadingEdgeFletbed;
                        m_ModelInfo.NVMDATA_SideEdgeFletbed = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.SideEdgeFletbed;
                        m_ModelInfo.NVMDATA_LeadingEdgeADFFrontPage = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.LeadingEdgeADFFrontPage;
                        m_ModelInfo.NVMDATA_SideEdgeADFFrontPage = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.SideEdgeADFFrontPage;
                        m_ModelInfo.NVMDATA_LeadingEdgeADFRearPage = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.LeadingEdgeADFRearPage;
                        m_ModelInfo.NVMDATA_SideEdgeADFRearPage = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.SideEdgeADFRearPage;
                        m_ModelInfo.NVMDATA_BornMonth = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.BornMonth;
                        m_ModelInfo.NVMDATA_BornDay = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.BornDay;
                        m_ModelInfo.NVMDATA_BornYear = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.BornYear;
                        m_ModelInfo.NVMDATA_FirstScanMonth = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.FirstScanMonth;
                        m_ModelInfo.NVMDATA_FirstScanDay = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.FirstScanDay;
                        m_ModelInfo.NVMDATA_FirstScanYear = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.FirstScanYear;
                        m_ModelInfo.NVMDATA_VerticalMagnification = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.VerticalMagnification;
                        m_ModelInfo.NVMDATA_HorizontalMagnification = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.HorizontalMagnification;
                        m_ModelInfo.NVMDATA_CCDType = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.CCDType;
                        m_ModelInfo.NVMDATA_ScanSpeed = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.ScanSpeed;
                        m_ModelInfo.NVMDATA_SN = new string(m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.SN).Trim((char)0x00);
                        m_ModelInfo.NVMDATA_PowerSavingTime = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.PowerSavingTime;
                        m_ModelInfo.NVMDATA_RollerCount = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.RollerCount;
                        m_ModelInfo.NVMDATA_MultifeedCount = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.MultifeedCount;
                        m_ModelInfo.NVMDATA_JamCount = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.JamCount;
                        m_ModelInfo.NVMDATA_IdentifyInfo = new string(m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.IdentifyInfo).Trim((char)0x00);
                        m_ModelInfo.NVMDATA_FormalName = new string(m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.FormalName).Trim((char)0x00);
                        m_ModelInfo.NVMDATA_PreFeed = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.PreFeed;
                        m_ModelInfo.NVMDATA_PreFeedTime = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.PreFeedTime;
                        m_ModelInfo.NVMDATA_FunctionIndex = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.FunctionIndex;
                        m_ModelInfo.NVMDATA_PowerOffTime = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.PowerOffTime;
                        m_ModelInfo.NVMDATA_PowerOnTime = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.PowerOnTime;
                        m_ModelInfo.NVMDATA_ReverseRollerCount = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.ReverseRollerCount;
                        m_ModelInfo.NVMDATA_PickupRollerCount = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.PickupRollerCount;
                        m_ModelInfo.NVMDATA_PadLife = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.PadLife;
                        m_ModelInfo.NVMDATA_ReverseRollerLife = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.ReverseRollerLife;
                        m_ModelInfo.NVMDATA_PickupRollerLife = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.PickupRollerLife;
                        m_ModelInfo.NVMDATA_ERPSettingTime = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.ERPSettingTime;
                        m_ModelInfo.NVMDATA_ADFRollerLife = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.ADFRollerLife;
                        m_ModelInfo.NVMDATA_FrictionRollerCount = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.FrictionRollerCount;
                        m_ModelInfo.NVMDATA_FrictionRollerLife = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.FrictionRollerLife;
                        m_ModelInfo.NVMDATA_LowInkCartridgeWarning = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.LowInkCartridgeWarning;
                        m_ModelInfo.NVMDATA_CleanCounter = m_Scanner.m_ScannerList[m_KeyStr].m_LLD.m_VER200.m_NVMDATA_VER200.CleanCounter;
                    }

                    break;
            }

            // Serialized with JsonConvert's default settings, whereas most request bodies in this
            // class are built with MyJson.
            return JsonConvert.SerializeObject(m_ModelInfo);
        }

        /// <summary>
        /// Fills Settings with file paths, polling intervals, the server address and the API paths,
        /// reading the per-user SAC.ini first and Config.ini beside the executable second.
        /// Everything runs inside one outer try, so an unexpected exception silently skips the
        /// remaining assignments and leaves those settings at their earlier values.
        /// </summary>
        public static void LoadSetting()
        {
            try
            {
                //檔案路徑
                Settings.m_SacFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + Settings.SAC_TitleStr;
                // Event, log and job-queue folders sit under one per-user folder named after the
                // program title; only paths are built here, RunSetting creates the folders.
                Settings.m_SacEventFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + Settings.SAC_TitleStr + "\\Event";
                Settings.m_SacLogFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + Settings.SAC_TitleStr + "\\Log";

                // SAC.ini is per user; Config.ini, ErrorCode.ini, the 7z tool and the Language
                // folder sit beside the executable.
                Settings.m_SacIni = Settings.m_SacFolder + "\\SAC.ini";
                Settings.m_ConfigPath = Path.GetDirectoryName(Application.ExecutablePath) + "\\Config.ini";
                Settings.m_InstJobFile = Settings.m_SacFolder + "\\InstallJob.json";
                // The event file is named after the date at which this runs, in yyyyMMdd form,
                // with a .log extension.
                Settings.m_SacTodayEventFile = string.Format("{0}\\{1}.log", Settings.m_SacEventFolder, DateTime.Now.ToString("yyyyMMdd"));
                Settings.m_ScannerErrorCodeIni = Path.GetDirectoryName(Application.ExecutablePath) + "\\ErrorCode.ini";
                Settings.m_JobQueueFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + Settings.SAC_TitleStr + "\\JobQueue";
                // Downloads go under the user's Documents folder (SpecialFolder.Personal), not
                // under application data.
                Settings.m_DownloadFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + Settings.SAC_TitleStr;
                Settings.m_7ZipPath = Path.GetDirectoryName(Application.ExecutablePath) + "\\Tools\\7zip\\7z.exe";
                Settings.m_LanguageFolder = Path.GetDirectoryName(Application.ExecutablePath) + "\\Language";
                // The language file is named by the lang value in SAC.ini, falling back to the
                // decimal LCID from GetDefaultLangId; e.g. LCID 0x0404 gives "1028.ini" in the
                // Language folder. This needs m_SacIni, so it must stay after that path is set.
                Settings.m_LanguageFile = string.Format("{0}\\{1}.ini", Settings.m_LanguageFolder, Afx.AfxReadIni("setting", "lang", CPublic.GetDefaultLangId().ToString(), Settings.m_SacIni));

                // The version string comes from the executable's last write time; see
                // GetApVsersion.
                Settings.m_ApVersion = GetApVsersion();

                //Run目錄
                Settings.m_RunFolder = string.Format("{0}\\Run", Settings.m_SacFolder);
                Settings.m_NewFolder = string.Format("{0}\\New", Settings.m_SacFolder);

                // Path the executable would have inside the Run folder; RunSetting copies the
                // program there when this file is missing.
                Settings.m_ExeRunPath = string.Format("{0}\\{1}", Settings.m_RunFolder, Assembly.GetExecutingAssembly().ManifestModule.Name);
                Settings.m_Login = false;

                // Each interval is parsed as base-10 unsigned; a missing key yields the default
                // text given here, and an unparsable value throws and is dropped, leaving the
                // field at its prior value.
                try { Settings.m_UpdateLocalInfoTime = Convert.ToUInt32(Afx.AfxReadIni("Local", "UpdateLocalInfoTime", "1", Settings.m_SacIni), 10); } catch (Exception) { }          //每1秒偵測串接機台數
                try { Settings.m_SendServerTime = Convert.ToUInt32(Afx.AfxReadIni("Server", "SendServerTime", "10", Settings.m_SacIni), 10); } catch (Exception) { }                  //間隔上報時間
                try { Settings.m_DownloadInfoTime = Convert.ToUInt32(Afx.AfxReadIni("Server", "DownloadInfoTime", "10", Settings.m_SacIni), 10); } catch (Exception) { }              //間隔下載檔案資訊的時間
                try { Settings.m_PingServerTime = Convert.ToUInt32(Afx.AfxReadIni("Server", "PingServerTime", "10", Settings.m_SacIni), 10); } catch (Exception) { }                //間隔Ping時間
                try
                {
                    // Convert.ToBoolean accepts only "True" or "False" in any letter case; if
                    // either value fails, both Enable and Lock are reset to the built-in defaults.
                    Settings.m_EnableServer = Convert.ToBoolean(Afx.AfxReadIni("Server", "Enable", Settings.SAC_DefaultEnable, Settings.m_SacIni));      //Enable  
                    Settings.m_Lock = Convert.ToBoolean(Afx.AfxReadIni("Server", "Lock", Settings.SAC_DefaultLock, Settings.m_SacIni));                //Lock  
                }
                catch (Exception)
                {
                    Settings.m_EnableServer = Convert.ToBoolean(Settings.SAC_DefaultEnable);
                    Settings.m_Lock = Convert.ToBoolean(Settings.SAC_DefaultLock);
                }

                // When SAC.ini exists it alone supplies the address, port, Enable and Lock;
                // Config.ini is read for them only when SAC.ini does not exist.
                if (File.Exists(Settings.m_SacIni))
                {
                    // Each key is read in its own try, so one bad value does not stop the rest.
                    try { Settings.m_ServerIP = Afx.AfxReadIni("Server", "IP", "", Settings.m_SacIni); } catch (Exception) { }                            //Server IP
                    try { Settings.m_ServerPort = Afx.AfxReadIni("Server", "Port", "", Settings.m_SacIni); } catch (Exception) { }                       //Server Port
                    try { Settings.m_EnableServer = Convert.ToBoolean(Afx.AfxReadIni("Server", "Enable", Settings.SAC_DefaultEnable, Settings.m_SacIni)); } catch (Exception) { }  //Enable
                    try { Settings.m_Lock = Convert.ToBoolean(Afx.AfxReadIni("Server", "Lock", Settings.SAC_DefaultLock, Settings.m_SacIni)); } catch (Exception) { }                //Lock  
                    // This branch adds the scheme right away; Config.ini values get it in the step
                    // after the fallback below.
                    Settings.m_ServerIP = BuildUrl(Settings.m_ServerIP, Settings.m_ServerPort);
                }
                else if (File.Exists(Settings.m_ConfigPath))
                {
                    // Config.ini keeps these keys in its Default section.
                    try { Settings.m_ServerIP = Afx.AfxReadIni("Default", "IP", "", Settings.m_ConfigPath); } catch (Exception) { }                        //Server IP
                    try { Settings.m_ServerPort = Afx.AfxReadIni("Default", "Port", "", Settings.m_ConfigPath); } catch (Exception) { }                   //Server Port
                    try { Settings.m_EnableServer = Convert.ToBoolean(Afx.AfxReadIni("Default", "Enable", Settings.SAC_DefaultEnable, Settings.m_ConfigPath)); } catch (Exception) { }  //Enable
                    try { Settings.m_Lock = Convert.ToBoolean(Afx.AfxReadIni("Default", "Lock", Settings.SAC_DefaultLock, Settings.m_ConfigPath)); } catch (Exception) { }                //Lock  
                }

                // An empty address or port from either file discards both, so an address without a
                // port is never kept and a built-in pair is chosen instead.
                if (string.IsNullOrEmpty(Settings.m_ServerIP) || string.IsNullOrEmpty(Settings.m_ServerPort))
                {
                    Settings.m_ServerIP = "";
                    Settings.m_ServerPort = "";
                    try
                    {
                        // When the machine's domain name contains the given substring, a fixed
                        // server URL on port 443 is used; otherwise the built-in default address
                        // and port apply.
                        if (System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().DomainName.ToLower().IndexOf("melrovik") != -1)
                        {
                            Settings.m_ServerIP = "https://test-server.example";
                            Settings.m_ServerPort = "443";
                        }
                        else
                        {
                            Settings.m_ServerIP = Settings.SAC_DefaultIP;
                            Settings.m_ServerPort = Settings.SAC_DefaultPort;
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        // If the domain lookup threw before either pair was assigned, the finally
                        // block still falls back to the built-in defaults.
                        if (string.IsNullOrEmpty(Settings.m_ServerIP) || string.IsNullOrEmpty(Settings.m_ServerPort))
                        {
                            Settings.m_ServerIP = Settings.SAC_DefaultIP;
                            Settings.m_ServerPort = Settings.SAC_DefaultPort;
                        }
                    }
                }

                if (!string.IsNullOrEmpty(Settings.m_ServerIP) && !string.IsNullOrEmpty(Settings.m_ServerPort))
                    Settings.m_ServerIP = BuildUrl(Settings.m_ServerIP, Settings.m_ServerPort);

                Settings.m_EsServerUrl = string.Format("{0}:{1}", Settings.m_ServerIP, Settings.m_ServerPort);
                // A fresh MyMessage is stored as server info; its Encryption value is what each
                // method here that sends a JSON body checks before encrypting.
                Settings.m_ServerInfo = new MyMessage();

                // API paths come only from the webapi section of Config.ini, each with a default;
                // they are appended straight after the port, so each must start with a slash.
                Settings.API_sys_hello = Afx.AfxReadIni("webapi", "sys_hello", "/sys/hello", Settings.m_ConfigPath);
                Settings.API_user_auth = Afx.AfxReadIni("webapi", "user_auth", "/user/auth", Settings.m_ConfigPath);
                Settings.API_scanner_pc = Afx.AfxReadIni("webapi", "scanner_pc", "/scanner/pc", Settings.m_ConfigPath);
                Settings.API_scanner_job = Afx.AfxReadIni("webapi", "scanner_job", "/scanner/job", Settings.m_ConfigPath);
                Settings.API_scanner_status = Afx.AfxReadIni("webapi", "scanner_status", "/scanner/status", Settings.m_ConfigPath);
                Settings.API_scanner_eventlog = Afx.AfxReadIni("webapi", "scanner_eventlog", "/scanner/eventlog", Settings.m_ConfigPath);
                Settings.API_scanner_resetlog = Afx.AfxReadIni("webapi", "scanner_resetlog", "/scanner/resetlog", Settings.m_ConfigPath);
                Settings.API_scanner_updatefiles = Afx.AfxReadIni("webapi", "scanner_updatefiles", "/scanner/updatefiles", Settings.m_ConfigPath);
                Settings.API_scanner_download = Afx.AfxReadIni("webapi", "scanner_download", "/scanner/download", Settings.m_ConfigPath);
                Settings.API_scanner_updatefileusage = Afx.AfxReadIni("webapi", "scanner_updatefileusage", "/scanner/updatefileusage", Settings.m_ConfigPath);
                Settings.API_security_keys = Afx.AfxReadIni("webapi", "security_keys", "/security/keys", Settings.m_ConfigPath);
                Settings.API_scanner_ocredjob = Afx.AfxReadIni("webapi", "scanner_ocredjob", "/scanner/ocredjob", Settings.m_ConfigPath);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Creates the per-user folders whose paths LoadSetting built, copies the program into the
        /// Run folder when its executable is missing there, and turns logging on when SAC.ini has
        /// log=1. It must run after LoadSetting, since every path it uses comes from there.
        /// </summary>
        public static void RunSetting()
        {
            //檔案路徑
            try
            {
                // Creation failures are swallowed; the first failure skips the remaining folders
                // in this block.
                if (!Directory.Exists(Settings.m_SacFolder)) Directory.CreateDirectory(Settings.m_SacFolder);
                if (!Directory.Exists(Settings.m_SacEventFolder)) Directory.CreateDirectory(Settings.m_SacEventFolder);
                if (!Directory.Exists(Settings.m_SacLogFolder)) Directory.CreateDirectory(Settings.m_SacLogFolder);
                if (!Directory.Exists(Settings.m_JobQueueFolder)) Directory.CreateDirectory(Settings.m_JobQueueFolder);
                if (!Directory.Exists(Settings.m_DownloadFolder)) Directory.CreateDirectory(Settings.m_DownloadFolder);
                // Run and New both sit inside the per-user program folder.
                if (!Directory.Exists(Settings.m_RunFolder)) Directory.CreateDirectory(Settings.m_RunFolder);
                if (!Directory.Exists(Settings.m_NewFolder)) Directory.CreateDirectory(Settings.m_NewFolder);
            }
            catch (Exception)
            {
            }

            // Copies the whole folder of the running executable, subfolders included; ProcessXcopy
            // waits for the copy and rethrows a start failure, which is not caught here.
            if (!File.Exists(Settings.m_ExeRunPath))
            {
                ProcessXcopy(Path.GetDirectoryName(Application.ExecutablePath), Settings.m_RunFolder);
            }

            //紀錄模式
            if (Afx.AfxReadIni("setting", "log", "0", Settings.m_SacIni) == "1")
            {
                try
                {
                    // Only the exact text "1" turns logging on; any other value, including "true",
                    // leaves it off.
                    Settings.m_LogMode = true;
                }
                catch
                {
                    Settings.m_LogMode = false;
                }
            }
            else
            {
                Settings.m_LogMode = false;
            }
            // Log files go to the Log folder created above.
            EventLog.LogPath = Settings.m_SacLogFolder;
        }

        /// <summary>
        /// Tells whether an error code string is one of a fixed set of hardware or device
        /// conditions. Null or empty gives false; text that is not a whole number makes int.Parse
        /// throw, and this method does not catch it.
        /// </summary>
        public static bool CheckHwError(string m_ErrorCodeStr)
        {
            bool bRet = false;

            if (string.IsNullOrEmpty(m_ErrorCodeStr)) return bRet;

            int iErrorCode = int.Parse(m_ErrorCodeStr);

            // Several codes appear in both signs, e.g. 3010 and -3010 both return true; any code
            // not listed, such as 0, returns false.
            switch (iErrorCode)
            {
                case -3010:
                case -3006:
                case -3005:
                case -3004:
                case -3003:
                case -2040:
                case -2037:
                case -2036:
                case 4:
                case 5:
                case 6:
                case 8:
                case 9:
                case 10:
                case 109:       //DEVICE_MECH_ERROR
                case 110:       //DEVICE_PAPER_JAM
                case 111:       //DEVICE_DOUBLE_FEED
                case 112:       //DEVICE_COVER_OPEN
                case 113:       //DEVICE_PAPER_EMPTY
                case 114:       //DEVICE_COUNTER_OVERFLOW
                case 115:       //DEVICE_OPERATION_TIMEOUT
                case 132:       //DEVICE_IMAGE_NOT_CLEAR
                case 154:       //SCANNER_OPERATION_FALURE
                case 190:       //DEVICE_DYNAMIC_DROPOUT_ERROR
                case 191:       //DEVICE_ADF_ERROR
                case 192:       //DEVICE_DROPOUT_DETECTOR
                case 193:       //DEVICE_SLEEP_MODE
                case 194:       //DEVICE_EIPHONE_ONOFF
                case 195:       //DEVICE_EIPHONE_TIMEOUT
                case 2036:
                case 2037:
                case 3001:
                case 3003:
                case 3004:
                case 3005:
                case 3006:
                case 3010:
                    bRet = true;
                    break;
            }

            return bRet;
        }

        /// <summary>
        /// Posts the user name and password to the auth API and reports whether the server accepted
        /// them; the body is encrypted under the same rule as other requests, and the reply is
        /// decoded and checked as in SendScannerPC2Server.
        /// </summary>
        public static bool ApiLogin(string m_ServerIP, string m_ServerPort, string m_ID, string m_Password, out string message)
        {
            message = "";

            string m_JsonContent = "";
            string strResponseText = "";

            bool bFuncResult = true;

            m_JsonContent = JsonConvert.SerializeObject(new MyLogin() { Name = m_ID, Password = m_Password });

            try
            {
                if (Settings.m_ServerInfo.Encryption > 0) m_JsonContent = CryptoService.AesEnprypt(m_JsonContent);
            }
            catch (Exception)
            {
            }

            string m_Url = string.Format("{0}:{1}{2}", m_ServerIP.TrimEnd('/'), m_ServerPort, Settings.API_user_auth);
            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_Auth] Url: {0}", m_Url));
            // A second object with the password replaced by asterisks is serialized for the log,
            // so this line does not write the real password.
            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_Auth] JsonContent: {0}", JsonConvert.SerializeObject(new MyLogin() { Name = m_ID, Password = "******" })));

            if (MyServer.PostToServer(m_Url, "", m_JsonContent, out strResponseText, out message) == false)
            {
                bFuncResult = false;
            }
            else
            {
                try
                {
                    strResponseText = strResponseText.Trim("\"".ToCharArray());
                    if (false == IsValidJson(strResponseText))
                    {
                        strResponseText = CryptoService.AesDecrypt(strResponseText);
                    }
                }
                catch (Exception)
                {
                }

                MyMessage m_Message = JsonConvert.DeserializeObject<MyMessage>(strResponseText);
                if (m_Message.Status.ToLower() == "false")
                {
                    message = m_Message.Message;
                    bFuncResult = false;
                }
            }

            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_Auth] ResponseText: {0}", strResponseText));
            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_Auth] Message: {0}", message));

            return bFuncResult;
        }

        /// <summary>
        /// Calls the hello API with an empty body and hands back the decoded reply through
        /// ServerInfo, which stays null when the transport call fails.
        /// </summary>
        public static bool ApiPing(string m_ServerIP, string m_ServerPort, PC m_PC, out string message, out MyMessage ServerInfo)
        {
            message = "";
            ServerInfo = null;
            string strResponseText = "";
            bool bFuncResult = true;

            string m_Url = string.Format("{0}:{1}{2}", m_ServerIP.TrimEnd('/'), m_ServerPort, Settings.API_sys_hello);

            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_Hello] Url: {0}", m_Url));

            if (MyServer.GetToServer(m_Url, "", "", out strResponseText, out message) == false)
            {
                bFuncResult = false;
            }
            else
            {
                try
                {
                    strResponseText = strResponseText.Trim("\"".ToCharArray());
                    if (false == IsValidJson(strResponseText))
                    {
                        strResponseText = CryptoService.AesDecrypt(strResponseText);
                    }
                }
                catch (Exception)
                {
                }

                MyMessage m_Message = JsonConvert.DeserializeObject<MyMessage>(strResponseText);

                // Assigned before the Status check, so a refused reply is still handed back with
                // its Message and other fields.
                ServerInfo = m_Message;

                if (m_Message.Status.ToLower() == "false")
                {
                    message = m_Message.Message;
                    bFuncResult = false;
                }
            }

            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_Hello] ResponseText: {0}", strResponseText));
            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_Hello] Message: {0}", message));

            return bFuncResult;
        }

        /// <summary>
        /// Checks reachability by opening a raw IPv4 TCP connection, sending a minimal GET request
        /// by hand and reading until the whole body announced by Content-Length has arrived.
        /// Returns true only in that case; a reply without an HTTP status line or without
        /// Content-Length ends after the first chunk with false.
        /// </summary>
        public static bool SocketPing(string m_ServerIP, string m_ServerPort, PC m_PC, out string message)
        {
            message = "";
            bool bResult = false;
            Socket sender = null;

            try
            {
                IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(m_ServerIP), int.Parse(m_ServerPort));
                sender = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // A refused or unreachable server throws here and is reported through message.
                sender.Connect(remoteEP);

                // The Host header carries this PC's IP rather than the server's, and the request
                // path is fixed in this string rather than taken from Settings.
                string sendData = string.Format("GET /api/updatefiles?devicetype=0 HTTP/1.1\r\nHost: {0}\r\nContent-Length: 0\r\n\r\n", m_PC.m_PCInfo.Net_IP);
                sender.Send(Encoding.UTF8.GetBytes(sendData));

                // Replies are read 1024 bytes at a time and appended as UTF-8 text, so the header
                // search always runs on everything received so far.
                byte[] buffer = new byte[1024];
                int iReceiveCount = 0;
                string recvData = "";

                // -1 marks that the header has not been parsed yet.
                int iTarget = -1;
                int iTotal = -1;

                int iRcvCount = 0;

                while (true)
                {
                    // Receive blocks until data arrives or the peer closes; zero bytes ends the
                    // loop with the result still false.
                    iReceiveCount = sender.Receive(buffer, buffer.Length, SocketFlags.None);
                    iRcvCount = iRcvCount + iReceiveCount;

                    if (iReceiveCount <= 0) break;

                    recvData = recvData + Encoding.UTF8.GetString(buffer, 0, iReceiveCount);

                    // Header parsing starts once the accumulated text begins with "http" and
                    // contains a Content-Length header, and happens only once, since iTotal stays
                    // fixed after being set.
                    if (recvData.ToLower().StartsWith("http"))
                    {
                        if (recvData.ToLower().Contains("content-length:"))
                        {
                            if (iTotal == -1)
                            {
                                string m_TageStr = "\r\n\r\n";
                                // idx0 is the index just past the last blank line seen so far,
                                // where the body starts; a blank line starting at index 96 gives
                                // idx0 100.
                                int idx0 = recvData.ToLower().LastIndexOf(m_TageStr) + m_TageStr.Length;

                                string m_TargetStr = "content-length:";
                                string m_DivStr = "\r\n";
                                int idx1 = recvData.ToLower().IndexOf(m_TargetStr) + m_TargetStr.Length;
                                int idx2 = recvData.ToLower().IndexOf(m_DivStr, idx1);

                                // The number between "content-length:" and the next CR-LF is the
                                // body size; with idx0 100 and a length of 50, iTotal is 150, the
                                // total bytes to wait for.
                                iTarget = int.Parse(recvData.Substring(idx1, idx2 - idx1).Trim());
                                iTotal = idx0 + iTarget;
                            }
                        }
                    }

                    // Once iTotal is known the loop keeps receiving until the running byte count
                    // iRcvCount reaches it; reaching it sets the result true.
                    if (iTotal > 0)
                    {
                        if (iRcvCount < iTotal)
                        {
                            continue;
                        }

                        bResult = true;
                    }

                    break;
                }

                // A normal exit shuts down both directions before closing; on an exception the
                // socket is only closed.
                sender.Shutdown(SocketShutdown.Both);
                sender.Close();
            }
            catch (Exception ex)
            {
                message = ex.Message;
                if (sender != null) sender.Close();
            }

            return bResult;
        }

        /// <summary>
        /// Asks the update-files API which downloads apply, naming one scanner by VID and serial
        /// number in the query, and stores the parsed list in Settings.m_MyDownloadList. It does
        /// not check a Status field: success means the transport worked and the reply parsed.
        /// </summary>
        public static bool UpdateDownloadListInfo(string m_ServerIP, string m_ServerPort, PC m_PC, Scanner m_Scanner, out string message)
        {
            message = "";
            string strResponseText = "";
            string strParameter = "";
            bool bFuncResult = true;

            //判斷是否有機台開機
            bool bSensorOnline = false;
            try
            {
                // First pass: find out whether any scanner reports a non-zero m_Boot.
                foreach (var item in m_Scanner.m_ScannerList)
                {
                    if (item.Value.m_STATUS.m_Boot != 0)
                    {
                        bSensorOnline = true;
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
            try
            {
                //查詢是否有機台
                foreach (var item in m_Scanner.m_ScannerList)
                {
                    // Second pass picks the scanner for the query: the first switched-on one, or
                    // the first in the list when none is on. An empty list leaves strParameter
                    // empty and the URL ends in a bare "?".
                    if (false == bSensorOnline)
                    {
                        // e.g. VID "1234" and SN "A1" give "vid=1234&sn=A1"; neither value is
                        // URL-encoded.
                        strParameter = string.Format("vid={0}&sn={1}", item.Value.m_STATUS.m_VID, item.Value.m_STATUS.m_SN);
                        break;
                    }

                    if (item.Value.m_STATUS.m_Boot != 0)
                    {
                        strParameter = string.Format("vid={0}&sn={1}", item.Value.m_STATUS.m_VID, item.Value.m_STATUS.m_SN);
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }

            string m_Url = string.Format("{0}:{1}{2}?{3}", m_ServerIP.TrimEnd('/'), m_ServerPort, Settings.API_scanner_updatefiles, strParameter);
            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_UpdateFiles] Url: {0}", m_Url));

            // GetInformation gets null as its second argument here, while Test2Server passes an
            // empty string for the same call.
            if (false == MyServer.GetInformation(m_Url, null, out strResponseText, out message))
            {
                bFuncResult = false;
            }
            else
            {
                try
                {
                    strResponseText = strResponseText.Trim("\"".ToCharArray());
                    if (false == IsValidJson(strResponseText))
                    {
                        strResponseText = CryptoService.AesDecrypt(strResponseText);
                    }
                }
                catch (Exception)
                {
                }

                try
                {
                    // The reply is a bare JSON value and is wrapped as the value of a "name"
                    // property before parsing; e.g. a reply [ ... ] becomes {"name":[ ... ]}. A
                    // parse error returns its text in message and leaves the previous list in
                    // Settings untouched.
                    Settings.m_MyDownloadList = JsonConvert.DeserializeObject<MyDownload>(string.Format("{{\"name\":{0}}}", strResponseText));
                }
                catch (Exception ex)
                {
                    message = ex.Message;
                    bFuncResult = false;
                }
            }

            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_UpdateFiles] ResponseText: {0}", strResponseText));
            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_UpdateFiles] Message: {0}", message));

            return bFuncResult;
        }

        /// <summary>
        /// Downloads one update file to m_SavePath, first from the item's own Link when it has one
        /// and then, only if that is absent or fails, from the download API. After a successful
        /// download from either source it reports usage through UpdateFileusage, whose result is
        /// ignored.
        /// </summary>
        public static bool DownloadFile(string m_ServerIP, string m_ServerPort, PC m_PC, MyDownloadItem m_MyDownloadItem, string m_SavePath, out string message)
        {
            message = "";

            bool bFuncResult = true;

            // The server URL names the file and the requesting user and machine; file, user,
            // machine and domain names are URL-encoded, while update type, id and IP are inserted
            // as they are.
            string m_Url = string.Format("{0}:{1}{2}?updatetype={3}&id={4}&fileName={5}&UserName={6}&MachineName={7}&UserDomainName={8}&IP={9}", m_ServerIP.TrimEnd('/'), m_ServerPort, Settings.API_scanner_download, m_MyDownloadItem.UpdateType.ToString(), m_MyDownloadItem.ID, HttpUtility.UrlEncode(m_MyDownloadItem.File), HttpUtility.UrlEncode(m_PC.m_PCInfo.UserName), HttpUtility.UrlEncode(m_PC.m_PCInfo.MachineName), HttpUtility.UrlEncode(m_PC.m_PCInfo.UserDomainName), m_PC.m_PCInfo.Net_IP);

            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_Download] Url: {0}", m_Url));

            bool bHttpDownloadFile = false;
            if ((false == string.IsNullOrEmpty(m_MyDownloadItem.Link)))
            {
                // A failed direct download leaves its error in message, which the server attempt
                // below then overwrites.
                if (MyServer.DownloadFile(m_MyDownloadItem.Link, null, m_SavePath, out message))
                {
                    bHttpDownloadFile = true;
                }

            }

            // A file the direct link gave is not downloaded again from the server.
            if (!bHttpDownloadFile && (false == MyServer.DownloadFile(m_Url, null, m_SavePath, out message)))
            {
                if (!bHttpDownloadFile)
                {
                    bFuncResult = false;
                }
            }
            else
            {
                bHttpDownloadFile = true;
            }

            // The message logged belongs to the last download attempt made.
            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_Download] Message: {0}", message));

            if (bFuncResult == true)
            {
                //將使用記錄回傳給server
                string FileUsageMsg = "";
                // Usage is reported only after a successful download; its message is discarded.
                UpdateFileusage(m_ServerIP, m_ServerPort, m_PC, m_MyDownloadItem, out FileUsageMsg);
            }

            return bFuncResult;
        }

        /// <summary>
        /// Tells the server, through PutToServer on the updatefileusage API, that this PC obtained
        /// the given update file. ProductSN is always "-" and Status always "true", so the record
        /// carries no scanner serial and no failure state.
        /// </summary>
        public static bool UpdateFileusage(string m_ServerIP, string m_ServerPort, PC m_PC, MyDownloadItem m_MyDownloadItem, out string message)
        {
            message = "";
            string strResponseText = "";

            bool bFuncResult = true;

            string m_JsonContent = MyJson.SerializeObject<MyUpdateFileusage>(new MyUpdateFileusage()
            {
                UpdateFileID = m_MyDownloadItem.ID,
                VID = m_MyDownloadItem.VID,
                HostName = m_PC.m_PCInfo.MachineName,
                ProductName = m_MyDownloadItem.Name,
                ProductSN = "-",
                IP = m_PC.m_PCInfo.Net_IP,
                MAC = m_PC.m_PCInfo.NetInterface.GetPhysicalAddress().ToString(),
                Software = Settings.SAC_TitleStr,
                Status = "true",
                Message = "",
                TimeStamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
            });

            string m_Url = string.Format("{0}:{1}{2}", m_ServerIP.TrimEnd('/'), m_ServerPort, Settings.API_scanner_updatefileusage);
            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_UpdateFileusage] Url: {0}", m_Url));
            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_UpdateFileusage] JsonContent: {0}", m_JsonContent.Replace("\r\n", "")));

            try
            {
                if (Settings.m_ServerInfo.Encryption > 0) m_JsonContent = CryptoService.AesEnprypt(m_JsonContent);
            }
            catch (Exception)
            {
            }

            if (MyServer.PutToServer(m_Url, "", m_JsonContent, out strResponseText, out message) == false)
            {
                bFuncResult = false;
            }
            else
            {
                try
                {
                    strResponseText = strResponseText.Trim("\"".ToCharArray());
                    if (false == IsValidJson(strResponseText))
                    {
                        strResponseText = CryptoService.AesDecrypt(strResponseText);
                    }
                }
                catch (Exception)
                {
                }

                MyMessage m_Message = JsonConvert.DeserializeObject<MyMessage>(strResponseText);
                if (m_Message.Status.ToLower() == "false")
                {
                    message = m_Message.Message;
                    bFuncResult = false;
                }
            }

            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_UpdateFileusage] ResponseText: {0}", strResponseText));
            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_UpdateFileusage] Message: {0}", message));

            return bFuncResult;
        }

        /// <summary>
        /// Runs a firmware setup program with no arguments and waits for it; true only means the
        /// process started, since its exit code is not read.
        /// </summary>
        public static bool RunSetupFW(string m_ExeFilePath)
        {
            if (false == CallProcess(m_ExeFilePath, "", true))
                return false;

            return true;
        }

        /// <summary>
        /// Installs or reinstalls a TWAIN driver from an unpacked folder by running Setup.exe
        /// silently with setup.iss and uninstall.iss response files found anywhere below that
        /// folder. Success is judged only by the registry: true if DisplayVersion exists under the
        /// item's RegPath after the steps, false otherwise.
        /// </summary>
        public static bool RunSetupTWAIN(InfoItem m_InfoList, string m_DirectoryPath)
        {
            string m_DriverSetupFilePath = "";
            string m_UninstallISSFilePath = "";
            string m_InstallISSFilePath = "";
            string m_ArgsStr = "";
            string m_unInasllBat = "";

            if (Directory.Exists(m_DirectoryPath) == false)
                return false;
            // SearchFile returns the first match in any subfolder or "" when none exists; file
            // name matching on Windows ignores letter case.
            m_DriverSetupFilePath = SearchFile(m_DirectoryPath, "Setup.exe");
            if (string.IsNullOrEmpty(m_DriverSetupFilePath))
                return false;
            if (Settings.m_LogMode) EventLog.Write(string.Format("[AP_TWAINFile_SetupExe] {0}", m_DriverSetupFilePath));
            m_InstallISSFilePath = SearchFile(m_DirectoryPath, "setup.iss");
            m_UninstallISSFilePath = SearchFile(m_DirectoryPath, "uninstall.iss");

            try
            {
                // When the driver is already registered, its UninstallString points at the
                // installed setup program; the uninstall script and setup program are then looked
                // up in that installed folder instead of the new package.
                using (RegistryKey myKey = Registry.LocalMachine.OpenSubKey(m_InfoList.RegPath))
                {
                    if (myKey != null)
                    {
                        object val = myKey.GetValue("UninstallString");
                        if (val != null)
                        {
                            // Lowercases the command, cuts it at "setup.exe" and strips quotes to
                            // leave the folder; e.g. "C:\Prog\Drv\Setup.exe" -x, quotes included,
                            // becomes c:\prog\drv\ .
                            string uninstallPath = val.ToString().ToLower().Replace("setup.exe", "@").Split('@')[0].Trim(new char[] { '"' });
                            m_UninstallISSFilePath = SearchFile(uninstallPath, "uninstall.iss");
                            m_unInasllBat = SearchFile(uninstallPath, "setup.exe");
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // Installed case: uninstall with the registered setup program only when both it and
            // its uninstall script exist, then install the new package.
            if (!string.IsNullOrEmpty(CheckVer(m_InfoList.RegPath)))
            {
                try
                {
                    if (File.Exists(m_unInasllBat) && File.Exists(m_UninstallISSFilePath))
                    {
                        if (Settings.m_LogMode) EventLog.Write(string.Format("[AP_TWAINFile_Uninstall...]"));
                        m_ArgsStr = string.Format("/s /f1\"{0}\"", m_UninstallISSFilePath);
                        CallProcess(m_unInasllBat, m_ArgsStr, true);        //解安裝
                    }

                    // If the entry is still registered after the uninstall step, nothing is
                    // installed and false is returned.
                    if (!string.IsNullOrEmpty(CheckVer(m_InfoList.RegPath)))
                        return false;

                    if (!string.IsNullOrEmpty(m_InstallISSFilePath))
                    {
                        if (Settings.m_LogMode) EventLog.Write(string.Format("[AP_TWAINFile_Install...]"));
                        m_ArgsStr = string.Format("/s /f1\"{0}\"", m_InstallISSFilePath);
                        CallProcess(m_DriverSetupFilePath, m_ArgsStr, true);                //安裝
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // Not-installed case: the new package's own Setup.exe runs first with its
                // uninstall script when one was found, then with the install script.
                try
                {
                    if (File.Exists(m_UninstallISSFilePath))
                    {
                        if (Settings.m_LogMode) EventLog.Write(string.Format("[AP_TWAINFile_Uninstall...]"));
                        m_ArgsStr = string.Format("/s /f1\"{0}\"", m_UninstallISSFilePath);
                        CallProcess(m_DriverSetupFilePath, m_ArgsStr, true);
                    }

                    if (!string.IsNullOrEmpty(m_InstallISSFilePath))
                    {
                        if (Settings.m_LogMode) EventLog.Write(string.Format("[AP_TWAINFile_Install...]"));
                        m_ArgsStr = string.Format("/s /f1\"{0}\"", m_InstallISSFilePath);
                        CallProcess(m_DriverSetupFilePath, m_ArgsStr, true);                //安裝
                    }
                }
                catch (Exception)
                {
                }
            }

            // The final check decides the result whatever the individual CallProcess calls
            // returned.
            if (string.IsNullOrEmpty(CheckVer(m_InfoList.RegPath)))
                return false;

            return true;
        }

        /// <summary>
        /// Installs an application package by running its Setup.exe with no arguments, twice when
        /// the item is already registered; the first run counts as the removal, and false is
        /// returned if DisplayVersion is still present after it. The final result is true only if
        /// DisplayVersion exists afterwards.
        /// </summary>
        public static bool RunSetupAP(InfoItem m_InfoList, string m_DirectoryPath)
        {
            if (Directory.Exists(m_DirectoryPath) == false)
                return false;

            string m_SetupFilePath = SearchFile(m_DirectoryPath, "Setup.exe");
            if (string.IsNullOrEmpty(m_SetupFilePath))
                return false;
            if (!string.IsNullOrEmpty(CheckVer(m_InfoList.RegPath)))
            {
                // Both runs use the same program with no arguments.
                CallProcess(m_SetupFilePath, "", true);                //移除

                if (!string.IsNullOrEmpty(CheckVer(m_InfoList.RegPath)))
                    return false;

                CallProcess(m_SetupFilePath, "", true);                //安裝
            }
            else
            {
                CallProcess(m_SetupFilePath, "", true);                //安裝
            }

            if (string.IsNullOrEmpty(CheckVer(m_InfoList.RegPath)))
                return false;

            return true;
        }

        /// <summary>
        /// Runs a patch's Setup.exe only when the target application is already registered; if it
        /// is not, nothing runs and the final check returns false.
        /// </summary>
        public static bool RunSetupApPatch(InfoItem m_InfoList, string m_DirectoryPath)
        {
            if (Directory.Exists(m_DirectoryPath) == false)
                return false;

            string m_SetupFilePath = SearchFile(m_DirectoryPath, "Setup.exe");
            if (string.IsNullOrEmpty(m_SetupFilePath))
                return false;

            if (!string.IsNullOrEmpty(CheckVer(m_InfoList.RegPath)))
            {
                CallProcess(m_SetupFilePath, "", true);                //直接安裝
            }

            if (string.IsNullOrEmpty(CheckVer(m_InfoList.RegPath)))
                return false;

            return true;
        }

        /// <summary>
        /// Starts the update batch file found under the folder without waiting for it, so true
        /// means only that it was launched, not that it finished or succeeded.
        /// </summary>
        public static bool RunUpdateProfile(InfoItem m_InfoList, string m_DirectoryPath)
        {

            if (Directory.Exists(m_DirectoryPath) == false)
                return false;

            // The "+" in the name is matched literally, since only * and ? are wildcards in a file
            // search pattern.
            string m_SetupFilePath = SearchFile(m_DirectoryPath, "a+update.bat");
            if (string.IsNullOrEmpty(m_SetupFilePath))
                return false;

            if (false == CallProcess(m_SetupFilePath, "", false))                //安裝
                return false;
            return true;
        }

        /// <summary>
        /// Returns DisplayVersion under the given HKLM path, trying the 32-bit registry view first
        /// and the 64-bit one second, or "" when neither holds it; the installer helpers read "" as
        /// not installed.
        /// </summary>
        public static string CheckVer(string regPath)
        {
            return GetRegistryValue(RegistryHive.LocalMachine, regPath, "DisplayVersion", RegistryView.Registry32) ??
                   GetRegistryValue(RegistryHive.LocalMachine, regPath, "DisplayVersion", RegistryView.Registry64) ?? "";
        }

        /// <summary>
        /// Opens the key read-only and returns the value as text, or null when the key or value is
        /// missing or any access throws.
        /// </summary>
        private static string GetRegistryValue(RegistryHive baseKey, string subKeyPath, string valueName, RegistryView view)
        {
            try
            {
                // A null sub key from OpenSubKey flows through the ?. operators to a null result
                // instead of throwing.
                using (RegistryKey rootKey = RegistryKey.OpenBaseKey(baseKey, view))
                using (RegistryKey subKey = rootKey?.OpenSubKey(subKeyPath, RegistryKeyPermissionCheck.ReadSubTree, System.Security.AccessControl.RegistryRights.ExecuteKey))
                {
                    return subKey?.GetValue(valueName)?.ToString();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Starts a program in its own folder with a hidden window, optionally waiting for it to
        /// exit. Returns false when the file does not exist or starting throws, and true otherwise;
        /// the exit code is never read.
        /// </summary>
        public static bool CallProcess(string m_FilePath, string m_Arguments, bool waitForExit = true)
        {
            if (File.Exists(m_FilePath) == false)
                return false;

            if (Settings.m_LogMode) EventLog.Write(string.Format("[AP_CallProcess_FilePath] {0}", m_FilePath));
            if (Settings.m_LogMode) EventLog.Write(string.Format("[AP_CallProcess_Arguments] {0}", m_Arguments));

            ProcessStartInfo processStartInfo = new ProcessStartInfo();
            processStartInfo.CreateNoWindow = false;
            // The program's own folder is the working directory, so relative paths used by
            // installers and batch files resolve beside them.
            processStartInfo.WorkingDirectory = Path.GetDirectoryName(m_FilePath);//设置工作目录
            processStartInfo.FileName = m_FilePath;
            processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            processStartInfo.Arguments = m_Arguments;

            try
            {
                // The using block disposes only the Process handle; without the wait the started
                // program keeps running on its own.
                using (Process process = System.Diagnostics.Process.Start(processStartInfo))
                {
                    if (waitForExit)
                    {
                        process.WaitForExit();
                    }
                }
            }
            catch (Exception x)
            {
                if (Settings.m_LogMode) EventLog.Write(string.Format("[AP_CallProcess_ErrLog] {0}", x.Message));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Like CallProcess, but with no existence check or logging, UseShellExecute off and no
        /// wait by default; returns false only when starting throws.
        /// </summary>
        public static bool CallProcessEx(string m_FilePath, string m_Arguments, bool waitProcess = false)
        {
            ProcessStartInfo processStartInfo = new ProcessStartInfo();
            processStartInfo.CreateNoWindow = false;
            processStartInfo.UseShellExecute = false;
            processStartInfo.FileName = m_FilePath;
            processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            processStartInfo.Arguments = m_Arguments;
            try
            {
                using (Process process = System.Diagnostics.Process.Start(processStartInfo))
                {
                    if (waitProcess)
                    {
                        process.WaitForExit();
                    }
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Extracts an archive with the bundled 7z.exe and waits for it; true only when the tool
        /// exits with code 0, and false at once when the tool is not at the path LoadSetting set.
        /// </summary>
        public static bool ExtractFile(string m_ZipFile, string m_DestPath)
        {
            if (false == File.Exists(Settings.m_7ZipPath))
                return false;

            try
            {
                // x extracts with folder structure into the -o folder, -aoa overwrites existing
                // files without asking and -y answers yes to any prompt.
                Process _7zProcess = new Process
                {
                    StartInfo =
                    {
                        FileName = Settings.m_7ZipPath,
                        Arguments = string.Format(" x \"{0}\" -o\"{1}\" -aoa -y ", m_ZipFile, m_DestPath),
                        WindowStyle = ProcessWindowStyle.Hidden
                    }
                };
                _7zProcess.Start();
                _7zProcess.WaitForExit();
                int m_ExitCode = _7zProcess.ExitCode;
                _7zProcess.Close();

                return m_ExitCode == 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Searches the folder and all its subfolders for the file name pattern and returns the
        /// full path of the first match in GetFiles order, or "" when there is none. A missing
        /// folder makes GetFiles throw, which is not caught here.
        /// </summary>
        public static string SearchFile(string m_Directory, string m_FileName)
        {
            string m_FindFullFileName = "";
            DirectoryInfo Dir = new DirectoryInfo(m_Directory);
            FileInfo[] searchedFile = Dir.GetFiles(m_FileName, SearchOption.AllDirectories);

            for (int i = 0; i < searchedFile.Length; i++)
            {
                m_FindFullFileName = searchedFile[i].FullName;
                break;
            }

            return m_FindFullFileName;
        }

        /// <summary>
        /// Installs an MSI package through msiexec from the system folder, adding /quiet for an
        /// unattended run; returns CallProcess's result, so an install that started but failed
        /// still returns true.
        /// </summary>
        public static bool RunMsiFile(string m_MsiFilePath, bool quiet)
        {
            string startArgs;
            if (quiet)
            {
                startArgs = string.Format("/i \"{0}\" /quiet", m_MsiFilePath);
            }
            else
            {
                startArgs = string.Format("/i \"{0}\"", m_MsiFilePath);
            }
            if (false == CallProcess(Path.Combine(Environment.SystemDirectory, "msiexec.exe"), startArgs, true))
                return false;

            return true;
        }

        /// <summary>
        /// Gets the security keys from the keys API with an empty body and hands back the decoded
        /// object through ServerInfo; as in ApiPing, the object is returned even when its Status is
        /// "false" and stays null only on transport failure.
        /// </summary>
        public static bool GetSecurityKeys(string m_ServerIP, string m_ServerPort, out string message, out MySecurityKeys ServerInfo)
        {
            message = "";
            ServerInfo = null;
            string strResponseText = "";
            bool bFuncResult = true;

            string m_Url = string.Format("{0}:{1}{2}", m_ServerIP.TrimEnd('/'), m_ServerPort, Settings.API_security_keys);
            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_SecurityKeys] Url: {0}", m_Url));

            if (false == MyServer.GetToServer(m_Url, "", "",out strResponseText, out message))
            {
                bFuncResult = false;
            }
            else
            {
                try
                {
                    strResponseText = strResponseText.Trim("\"".ToCharArray());
                    if (false == IsValidJson(strResponseText))
                    {
                        strResponseText = CryptoService.AesDecrypt(strResponseText);
                    }
                }
                catch (Exception)
                {
                }

                // Decoded as MySecurityKeys, which carries Status and Message used the same way as
                // MyMessage.
                MySecurityKeys m_MySecurityKeys = JsonConvert.DeserializeObject<MySecurityKeys>(strResponseText);

                ServerInfo = m_MySecurityKeys;

                if (m_MySecurityKeys.Status.ToLower() == "false")
                {
                    message = m_MySecurityKeys.Message;
                    bFuncResult = false;
                }
            }

            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_SecurityKeys] ResponseText: {0}", strResponseText));
            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_SecurityKeys] Message: {0}", message));

            return bFuncResult;
        }

        /// <summary>
        /// Posts a caller-built record to the ocredjob API, encrypted under the usual rule, and
        /// hands back the reply decoded as MySecurityKeys with the same Status handling as
        /// GetSecurityKeys.
        /// </summary>
        public static bool SendScannerOcredjob(string m_ServerIP, string m_ServerPort, string m_JsonContent, out string message ,out MySecurityKeys ServerInfo)
        {
            message = "";
            ServerInfo = null;
            string strResponseText;

            bool bFuncResult = true;

            string m_Url = string.Format("{0}:{1}{2}", m_ServerIP.TrimEnd('/'), m_ServerPort, Settings.API_scanner_ocredjob);
            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_OcredJob] Url: {0}", m_Url));
            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_OcredJob] JsonContent: {0}", m_JsonContent.Replace("\r\n", "")));

            try
            {
                if (Settings.m_ServerInfo.Encryption > 0) m_JsonContent = CryptoService.AesEnprypt(m_JsonContent);
            }
            catch (Exception)
            {
            }

            if (false == MyServer.PostToServer(m_Url, "", m_JsonContent, out strResponseText, out message))
            {
                bFuncResult = false;
            }
            else
            {
                try
                {
                    strResponseText = strResponseText.Trim("\"".ToCharArray());
                    if (false == IsValidJson(strResponseText))
                    {
                        strResponseText = CryptoService.AesDecrypt(strResponseText);
                    }
                }
                catch (Exception)
                {
                }

                MySecurityKeys m_MySecurityKeys = JsonConvert.DeserializeObject<MySecurityKeys>(strResponseText);

                ServerInfo = m_MySecurityKeys;

                if (m_MySecurityKeys.Status.ToLower() == "false")
                {
                    message = m_MySecurityKeys.Message;
                    bFuncResult = false;
                }
            }


            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_OcredJob] ResponseText: {0}", strResponseText));
            if (Settings.m_LogMode) EventLog.Write(string.Format("[http_OcredJob] Message: {0}", message));

            return bFuncResult;
        }

        /// <summary>
        /// Uploads each file listed in FilesInfo.OCR.Files through PutFileToServer, preferring the
        /// item's PDF when that file exists. Every file is tried even after a failure; the result
        /// is false if any upload failed.
        /// </summary>
        public static bool UploadFiles(string m_ServerIP, string m_ServerPort, string m_UploadFileUrl, MyUploadfile FilesInfo)
        {
            string message = "";
            string strResponseText = "";
            bool bFuncResult = true;

            foreach (var item in FilesInfo.OCR.Files)
            {
                // Without a PDF the source path is the save folder and the listed name joined by a
                // forward slash.
                string m_FilePath = string.Format("{0}/{1}", FilesInfo.UI_SavePath, item.File);
                string m_FileName = item.File;
                if (File.Exists(item.PDF))
                {
                    m_FilePath = string.Format("{0}", item.PDF);
                    // The uploaded name keeps the listed file's base name with a .pdf extension,
                    // e.g. "scan01.jpg" with a PDF present is sent as "scan01.pdf".
                    m_FileName = string.Format("{0}.pdf", Path.GetFileNameWithoutExtension(item.File));
                }

                // The encoded file name is appended right after m_UploadFileUrl with no separator,
                // so that path must already end with whatever the server expects before a name.
                string m_Url = string.Format("{0}:{1}{2}{3}", m_ServerIP.TrimEnd('/'), m_ServerPort, m_UploadFileUrl, HttpUtility.UrlEncode(m_FileName));

                if (Settings.m_LogMode) EventLog.Write(string.Format("[http_UploadFiles] Url: {0}", m_Url));
                if (Settings.m_LogMode) EventLog.Write(string.Format("[http_UploadFiles] FilePath: {0}", m_FilePath));

                // A missing source file is only logged; the upload is still attempted.
                if (Settings.m_LogMode) if (!File.Exists(m_FilePath)) EventLog.Write(string.Format("[http_UploadFiles] FilePath: Not found!"));

                bool bUpload = MyServer.PutFileToServer(m_Url, "", m_FilePath, out strResponseText, out message);
                if (!bUpload) bFuncResult = false;

                if (Settings.m_LogMode) EventLog.Write(string.Format("[http_UploadFiles] ResponseText: {0} ", strResponseText));
                if (Settings.m_LogMode) EventLog.Write(string.Format("[http_UploadFiles] Message: {0} ", message));

                // A PDF is kept until it has been uploaded.
                try { if (bUpload && File.Exists(item.PDF)) File.Delete(item.PDF); } catch { }
            }

            return bFuncResult;
        }

        /// <summary>
        /// Guesses a file's text encoding from a byte order mark in its first five bytes, returning
        /// Encoding.Default when no known mark is found. The file must exist, since FileMode.Open
        /// throws otherwise; a file shorter than five bytes leaves the unread bytes zero.
        /// </summary>
        public static Encoding GetFileEncoding(string srcFile)
        {
            Encoding targetEncoding = Encoding.Default;
            byte[] buff = new byte[5];
            FileStream fs = new FileStream(srcFile, FileMode.Open);
            fs.Read(buff, 0, 5);
            fs.Close();
            // The UTF-8 mark EF BB BF is tested first; FE FF selects big-endian UTF-16.
            if (buff[0] == 0xEF && buff[1] == 0xBB && buff[2] == 0xBF)
            {
                targetEncoding = Encoding.UTF8;//带BOM 
            }
            else if (buff[0] == 0xFE && buff[1] == 0xFF)
            {
                targetEncoding = Encoding.BigEndianUnicode;//UTF-16BE
            }
            else if (buff[0] == 0 && buff[1] == 0 && buff[2] == 0xFE && buff[3] == 0xFF)
            {
                // 00 00 FE FF is the big-endian UTF-32 mark.
                targetEncoding = new UTF32Encoding(true, true);//UTF-32BE 
            }
            else if (buff[0] == 0x2b && buff[1] == 0x2f && buff[2] == 0x76)
            {
                // 2B 2F 76 is the UTF-7 signature.
                targetEncoding = Encoding.UTF7;
            }
            else if (buff[0] == 0xFE && buff[1] == 0xFF)
            {
                targetEncoding = Encoding.GetEncoding(1201);
            }
            else if (buff[0] == 0xFF && buff[1] == 0xFE)
            {
                // FF FE selects code page 1200, which is little-endian UTF-16.
                targetEncoding = Encoding.GetEncoding(1200);
            }

            return targetEncoding;
        }

        /// <summary>
        /// Returns the installed UI culture's LCID; LoadSetting uses its decimal form as the
        /// default language file name, so 0x0C04 ends up as 1028.ini rather than 3076.ini.
        /// </summary>
        public static int GetDefaultLangId()
        {
            CultureInfo currentCi = CultureInfo.InstalledUICulture;
            if (currentCi.LCID == 0x0c04) return 0x0404;        //香港中文 改成 繁體中文

            return currentCi.LCID;
        }

        /// <summary>
        /// Copies a folder tree with xcopy and waits for it to finish. /i treats the target as a
        /// folder, /e includes empty subfolders, /v verifies, /k keeps attributes and /y overwrites
        /// without asking. A failure to start is rethrown to the caller.
        /// </summary>
        public static void ProcessXcopy(string SolutionDirectory, string TargetDirectory)
        {
            ProcessStartInfo processStartInfo = new ProcessStartInfo();
            processStartInfo.CreateNoWindow = false;
            processStartInfo.UseShellExecute = false;
            processStartInfo.FileName = "xcopy";
            processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;

            processStartInfo.Arguments = "\"" + SolutionDirectory + "\" \"" + TargetDirectory + "\" /i /e /v /k /y";
            processStartInfo.CreateNoWindow = true;

            try
            {

                using (Process process = Process.Start(processStartInfo))
                {
                    process.WaitForExit();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Deletes every file and subfolder under the folder while keeping the folder itself,
        /// recursing into each subfolder before deleting it. Any failure, such as a read-only or
        /// locked file, throws and stops the rest.
        /// </summary>
        public static void ClearFolder(string FolderPath)
        {
            DirectoryInfo dir = new DirectoryInfo(FolderPath);
            foreach (FileInfo file in dir.GetFiles())
            {
                file.Delete();//删除文件
            }
            foreach (DirectoryInfo subDir in dir.GetDirectories())
            {
                ClearFolder(subDir.FullName);//递归删除子文件夹
                subDir.Delete();
            }
        }

        /// <summary>
        /// Builds the program's version text from the executable's last write time: two-digit year,
        /// then month and day, then hour and minute, with dots between the groups. It changes
        /// whenever the file is rewritten.
        /// </summary>
        public static string GetApVsersion()
        {
            return File.GetLastWriteTime(Assembly.GetExecutingAssembly().Location).ToString("yy.MMdd.HHmm");
        }

        /// <summary>
        /// Tells whether text is a JSON object or array: it must start and end with matching braces
        /// or brackets and parse with JToken.Parse. The reply handlers above take false to mean the
        /// reply is encrypted; a bare JSON string or number also returns false.
        /// </summary>
        public static bool IsValidJson(string jsonStr)
        {
            jsonStr = jsonStr.Trim();
            if ((jsonStr.StartsWith("{") && jsonStr.EndsWith("}")) || //For object
                (jsonStr.StartsWith("[") && jsonStr.EndsWith("]"))) //For array
            {
                try
                {
                    Newtonsoft.Json.Linq.JToken.Parse(jsonStr);
                    return true;
                }
                catch (Newtonsoft.Json.JsonReaderException jex)
                {
                    //Exception in parsing json
                    Console.WriteLine(jex.Message);
                    return false;
                }
                catch (Exception ex) //some other exception
                {
                    Console.WriteLine(ex.ToString());
                    return false;
                }
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Returns the MD5 hash of a file's contents as Base64, 24 characters for the 16-byte hash,
        /// or "" when the file cannot be read.
        /// </summary>
        static public String CalculateMD5(String filename)
        {
            try
            {
                using (var md5 = MD5.Create())
                {
                    using (var stream = File.OpenRead(filename))
                    {
                        var hash = md5.ComputeHash(stream);

                        return Convert.ToBase64String(hash);
                    }
                }
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Counts scanners with m_Boot above zero, so any positive value counts as switched on.
        /// </summary>
        public static uint BootScannerCount(Scanner m_Scanner)
        {
            uint m_ScannerCnt = 0;
            foreach (var item in m_Scanner.m_ScannerList)
            {
                if (item.Value.m_STATUS.m_Boot > 0) m_ScannerCnt++;
            }

            return m_ScannerCnt;
        }

        /// <summary>
        /// Sends a body to any known API URL, choosing the MyServer helper by which API path the
        /// lower-cased URL contains, then decodes the reply and checks Status like the dedicated
        /// senders. A URL matching none of them sends nothing and returns false with an empty
        /// request label.
        /// </summary>
        public static bool Test2Server(string m_Url, string m_JsonContent, out string message)
        {
            message = "";
            string strResponseText = "";
            string strRequestType = "";
            bool bFuncResult = true;

            try
            {
                // The body is encrypted before routing, so the JsonContent logged further down is
                // the encrypted text when encryption is on.
                if (Settings.m_ServerInfo.Encryption > 0) m_JsonContent = CryptoService.AesEnprypt(m_JsonContent);
            }
            catch (Exception)
            {
            }

            bool bResult = false;

            //判斷request
            string m_UrlLower = m_Url.ToLower();

            strResponseText = null;

            if (m_UrlLower.Contains("/sys/hello"))
            {
                strRequestType = "[/sys/hello]";
                bResult = MyServer.GetToServer(m_Url, "", "",out strResponseText, out message);
            }
            else if (m_UrlLower.Contains("/user/auth"))
            {
                strRequestType = "[/user/auth]";
                bResult = MyServer.PostToServer(m_Url, "", m_JsonContent, out strResponseText, out message);
            }
            else if (m_UrlLower.Contains("/scanner/pc"))
            {
                strRequestType = "[/scanner/pc]";
                bResult = MyServer.PutToServer(m_Url, "", m_JsonContent, out strResponseText, out message);
            }
            else if (m_UrlLower.Contains("/scanner/job/"))
            {
                // The job path with a trailing slash, meaning an id follows, is tested before the
                // plain job path, which would also match it; this order sends id updates to
                // PutToServer and new jobs to PostToServer.
                strRequestType = "[/scanner/jod/{id}]";
                bResult = MyServer.PutToServer(m_Url, "", m_JsonContent, out strResponseText, out message);
            }
            else if (m_UrlLower.Contains("/scanner/job"))
            {
                strRequestType = "[/scanner/job]";
                bResult = MyServer.PostToServer(m_Url, "", m_JsonContent, out strResponseText, out message);
            }
            else if (m_UrlLower.Contains("/scanner/status"))
            {
                strRequestType = "[/scanner/status]";
                bResult = MyServer.PutToServer(m_Url, "", m_JsonContent, out strResponseText, out message);
            }
            else if (m_UrlLower.Contains("/scanner/eventlog"))
            {
                strRequestType = "[/scanner/eventlog]";
                bResult = MyServer.PostToServer(m_Url, "", m_JsonContent, out strResponseText, out message);
            }
            else if (m_UrlLower.Contains("/scanner/updatefiles"))
            {
                strRequestType = "[/scanner/updatefiles]";
                bResult = MyServer.GetInformation(m_Url, "", out strResponseText, out message);
            }
            else if (m_UrlLower.Contains("/scanner/download"))
            {
                strRequestType = "[/scanner/download]";
                bResult = MyServer.DownloadFile(m_Url, null, strResponseText, out message);
            }
            else if (m_UrlLower.Contains("/scanner/updatefileusage"))
            {
                strRequestType = "[/scanner/updatefileusage]";
                bResult = MyServer.PutToServer(m_Url, "", m_JsonContent, out strResponseText, out message);
            }
            else if (m_UrlLower.Contains("/security/keys"))
            {
                strRequestType = "[/security/keys]";
                bResult = MyServer.GetToServer(m_Url, "", "",out strResponseText, out message);
            }
            else if (m_UrlLower.Contains("/scanner/ocredjob"))
            {
                strRequestType = "[/scanner/ocredjob]";
                bResult = MyServer.PostToServer(m_Url, "", m_JsonContent, out strResponseText, out message);
            }
            else if (m_UrlLower.Contains("/scanner/resetlog"))
            {
                strRequestType = "[/scanner/resetlog]";
                bResult = MyServer.PostToServer(m_Url, "", m_JsonContent, out strResponseText, out message);
            }


            // Logging happens after the request, so the request label is known.
            if (Settings.m_LogMode) EventLog.Write(string.Format("{0} Url: {1}", strRequestType, m_Url));
            if (Settings.m_LogMode) EventLog.Write(string.Format("{0} JsonContent: {1}", strRequestType, m_JsonContent.Replace('\n', ' ').Replace("\r\n", "")));

            if (bResult == false)
            {
                bFuncResult = false;
            }
            else
            {
                try
                {
                    strResponseText = strResponseText.Trim("\"".ToCharArray());
                    if (false == IsValidJson(strResponseText))
                    {
                        strResponseText = CryptoService.AesDecrypt(strResponseText);
                    }
                }
                catch (Exception)
                {
                }

                MyMessage m_Message = JsonConvert.DeserializeObject<MyMessage>(strResponseText);
                if (m_Message.Status.ToLower() == "false")
                {
                    message = m_Message.Message;
                    bFuncResult = false;
                }
            }

            if (Settings.m_LogMode) EventLog.Write(string.Format("{0} ResponseText: {1}", strRequestType, strResponseText));
            if (Settings.m_LogMode) EventLog.Write(string.Format("{0} Message: {1}", strRequestType, message));

            return bFuncResult;
        }

        /// <summary>
        /// Empties a folder by deleting each file and each subfolder with its contents, skipping
        /// any that fail. Returns false only for an empty path or a missing folder, so true does
        /// not mean everything was removed.
        /// </summary>
        public static bool ClearupDirectory(string m_DirPath)
        {
            if(string.IsNullOrEmpty(m_DirPath))
                return false;

            if(!Directory.Exists(m_DirPath))
                return false;

            DirectoryInfo dir = new DirectoryInfo(m_DirPath);
            foreach (FileInfo fileInfo in dir.GetFiles())
            {
                try { fileInfo.Delete(); } catch (Exception) { }
            }

            foreach (DirectoryInfo dirInfo in dir.GetDirectories())
            {
                try { dirInfo.Delete(true); } catch (Exception) { }
            }
            
            return true;
        }

        public static string BuildUrl(string ip, string port)
        {
            ip = ip.Trim();
            port = port.Trim();

            // 若已含 http:// 或 https:// 則直接使用，否則自動加上
            if (ip.StartsWith("http://", StringComparison.OrdinalIgnoreCase) ||
                ip.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                return ip;
            }

            string scheme = (port == "443") ? "https" : "http";
            return $"{scheme}://{ip}";
        }
    }
}
