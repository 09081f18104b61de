/*
 * Runs a named-pipe server whose threads each accept one client at a time, send it a fixed
 * greeting, read one reply and act on it. A close command ends that thread, a queue command logs
 * the pending queue, and anything else is queued and the worker's event is signaled. Start blocks
 * its caller until every server thread has ended. Stop clears the running flag and then connects
 * as a client once per thread, sending the close command, so that threads blocked waiting for a
 * client return.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Security.Principal;
using System.Threading;
using System.Reflection;

namespace SACService
{
    class MyNamedPipeServer
    {
        /// <summary>
        /// Cleared by Stop. A server thread checks it only before waiting for a client, so a thread
        /// that is already waiting sees the change only after a client connects.
        /// </summary>
        private bool running;
        private Thread[] servers;

        /// <summary>
        /// Used both as the thread count and as the maximum number of instances given to each
        /// NamedPipeServerStream, so each thread can own one instance.
        /// </summary>
        private int numThreads = 2;
        private string pipeName = "sacpipe";

        /// <summary>
        /// Written to every client on connect; ClosePipe reads it before sending the close command.
        /// </summary>
        private string echoHelloStr = "hello";
        private string echoCloseStr = "/exit";
        private string echoQueueDataStr = "/q";

        public void Start()
        {
            servers = new Thread[numThreads];
            MyLog.WriteLog(string.Format("PIPE Count: {0}", numThreads.ToString()));

            this.running = true;
            int i = 0;
            
            for (i = 0; i < numThreads; i++)
            {
                servers[i] = new Thread(ServerThread);
                servers[i].Start();
            }

            Thread.Sleep(250);

            // i starts at numThreads and drops by one for each thread that has ended. A joined
            // slot is set to null so it is not counted twice, and each Join waits at most 250 ms.
            while (i > 0)
            {
                for (int n = 0; n < numThreads; n++)
                {
                    if (servers[n] != null)
                    {
                        if (servers[n].Join(250))
                        {
                            servers[n] = null;
                            i--;
                        }
                    }
                }
            }
        }

        public void Stop()
        {
            try
            {
                this.running = false;

                // Connect to the pipes to Cleanly exit from the IO.Pipes.WaitForConnection
                for (int n = 0; n < numThreads; n++)
                {
                    ClosePipe();
                }
            }
            catch (System.Exception e)
            {
                MyLog.WriteLog(String.Format("<Exception> {0} ({1}.{2})", e.Message,
                    MethodInfo.GetCurrentMethod().DeclaringType.FullName, MethodInfo.GetCurrentMethod().Name));
            }
        }

        /// <summary>
        /// Each thread creates its own pipe instance and serves one client per pass of the inner
        /// loop on it. If creating or using the instance throws outside the per-client handler, the
        /// instance is closed and a new one is created after five seconds.
        /// </summary>
        private void ServerThread(object data)
        {
            while (true)
            {
                NamedPipeServerStream pipeServer = null;
                try
                {
                    pipeServer =
                              new NamedPipeServerStream(pipeName,
                                                        PipeDirection.InOut, numThreads);

                    int threadId = Thread.CurrentThread.ManagedThreadId;

                    // Wait for a client to connect
                    while (this.running)
                    {
                        MyLog.WriteLog(string.Format("PIPE({0},{1}): Wait For Connection...", pipeName, threadId));

                        // Blocks until a client connects; the connections made by Stop release it.
                        pipeServer.WaitForConnection();

                        MyLog.WriteLog(string.Format("PIPE({0},{1}): Connection. ({2})", pipeName, threadId, pipeServer.GetImpersonationUserName()));

                        // Read the request from the client. Once the client has
                        // written to the pipe its security token will be available.
                        try
                        {
                            StreamString ss = new StreamString(pipeServer);

                            // Verify our identity to the connected client using a
                            // string that the client anticipates.
                            ss.WriteString(echoHelloStr);
                            // One exchange per connection: the greeting goes out, then a single
                            // reply is read as a command or a file path.
                            string filename = ss.ReadString();

                            MyLog.WriteLog(string.Format("PIPE({0},{1}) Msg: {2}", pipeName, threadId, filename));

                            if (filename == echoCloseStr)
                            {
                                pipeServer.Disconnect();
                                pipeServer.Close();
                                MyLog.WriteLog(string.Format("PIPE({0},{1}): Close.", pipeName, threadId));
                                return;
                            }
                            else if(filename == echoQueueDataStr)
                            {
                                MyLog.WriteLog(string.Format("Queue Data: {0}", MyMsgQueue.ShowAllData()));
                            }
                            else
                            {
                                MyMsgQueue.Add(filename);
                                // Wakes the queue worker. The auto-reset event merges several
                                // signals into one wake-up, and the worker then drains every
                                // queued entry.
                                MyLockEvent.m_MyLockEvent.Set();
                            }
                            pipeServer.Disconnect();
                        }
                        // Catch the IOException that is raised if the pipe is broken
                        // or disconnected.
                        catch (System.Exception e)
                        {
                            // With the instance closed, the next WaitForConnection on it throws,
                            // so the outer catch creates a new instance after five seconds.
                            pipeServer.Close();
                            MyLog.WriteLog(String.Format("<Exception> {0} ({1}.{2})", e.Message,
                                MethodInfo.GetCurrentMethod().DeclaringType.FullName,
                                MethodInfo.GetCurrentMethod().Name));
                        }
                    }
                    pipeServer.Close();
                }
                catch (System.Exception e)
                {
                    if (pipeServer != null) pipeServer.Close();
                    MyLog.WriteLog(String.Format("<Exception> {0} ({1}.{2})", e.Message,
                        MethodInfo.GetCurrentMethod().DeclaringType.FullName,
                        MethodInfo.GetCurrentMethod().Name));
                    Thread.Sleep(5000);
                    continue;
                }
                // Reached once running is false, and it ends the thread.
                break;
            }
        }

        private void ClosePipe()
        {
            NamedPipeClientStream pipeClient = new NamedPipeClientStream(".", pipeName,
                                                    PipeDirection.InOut,
                                                    PipeOptions.None,
                                                    TokenImpersonationLevel.Impersonation);
            try
            {
                // Waits up to 3000 ms for a free server instance; a timeout is logged.
                pipeClient.Connect(3000);
                StreamString ss = new StreamString(pipeClient);

                // Read the server's echo
                ss.ReadString();

                // Invoke the named pipe server thread shutdown
                ss.WriteString(echoCloseStr);
                pipeClient.Close();
            }
            catch (System.Exception e)
            {
                pipeClient.Close();
                MyLog.WriteLog(String.Format("<Exception> {0} ({1}.{2})", e.Message,
                    MethodInfo.GetCurrentMethod().DeclaringType.FullName, MethodInfo.GetCurrentMethod().Name));
            }
        }
    }
}
