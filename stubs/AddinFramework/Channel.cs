// Stand-in of the host's add-in framework, for running the plug-in here: one output's saved
// settings, with only the members the plug-in uses.
using System;
using System.Collections.Generic;

namespace BriviRa.Quamelix.AddinFramework
{
    public class Channel : ICloneable
    {
        private Dictionary<string, string> _rtmpConfig = new Dictionary<string, string>();

        public string ServiceName { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string StreamChannel { get; set; }
        public string Username { get; set; }
        public string VCodec { get; set; }
        public string MaxBitrate { get; set; }
        public string BufferSize { get; set; }
        public string Preset { get; set; }
        public string Quality { get; set; }
        public string CBR { get; set; }
        public string KeyInt { get; set; }
        public string BFrames { get; set; }
        public string TwoPass { get; set; }
        public string LookAhead { get; set; }
        public string SpatialAQ { get; set; }
        public string TemporalAQ { get; set; }
        public string ACodec { get; set; }
        public string AudioFormat { get; set; }
        public string ABitRate { get; set; }
        public string Framerate { get; set; }
        public string Frametime { get; set; }
        public string AspectMode { get; set; }
        public string FlashUserAgent { get; set; }
        public int VideoWidth { get; set; }
        public int VideoHeight { get; set; }
        public int Delay { get; set; }
        public bool RecordStream { get; set; }
        public bool AdaptiveBR { get; set; }
        public bool DontUseDefaultMixerResolution { get; set; }
        public bool DontUseDefaultMixerFPS { get; set; }
        public bool? Multitrack { get; set; }

        /// <summary>The name shown to a user.</summary>
        public string DisplayName
        {
            get { return string.IsNullOrEmpty(Name) ? ServiceName : Name; }
        }

        public string GetRtmpConfig(string key)
        {
            string value;
            return _rtmpConfig.TryGetValue(key, out value) ? value : null;
        }

        public void SetRtmpConfig(string key, string value)
        {
            _rtmpConfig[key] = value;
        }

        public Channel Clone()
        {
            var copy = (Channel)MemberwiseClone();
            copy._rtmpConfig = new Dictionary<string, string>(_rtmpConfig);
            return copy;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }
    }
}
