/*
 * Each test drives the plug-in's StartStream and StopStream on a fresh dialog, then checks the
 * resulting java server from outside through its TCP port and the java process count. The Config
 * helper writes the optional config file that picks the server jar, its arguments and the
 * share-link format. Dispose stops any stream still recorded in args, deletes that file and waits
 * for the java count to fall back to its value at construction. Because of this, the tests rely on
 * no other java process starting or ending meanwhile.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using BriviRa.Quamelix.AddIn;
using BriviRa.Quamelix.AddinFramework;
using Xunit;

namespace LocalStreaming.Tests
{
    // Starts and stops the local server through the real plug-in and the built miniserver.jar.
    public class StreamTests : IDisposable
    {
        /// <summary>
        /// The plug-in's own folder, where the config file and the jars are looked up.
        /// </summary>
        private static readonly string Folder = Path.GetDirectoryName(typeof(LocalStreamingProps).Assembly.Location);
        private static readonly string ConfigPath = Path.Combine(Folder, "LocalStreaming.config.xml");
        private readonly AddinHost host = new AddinHost();
        private readonly LocalStreamingProps props;
        /// <summary>
        /// xUnit builds a new instance per test, so this is the java count just before each test.
        /// </summary>
        private readonly int javaRunning = Process.GetProcessesByName("java").Length;
        /// <summary>
        /// Set by Start. Dispose stops the stream only while this is non-null.
        /// </summary>
        private StartStreamArgs args;

        public StreamTests()
        {
            // Touching Host also runs its static constructor, so message boxes are recorded from
            // here on.
            Host.Shown.Clear();
            props = new LocalStreamingProps { Host = host };
        }

        public void Dispose()
        {
            // The stream is stopped before the dialog that owns it is disposed.
            if (args != null)
                host.StopStream(props, args);
            props.Dispose();
            File.Delete(ConfigPath);
            AssertNothingLeftRunning();
        }

        // A killed server is gone, and its port free, a moment after the kill.
        private void AssertNothingLeftRunning()
        {
            // Polls every 20 ms for up to 3000 ms before asserting.
            var stopWatch = Stopwatch.StartNew();
            while (Process.GetProcessesByName("java").Length != javaRunning && stopWatch.ElapsedMilliseconds < 3000)
                Thread.Sleep(20);
            Assert.Equal(javaRunning, Process.GetProcessesByName("java").Length);
        }

        private static void Config(string fileName, string args, string shareLink = "{1}+{0}")
        {
            File.WriteAllText(ConfigPath, string.Format("<config><sharelink>{0}</sharelink><filename>{1}</filename><args>{2}</args></config>", shareLink, fileName, args));
        }

        private int Start()
        {
            string error;
            args = host.StartStream(props, out error);
            Assert.True(args != null, error);
            return int.Parse(Regex.Match(args.RtmpUrl, @"^rtmp://localhost:(\d+)/app$").Groups[1].Value);
        }

        private string StartFails()
        {
            string error;
            Assert.Null(host.StartStream(props, out error));
            return error;
        }

        private static bool Listening(int port)
        {
            try
            {
                using (new TcpClient("127.0.0.1", port))
                    return true;
            }
            catch (SocketException)
            {
                // A refused connection means nothing listens on the port.
                return false;
            }
        }

        private static int FreePort()
        {
            // Port 0 lets the OS choose a free port. It is released again before the server binds
            // it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void StartHandsTheHostTheServerAddress()
        {
            var port = Start();

            Assert.True(Listening(port));
            Assert.Equal("stream", args.StreamName);
            Assert.Matches(@"^rtmp://[\d.]+:" + port + "/app\\+stream$", props.OAuth.ShareLink);
            Assert.Equal(props.GetLocalizedText("label1BroadcastShare"), args.ShareLinkNotificationMessage);
        }

        [Fact]
        public void StopEndsTheServerAndFreesItsPort()
        {
            var port = Start();
            host.StopStream(props, args);
            // Cleared so Dispose does not stop the stream a second time.
            args = null;

            AssertNothingLeftRunning();
            Assert.False(Listening(port));
        }

        [Fact]
        public void CheckStartsTheServerAndLeavesTheNextStreamRunning()
        {
            // The check's own server must be gone by the next line.
            Assert.True(props.OAuth.CheckRtmp());
            AssertNothingLeftRunning();

            var port = Start();
            // A server closed right after its start would be gone by then.
            Thread.Sleep(500);
            Assert.True(Listening(port));
        }

        [Fact]
        public void ConfigFileGivesServerFileArgumentsAndShareLinkFormat()
        {
            var port = FreePort();
            Config(Path.Combine(Folder, "miniserver.jar"), port.ToString(), "{0} at {1}");

            Assert.Equal(port, Start());
            Assert.Matches(@"^stream at rtmp://[\d.]+:" + port + "/app$", props.OAuth.ShareLink);
        }

        [Fact]
        public void TakenPortIsReportedAndNothingLeftRunning()
        {
            // An earlier stream's port must not stand in for this start's answer.
            Start();
            // Holds an OS-chosen port open, so a server told to use it cannot bind.
            var taken = new TcpListener(IPAddress.Loopback, 0);
            taken.Start();
            Config("miniserver.jar", ((IPEndPoint)taken.LocalEndpoint).Port.ToString());

            // The error must come from this start, not from the stream started above.
            Assert.Equal("Unable to find valid port for Local Streaming plugin server", StartFails());
            Assert.Contains("Unable to find valid port for Local Streaming plugin server", Host.Shown);
            taken.Stop();
        }

        [Theory]
        [InlineData("invalidargs", "Invalid parameters supplied to Local Streaming plugin server")]
        [InlineData("permission", "Unable to load Local Streaming plugin server")]
        [InlineData("busy", "busy")]
        public void ServerAnswersBecomeMessages(string answer, string message)
        {
            // answer.jar replies with the given word. "busy" has no mapping and comes back
            // unchanged.
            Config(Path.Combine(Folder, "answer.jar"), answer);

            Assert.Equal(message, StartFails());
        }

        [Fact]
        public void JavaErrorFailsOnlyTheStartThatMetIt()
        {
            // The java launcher reads this variable, and the child process inherits it. The
            // finally block clears it again so the Start below runs with a clean environment.
            Environment.SetEnvironmentVariable("JDK_JAVA_OPTIONS", "-Xnosuchoption");
            try
            {
                Assert.Contains("Error:", StartFails());
            }
            finally
            {
                Environment.SetEnvironmentVariable("JDK_JAVA_OPTIONS", null);
            }
            Start();
        }

        [Fact]
        public void MissingServerFileIsReported()
        {
            Config("nothere.jar", "");

            // The launcher prints its error as it exits: every start must still report it.
            for (var i = 0; i < 5; i++)
                Assert.Contains("Unable to access jarfile nothere.jar", StartFails());
        }

        [Theory]
        [InlineData("", "label1BroadcastShare")]
        [InlineData("<other enableCopyLink=\"0\" />", "label1BroadcastShare1")]
        [InlineData("<other enableCopyLink=\"off\" />", "label1BroadcastShare1")]
        public void CopyLinkSettingChoosesTheNotification(string other, string key)
        {
            // With no enableCopyLink attribute, the link is copied. With "0" or "off", the other
            // notification key is used and the clipboard stays empty.
            host.Settings = "<xmlsettings><Broadcaster><General><configuration>" + other + "</configuration></General></Broadcaster></xmlsettings>";
            // Cleared first so text from an earlier test cannot satisfy the check.
            Clipboard.Clear();
            Start();

            Assert.Equal(props.GetLocalizedText(key), args.ShareLinkNotificationMessage);
            Assert.Equal(key == "label1BroadcastShare" ? args.RtmpUrl + "+" + args.StreamName : "", Clipboard.GetText());
        }
    }
}
