using System.Windows.Forms;
using BriviRa.Quamelix.AddIn;
using BriviRa.Quamelix.AddinFramework;
using XSplit.ControlLibrary;
using Xunit;

namespace LocalStreaming.Tests
{
    public class DialogTests
    {
        [Fact]
        public void NewOutputOpensWithACopyOfTheDefaults()
        {
            var props = Host.Open(new AddinHost());

            Assert.NotSame(props.ChannelDefaults, props.Channel);
            Assert.Equal("1500k", props.Channel.MaxBitrate);
            Assert.Equal(1500, props.Get<NumericUpDownEx2>("numMaxBitrate").Value);
            Assert.Equal("3000", props.Get<Label>("lblNVBuffer").Text);
            Assert.Equal(13, props.Get<ComboBox>("cboCodec1").Items.Count);
            Assert.Equal("aac", props.Get<ComboBox>("cboAudioCodec").SelectedValue);
            Assert.NotEmpty(props.Get<ComboBox>("cboAudioFormat").Items);
            Assert.Equal("128", props.Get<ComboBox>("cboAudioBitrate").Text);
            Assert.Equal("v. " + props.FileVersion, props.Get<Label>("lblVersion").Text);
            Assert.False(props.Get<Button>("btnDeleteChannel").Enabled);
            props.Dispose();
        }
    }
}
