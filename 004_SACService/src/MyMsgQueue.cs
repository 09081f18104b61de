using System.Collections.Generic;

namespace SACService
{
    class MyMsgQueue
    {
        private static List<string> myMessageLists = new List<string>();

        public static void Add(string m_Msg)
        {
            myMessageLists.Add(m_Msg);
        }

        public static string GetFirstData()
        {
            if (myMessageLists.Count > 0)
            {
                return myMessageLists[0];
            }
            else
            {
                return "";
            }
        }

        public static void RemoveFirstData()
        {
            if (myMessageLists.Count > 0)
            {
                myMessageLists.RemoveAt(0);
            }
        }

        public static string ShowAllData()
        {
            string m_Msg = "\r\n";

            foreach (string msg in myMessageLists)
            {
                m_Msg = m_Msg + msg + "\r\n";
            }

            return m_Msg;
        }

        public static int Count()
        {
            return myMessageLists.Count;
        }

        public static void Clear()
        {
            myMessageLists.Clear();
        }
    }
}
