/*
 * Keeps a process-wide first-in, first-out list of strings received over the pipe, guarded by a
 * lock on the list itself. The queue worker reads the head with GetFirstData and calls
 * RemoveFirstData only after handling it. An entry therefore still counts in Count while it is
 * being processed.
 */
using System.Collections.Generic;

namespace SACService
{
    class MyMsgQueue
    {
        // The pipe threads add, the queue worker reads and removes, and OnStop clears: every
        // access takes the list's lock.
        private static List<string> myMessageLists = new List<string>();

        public static void Add(string m_Msg)
        {
            lock (myMessageLists)
            {
                myMessageLists.Add(m_Msg);
            }
        }

        public static string GetFirstData()
        {
            lock (myMessageLists)
            {
                if (myMessageLists.Count > 0)
                {
                    return myMessageLists[0];
                }
                else
                {
                    // The worker checks Count before calling this, but a Clear from OnStop in
                    // between would make it get this empty string.
                    return "";
                }
            }
        }

        public static void RemoveFirstData()
        {
            lock (myMessageLists)
            {
                if (myMessageLists.Count > 0)
                {
                    myMessageLists.RemoveAt(0);
                }
            }
        }

        public static string ShowAllData()
        {
            // The result starts with a line break so the logged list begins on its own line; with
            // two entries a and b, it is \r\na\r\nb\r\n.
            string m_Msg = "\r\n";

            lock (myMessageLists)
            {
                foreach (string msg in myMessageLists)
                {
                    m_Msg = m_Msg + msg + "\r\n";
                }
            }

            return m_Msg;
        }

        public static int Count()
        {
            lock (myMessageLists)
            {
                return myMessageLists.Count;
            }
        }

        public static void Clear()
        {
            lock (myMessageLists)
            {
                myMessageLists.Clear();
            }
        }
    }
}
