// The example program does the host's part: it lists the output the plug-in offers, opens its
// properties dialog, keeps the output, and starts and stops its stream.
using System;
using System.Threading;
using System.Windows.Forms;
using BriviRa.Quamelix.AddIn;
using BriviRa.Quamelix.AddinFramework;

namespace LocalStreamingExample
{
    public static class Program
    {
        /// <summary>
        /// Windows Forms needs the thread that shows a dialog to be in a single-threaded apartment,
        /// and this marks the console's main thread that way for the modal properties dialog.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // Visual styles take effect only if they are enabled before any window is created, so
            // this comes first.
            Application.EnableVisualStyles();
            var icon = LocalStreamingProps.ServiceIcon;
            Console.WriteLine("Output offered: {0} (service {1}, id {2}, icon {3}x{4})",
                LocalStreamingProps.MenuName, LocalStreamingProps.ServiceName, LocalStreamingProps.ServiceId, icon.Width, icon.Height);

            if (Ask("Open the applet loader window?"))
                OpenAppletLoader();

            var host = new AddinHost();
            // A null channel means no output has been saved yet, so the first dialog opens in
            // adding mode; after a save it holds the kept output, and each later pass edits that
            // same object.
            Channel channel = null;
            do
            {
                // A new dialog is made on each pass and disposed when the block ends; isAdding is
                // true only while nothing has been saved.
                using (var props = new LocalStreamingProps { Host = host, Channel = channel, isAdding = channel == null })
                {
                    // Only OK with a channel set counts as a save; a cancel or a null Channel goes
                    // to the else branch.
                    if (props.ShowDialog() == DialogResult.OK && props.Channel != null)
                    {
                        channel = props.Channel;
                        // This check keeps the host's list free of duplicates when the same
                        // channel object is saved again on a later pass.
                        if (!host.Channels.Contains(channel))
                            host.Channels.Add(channel);
                        Console.WriteLine("Saved: codec {0}, bitrate {1}, buffer {2}, mode {3}, preset {4}, size {5}x{6}, fps {7}, audio {8} format {9} at {10} bps, record {11}, delay {12}",
                            channel.VCodec, channel.MaxBitrate, channel.BufferSize, channel.CBR, channel.Preset, channel.VideoWidth, channel.VideoHeight,
                            channel.Framerate ?? "current", channel.ACodec, channel.AudioFormat, channel.ABitRate, channel.RecordStream, channel.GetRtmpConfig("rtmp_delay"));
                        if (Ask("Start streaming?"))
                            Stream(host, props);
                    }
                    else if (channel != null && !host.Channels.Contains(channel))
                    {
                        // Reached when the dialog ended without a save and the host no longer
                        // lists the channel kept from an earlier pass.
                        Console.WriteLine("The output was removed.");
                        // With no channel, the while condition fails, so the program ends without
                        // asking to edit again.
                        channel = null;
                    }
                }
            }
            while (channel != null && Ask("Edit the output again?"));
        }

        private static void Stream(AddinHost host, LocalStreamingProps props)
        {
            string error;
            var args = host.StartStream(props, out error);
            // A null error with null args means the start failed without a message, and this is
            // printed as "cancelled".
            if (args == null)
            {
                Console.WriteLine("Streaming did not start: {0}", error ?? "cancelled");
                return;
            }

            Console.WriteLine("RTMP URL: {0}\nStream name: {1}\nShare link: {2}\n{3}",
                args.RtmpUrl, args.StreamName, props.OAuth.ShareLink, args.ShareLinkNotificationMessage);
            Console.WriteLine("Streaming; press Enter to stop.");
            Console.ReadLine();
            // StopStream is only reached after a successful start, since a failed start returns
            // early.
            host.StopStream(props, args);
            Console.WriteLine("Stopped.");
        }

        // The applet loader window runs its own message loop on its own UI thread; it closes when
        // its page has loaded, or here on Enter.
        private static void OpenAppletLoader()
        {
            var loader = new LocalStreaming.Form1();
            var thread = new Thread(() => Application.Run(loader));
            // The apartment has to be set before Start, because it cannot be changed once the
            // thread is running.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Console.WriteLine("Applet loader open; press Enter to close it.");
            Console.ReadLine();
            // The window may have already closed itself and ended its thread. Otherwise, Invoke
            // runs Close on the loader's own UI thread, which owns the form.
            if (thread.IsAlive)
                loader.Invoke(new Action(loader.Close));
            // Join waits until Application.Run returns after the form has closed.
            thread.Join();
            Console.WriteLine("Applet loader closed.");
        }

        private static bool Ask(string question)
        {
            Console.Write("{0} [y/N] ", question);
            var answer = Console.ReadLine();
            // The default answer is no. Enter alone, end of input (null), or any text not starting
            // with y gives false, while "Yes" or " y" give true after trimming.
            return answer != null && answer.Trim().StartsWith("y", StringComparison.OrdinalIgnoreCase);
        }
    }
}
