/*
 * Starts a local streaming server as a java child process and turns the port it prints into an
 * RTMP address and share link. GetRtmp(out, out) closes any earlier server, reads settings from an
 * XML file beside the assembly, runs a java version check and then the server, and polls fields
 * that the stream handlers fill until a port, an error or an exit shows up. The StartStreamArgs
 * overload runs this under a static lock and may copy the address to the clipboard, while
 * CheckRtmp runs it as a probe. Close kills processes under their own locks and sets the cancel
 * flag that ends a wait.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Threading;
using System.IO;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;
using System.Xml;
using System.Reflection;
using BriviRa.Quamelix.AddinFramework;
namespace BriviRa.Quamelix.AddIn
{
    public class OAuthLocalStreaming : OAuth
    {
        /// <summary>
        /// Set by the output handler on the first non-null line; the poll loop then reads
        /// startStreamResultString as a port number or an error keyword.
        /// </summary>
        bool startStreamResult = false;
        volatile string startStreamResultString = null;
        /// <summary>
        /// Holds only the latest stderr line, or a launch or version-check error; any non-null
        /// value ends the poll loop with an exception.
        /// </summary>
        volatile string startStreamErrorString = null;

        string startStreamFileName;
        string startStreamArgs;
        string startStreamShareLink;

        static private readonly Object delayServerLock = new Object();
        static private readonly Object javaVersionCheckLock = new Object();
        static private readonly Object javaDelayServerLock = new Object();
        /// <summary>
        /// Static, so every instance sees and closes the same server and version-check processes.
        /// </summary>
        static private Process startStreamProcess = null;
        static private Process versionCheckProc = null;
        private StringBuilder javaVersionCheckErrorString = new StringBuilder();
        Thread startStreamThread;
        int startStreamPort;
        /// <summary>
        /// Set by Close whenever it discards the server, which makes the poll loop in GetRtmp
        /// return false at its next check.
        /// </summary>
        volatile bool cancelGetRtmp;
        /// <summary>
        /// Read by the parameterless Close to pick which processes to shut down.
        /// </summary>
        bool closeVersionCheckProc;
        bool closeStartStreamProc;

        public override bool CheckRtmp()
        {
            bool result;
            try
            {
                // With both flags set, the parameterless Close shuts down the server and version
                // check that this probe starts.
                closeStartStreamProc = closeVersionCheckProc = true;
                string rtmp;
                string streamName;
                result = GetRtmp(out rtmp, out streamName);
            }
            catch
            {
                result = false;
            }
            finally
            {
                // The check closes what it started, and clears the flags so that a later stream
                // start is not closed as well.
                Close();
                closeStartStreamProc = closeVersionCheckProc = false;
            }

            return result;
        }

        public override bool GetRtmp(StartStreamArgs streamArgs)
        {            
            // Callers are serialized; if another start holds the lock for more than 100 ms, this
            // one is cancelled instead of waiting.
            if (!Monitor.TryEnter(delayServerLock, 100))
            {
                streamArgs.Cancel = true;
                return false;
            }

            try
            {
                cancelGetRtmp = false;
                var result = base.GetRtmp(streamArgs);
                // The flag set during the call means Close dropped the server, so the start is
                // cancelled and anything left is closed.
                if (cancelGetRtmp)
                {
                    streamArgs.Cancel = true;
                    Close(true, true);
                }

                if (closeVersionCheckProc || closeStartStreamProc)
                {
                    Close();
                }
                
                if (result && !streamArgs.Cancel)
                {
                    bool copyClipboard = false;
                    string settings = streamArgs.GetParentProps().Host.GetProperty("settings");
                    XmlDocument doc = new XmlDocument();
                    try
                    {
                        doc.LoadXml(settings);
                        // A missing attribute falls back to "1", so copying is on by default.
                        string enableCopyLink = Xml.GetXmlValueDef(doc.SelectSingleNode("xmlsettings/Broadcaster/General/configuration/other"), "enableCopyLink", "1");
                        if (string.IsNullOrEmpty(enableCopyLink))
                            copyClipboard = true;
                        else
                        {
                            int value;
                            // For example "0" turns copying off, "1" or "2" turn it on, and text
                            // such as "yes" turns it off because TryParse fails.
                            copyClipboard = int.TryParse(enableCopyLink, out value) && value != 0;
                        }
                    }
                    catch
                    {
                        // Reached only when the settings XML fails to load or read; the link is
                        // then copied too.
                        copyClipboard = true;
                    }

                    // The user is told the link was copied only when the clipboard took it.
                    if (copyClipboard)
                    {
                        try
                        {
                            Clipboard.SetDataObject(streamArgs.RtmpUrl + "+" + streamArgs.StreamName, true, 15, 400);//max 15 trys, 0.4secconds apart
                        }
                        catch { copyClipboard = false; }
                    }

                    streamArgs.ShareLinkNotificationMessage = streamArgs.GetParentProps().GetLocalizedText(copyClipboard ? "label1BroadcastShare" : "label1BroadcastShare1");
                }

                return result;
            }
            finally
            {
                Monitor.Exit(delayServerLock);
            }
        }

        public override bool GetRtmp(out string rtmpUrl, out string streamName)
        {
            // Remembers whether a server was running, so the wait below only happens when Close
            // must clear it.
            bool streaming = startStreamProcess != null;
            startStreamResult = false;
            startStreamPort = 0;
            Close(true, true);//close any existing process before getting rtmp

            if (startStreamThread != null)
                startStreamThread.Join();

            while (streaming && startStreamProcess != null);//wait for stop
            
            GetConfigData();
            // Cleared after the Close above, because that Close sets it whenever it discards a
            // server.
            cancelGetRtmp = false;
            StartDelayServer();

            var exitedOutputRead = false;
            // Leaves only once a line was read and parsed into a nonzero port; for output "5000"
            // the next pass sets the port to 5000 and exits.
            while (!startStreamResult || startStreamPort == 0)//wait for port or error
            {
                if (startStreamResult)
                {
                    // The first stdout line is either the port or a keyword such as "permission",
                    // "error" or "invalidargs", each mapped to a message.
                    if (!int.TryParse(startStreamResultString, out startStreamPort))
                    {
                        Close(true, true);
                        string errorMessage = "";
                        if (startStreamResultString == "permission")
                            errorMessage = "Unable to load Local Streaming plugin server";
                        else if (startStreamResultString == "error")
                            errorMessage = "Unable to find valid port for Local Streaming plugin server";
                        else if (startStreamResultString == "invalidargs")
                            errorMessage = "Invalid parameters supplied to Local Streaming plugin server";
                        else
                            errorMessage = startStreamResultString == "" ? "Unknown Error" : startStreamResultString;
                        // Close above set the flag; it is cleared so the next call starts from a
                        // clean state.
                        cancelGetRtmp = false;
                        throw new ShowMessageException(errorMessage, null, false);
                    }
                }
                else if (!startStreamResult && startStreamErrorString != null)
                {
                    // Lowercased so the prefixes match regardless of case; the second prefix
                    // matches the launch failure message that StartDelayServer stores when java
                    // cannot be started.
                    string errorString = startStreamErrorString.ToLower();                    
                    if (errorString.StartsWith("unable to access jarfile"))
                        startStreamErrorString = "Unable to access Local Streaming plugin server";
                    else if (errorString.StartsWith("the system cannot find the file specified"))
                    {
                        startStreamErrorString = "Please ensure that Java Runtime Environment is installed. Click [here](https://java.com/download/) to get the installer.";
                        Close(true, true);
                        cancelGetRtmp = false;
                        throw new ShowMessageException(startStreamErrorString, null, false);
                    }
                    Close(true, true);
                    cancelGetRtmp = false;
                    throw new ShowMessageException(startStreamErrorString, null, false);
                }

                // Reached when Close cancelled the wait or the server is gone without a usable
                // port.
                if (cancelGetRtmp || startStreamProcess == null || startStreamProcess.HasExited)
                {
                    // A server that has exited may still have its last lines in flight: they are
                    // read once and checked above before the call gives up on it.
                    if (!cancelGetRtmp && startStreamProcess != null && !exitedOutputRead)
                    {
                        // The parameterless WaitForExit also waits for the redirected output
                        // handlers to finish, so a final port or error line has been stored before
                        // the loop runs again.
                        startStreamProcess.WaitForExit();
                        exitedOutputRead = true;
                        continue;
                    }
                    rtmpUrl = streamName = null;
                    return false;
                }
            }
            
            rtmpUrl = string.Format("rtmp://{0}:{1}/app", "localhost", startStreamPort);
            streamName = "stream";
            string localIpUrl = string.Format("rtmp://{0}:{1}/app", LocalIPAddress, startStreamPort);
            // The configured format gets the stream name as {0} and the network URL as {1}; the
            // default "{1}+{0}" gives that URL followed by "+stream".
            ShareLink = string.Format(startStreamShareLink, streamName, localIpUrl);

            return true;
        }

        /// <summary>
        /// Connecting a UDP socket sends nothing but makes the system choose the local interface
        /// that routes to the remote host, and that interface's address is returned. Any failure
        /// gives the loopback address.
        /// </summary>
        public string LocalIPAddress
        {
            get
            {
                string localIP = null;
                try
                {
                    using (UdpClient client = new UdpClient("broadcaster.example", 1))
                    {
                        IPEndPoint endPoint = (IPEndPoint)client.Client.LocalEndPoint;
                        if (endPoint != null)
                            localIP = endPoint.Address.ToString();
                    }
                }
                catch
                {
                    localIP = "127.0.0.1";
                }
                return localIP;
            }
        }

        /// <summary>
        /// Reads the file named after the assembly with a .config.xml extension. A missing file or
        /// node throws inside the try, so earlier values are kept and the finally block fills only
        /// fields that are still null.
        /// </summary>
        void GetConfigData()
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                string path = Path.ChangeExtension(Assembly.GetAssembly(GetType()).Location, ".config.xml");
                doc.Load(path);
                startStreamShareLink = doc.SelectSingleNode("/config/sharelink").InnerText;
                startStreamFileName = doc.SelectSingleNode("/config/filename").InnerText;
                startStreamArgs = doc.SelectSingleNode("/config/args").InnerText;
            }
            catch { }
            finally
            {
                if (startStreamShareLink == null)
                    startStreamShareLink = "{1}+{0}";
                if (startStreamFileName == null)
                    startStreamFileName = "miniserver.jar";
                if (startStreamArgs == null)
                    startStreamArgs = "";
            }
        }

        /// <summary>
        /// Runs on a reader thread; only the first non-null line is recorded and later lines are
        /// just logged.
        /// </summary>
        private void proc_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (e.Data != null && !startStreamResult)
            {
                startStreamResultString = e.Data;
                startStreamResult = true;
            }

            Utils.WriteToDebugView(string.Format("Delay server output: {0}", e.Data), "devdebug");
        }

        /// <summary>
        /// Each line overwrites the last, so the poll loop sees only the most recent error line.
        /// </summary>
        private void proc_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (e.Data != null)
                startStreamErrorString = e.Data;

            Utils.WriteToDebugView(string.Format("Delay server error: {0}", e.Data), "devdebug");
        }

        /// <summary>
        /// Lines are collected and inspected after the check exits; java -version writes its normal
        /// version text to stderr, so only text containing "Error:" is treated as a failure.
        /// </summary>
        private void proc_ErrorVersionDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (!String.IsNullOrEmpty(e.Data))
                javaVersionCheckErrorString.AppendLine(e.Data);

            Utils.WriteToDebugView(string.Format("Java version check error: {0}", e.Data));
        }

        private void proc_OutputVersionDataReceived(object sender, DataReceivedEventArgs e)
        {
            Utils.WriteToDebugView(string.Format("Java version check output: {0}", e.Data));
        }

        /// <summary>
        /// Runs java -version for at most one second and kills it if it takes longer. On a reported
        /// error it stores the text in startStreamErrorString, where the poll loop in GetRtmp turns
        /// it into an exception.
        /// </summary>
        private void StartJavaVersionCheck()
        {
            while (!Monitor.TryEnter(javaVersionCheckLock));
            try
            {
                javaVersionCheckErrorString.Clear();
                var processStartInfo = new ProcessStartInfo();
                processStartInfo.FileName = "java";
                processStartInfo.Arguments = "-version";
                processStartInfo.RedirectStandardOutput = true;
                processStartInfo.RedirectStandardError = true;
                processStartInfo.UseShellExecute = false;
                processStartInfo.CreateNoWindow = true;

                versionCheckProc = new Process();
                versionCheckProc.StartInfo = processStartInfo;
                versionCheckProc.ErrorDataReceived += new DataReceivedEventHandler(proc_ErrorVersionDataReceived);
                versionCheckProc.OutputDataReceived += new DataReceivedEventHandler(proc_OutputVersionDataReceived);
                versionCheckProc.Exited += new EventHandler(versionCheckProc_Exited);

                versionCheckProc.EnableRaisingEvents = true;
                string errorMessage = "";
                Utils.WriteToDebugView("Checking Java version...");
                try
                {
                    versionCheckProc.Start();
                }
                catch (System.ComponentModel.Win32Exception winerr)
                {
                    Utils.WriteToDebugView("Checking Java version...failed");
                    // A failed launch only skips the reads below; it sets no error field, so the
                    // server is still tried.
                    errorMessage = string.IsNullOrEmpty(winerr.Message) ? "error" : winerr.Message;
                    Utils.WriteToDebugView(string.Format("Java version check error: {0}", winerr.Message), "devdebug");
                }

                if (string.IsNullOrEmpty(errorMessage))
                {
                    versionCheckProc.BeginOutputReadLine();
                    versionCheckProc.BeginErrorReadLine();

                    if (!versionCheckProc.WaitForExit(1000))
                    {
                        versionCheckProc.Kill();
                        Utils.WriteToDebugView("Java version check killed");
                    }

                    if (javaVersionCheckErrorString.Length > 0)
                    {
                        var javaError = javaVersionCheckErrorString.ToString();
                        if (javaError.IndexOf("Error:", StringComparison.InvariantCultureIgnoreCase) >= 0)
                        {
                            startStreamErrorString = javaError;
                            return;
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(javaVersionCheckLock);
            }
        }

        private void versionCheckProc_Exited(object sender, EventArgs e)
        {
            Utils.WriteToDebugView("Java version check exited");
        }

        /// <summary>
        /// Launches the server jar with the host process id and extra configured arguments, and
        /// begins asynchronous reads that feed the handlers. A launch failure is stored as the
        /// error string instead of being thrown.
        /// </summary>
        void StartDelayServer()
        {
            while (!Monitor.TryEnter(javaDelayServerLock));
            try
            {
                // Cleared first so the poll loop only sees errors from this attempt, including one
                // from the version check.
                startStreamErrorString = null;

                StartJavaVersionCheck();

                var processStartInfo = new ProcessStartInfo();
                processStartInfo.FileName = "java";
                // With the defaults this gives: -jar "miniserver.jar" server <host pid>, followed
                // by the configured arguments.
                processStartInfo.Arguments = "-jar \"" + startStreamFileName + "\" server " + Process.GetCurrentProcess().Id + " " + startStreamArgs;
                // A relative jar name is resolved against the application's startup folder.
                processStartInfo.WorkingDirectory = Application.StartupPath;
                processStartInfo.RedirectStandardOutput = true;
                processStartInfo.RedirectStandardError = true;
                processStartInfo.UseShellExecute = false;
                processStartInfo.CreateNoWindow = true;

                startStreamProcess = new Process();
                startStreamProcess.StartInfo = processStartInfo;
                startStreamProcess.ErrorDataReceived += new DataReceivedEventHandler(proc_ErrorDataReceived);
                startStreamProcess.OutputDataReceived += new DataReceivedEventHandler(proc_OutputDataReceived);
                startStreamProcess.Exited += new EventHandler(proc_Exited);

                startStreamProcess.EnableRaisingEvents = true;
                Utils.WriteToDebugView("Starting delay server...");
                try
                {
                    startStreamProcess.Start();
                }
                catch (System.ComponentModel.Win32Exception winerr)
                {
                    Utils.WriteToDebugView("Starting delay server...failed");
                    startStreamErrorString = winerr.Message;
                    Utils.WriteToDebugView(string.Format("Delay server start error: {0}", startStreamErrorString), "devdebug");
                }

                // Reading is skipped when an error is already stored, because the poll loop will
                // throw on that error anyway.
                if (string.IsNullOrEmpty(startStreamErrorString))
                {
                    startStreamProcess.BeginOutputReadLine();
                    startStreamProcess.BeginErrorReadLine();
                }
            }
            finally
            {
                Monitor.Exit(javaDelayServerLock);
            }
        }

        void proc_Exited(object sender, EventArgs e)
        {
            Utils.WriteToDebugView("Delay server exited");
        }

        private void Close()
        {
            Close(closeStartStreamProc, closeVersionCheckProc);
        }

        /// <summary>
        /// Each process is closed under its own lock, and errors while killing or disposing are
        /// ignored so the field is still cleared.
        /// </summary>
        private void Close(bool closeStartStreamProcess, bool closeVersionCheckProcess)
        {
            if (closeVersionCheckProcess)
                lock (javaVersionCheckLock)
                {
                    if (versionCheckProc != null)
                    {
                        try
                        {
                            if (!versionCheckProc.HasExited)
                                versionCheckProc.Kill();
                            versionCheckProc.Dispose();
                        }
                        catch { }
                        versionCheckProc = null;
                    }
                }

            if (closeStartStreamProcess)
                lock (javaDelayServerLock)
                {
                    if (startStreamProcess != null)
                    {
                        try
                        {
                            if (!startStreamProcess.HasExited)
                            {
                                // Asks a helper utility for a WMI lookup of a child of the server
                                // process whose command line contains miniserver.jar, so that
                                // child is killed along with it.
                                var childprocess = Utils.RunCmd("QuameLixUtils.exe", string.Format("cmd:checkwmi \"SELECT ProcessId FROM Win32_Process WHERE ParentProcessId={0} AND CommandLine LIKE '%miniserver.jar%'\"", startStreamProcess.Id), false);
                                if (!string.IsNullOrEmpty(childprocess))
                                {
                                    // Strips the label text and line breaks from the output,
                                    // leaving the process id as the first token.
                                    var cmdpid = childprocess.Split(new string[] { "Win32 XBC Info:", "ProcessId: ", "\r\n" }, StringSplitOptions.RemoveEmptyEntries); //find Win32_Process
                                    int cpid;
                                    if (cmdpid.Length != 0 && int.TryParse(cmdpid[0], out cpid))
                                    {
                                        using (Process pq = Process.GetProcessById(cpid)) //find child process
                                        {
                                            pq.Kill();
                                        }
                                    }
                                }
                                if (!startStreamProcess.HasExited)
                                    startStreamProcess.Kill();
                            }
                            startStreamProcess.Dispose();
                        }
                        catch { }

                        cancelGetRtmp = true;
                        startStreamProcess = null;
                    }
                }
        }

        /// <summary>
        /// Closes both processes once the stream has stopped.
        /// </summary>
        public override void OnAfterStreamStop(StartStreamArgs streamArgs)
        {
            base.OnAfterStreamStop(streamArgs);
            Close(true, true);
        }
    }
}
