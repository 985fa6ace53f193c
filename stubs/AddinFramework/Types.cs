// Stand-in of the host's add-in framework, for running the plug-in here: the small types the
// plug-in uses, and the stream start it answers.
using System;
using System.Drawing;

namespace BriviRa.Quamelix.AddinFramework
{
    public class Resolution
    {
        public Resolution(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public string LongDesc
        {
            get { return Width == 0 && Height == 0 ? "Current" : string.Format("{0} x {1}", Width, Height); }
        }
    }

    public enum BitrateEncoding : byte
    {
        VBR = 0,
        CBR = 1,
        StrictCBR = 2
    }

    public class LinkColors
    {
        public Color ActiveLinkColor { get; set; }
        public Color DisabledLinkColor { get; set; }
        public Color LinkColor { get; set; }
        public Color VisitedLinkColor { get; set; }
    }

    public class TestBandwidthEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    /// <summary>An error whose message the host shows to the user instead of failing.</summary>
    public class ShowMessageException : Exception
    {
        public ShowMessageException(string message, Exception innerException, bool isHtml)
            : base(message, innerException)
        {
            IsHtml = isHtml;
        }

        public bool IsHtml { get; private set; }
    }

    /// <summary>Made by the host for one stream start of an output.</summary>
    public class StartStreamArgs
    {
        private readonly ChannelProps _props;

        public StartStreamArgs(ChannelProps props)
        {
            _props = props;
        }

        public bool Cancel { get; set; }
        public string RtmpUrl { get; set; }
        public string StreamName { get; set; }
        public string ShareLinkNotificationMessage { get; set; }

        public ChannelProps GetParentProps()
        {
            return _props;
        }
    }

    public interface IAuth
    {
        string ShareLink { get; }

        bool GetRtmp(StartStreamArgs streamArgs);

        bool CheckRtmp();

        void OnAfterStreamStop(StartStreamArgs streamArgs);
    }

    public abstract class OAuth : IAuth
    {
        public string ShareLink { get; protected set; }

        public virtual bool GetRtmp(StartStreamArgs streamArgs)
        {
            string rtmpUrl;
            string streamName;
            if (!GetRtmp(out rtmpUrl, out streamName))
                return false;

            streamArgs.RtmpUrl = rtmpUrl;
            streamArgs.StreamName = streamName;
            return true;
        }

        public abstract bool GetRtmp(out string rtmpUrl, out string streamName);

        public virtual bool CheckRtmp()
        {
            string rtmpUrl;
            string streamName;
            return GetRtmp(out rtmpUrl, out streamName);
        }

        public virtual void OnAfterStreamStop(StartStreamArgs streamArgs)
        {
        }
    }
}
