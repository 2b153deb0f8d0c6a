using System.Collections.Generic;
using System.IO;
using CybeNex;
using Xunit;

namespace DaldeLix.Tests
{
    public class EngineTests
    {
        class Recorder : screenObject
        {
            public List<string> Messages = new List<string>();
            public Recorder(string id, string group, ref EngineCore ec) : base(id, group, ref ec)
            {
                level = screenObject.objectLevel.Level3;
            }
            public override bool HasEvents { get { return true; } }
            public override void handleEvent(ScreenObjArgs ev)
            {
                Messages.Add(ev.message);
                base.handleEvent(ev);
            }
        }

        static void Send(EngineCore ec, string message)
        {
            ScreenObjArgs sc = new ScreenObjArgs();
            sc.screenEvent = screenObject.objectEvent.Message;
            sc.message = message;
            ec.gameControlEvents(sc);
        }

        [Fact]
        public void ControlMessagesReachObjectsByIdAndGroup()
        {
            EngineCore ec = new EngineCore(240, 320);
            Recorder a = new Recorder("a", "cards", ref ec);
            Recorder b = new Recorder("b", "cards", ref ec);
            Recorder c = new Recorder("c", "menu", ref ec);
            foreach (Recorder r in new[] { a, b, c }) { screenObject so = r; ec.AddObject(ref so); }

            Send(ec, "a:action:visible");
            Send(ec, "g.cards:disable");
            Send(ec, "2all:hello");

            Assert.True(a.Visible);
            Assert.False(b.Visible);
            Assert.Equal(new[] { "a:action:visible", "g.cards:disable" }, a.Messages);
            Assert.Equal(new[] { "g.cards:disable" }, b.Messages);
            Assert.Equal(new[] { "2all:hello" }, c.Messages);
            // a disabled object still hears the message that enables it
            Send(ec, "b:enable");
            Assert.True(b.Enabled);
        }

        [Fact]
        public void SecureValueReadsBackFromTheSavedFile()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            properties written = new properties(file);
            written.setSecureValue("gt", "0042");
            written.setSecureValue("money", 250);

            string saved = File.ReadAllText(file);
            Assert.DoesNotContain("0042", saved);

            properties read = new properties(file);
            string text; int number;
            Assert.True(read.getSecureValue("gt", out text));
            Assert.Equal("0042", text);
            Assert.True(read.getSecureValue("money", out number));
            Assert.Equal(250, number);
            File.Delete(file);
        }
    }
}
