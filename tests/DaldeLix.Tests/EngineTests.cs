/*
 * Exercises the engine core with small screen-object subclasses that record every message they
 * handle. Send feeds messages in through gameControlEvents. The tests check routing by ID, group
 * and broadcast, a drop between overlapping objects, resource defaults, a popup without a button,
 * and the secure settings round trip. The resource test loads its own file into the static
 * resourceCollector and reloads the normal one afterwards.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CybeNex;
using Xunit;

namespace DaldeLix.Tests
{
    public class EngineTests
    {
        /// <summary>
        /// Records each message it is handed before the base class handles it, so a test can
        /// compare the exact list of messages that reached it.
        /// </summary>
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

        /// <summary>An object that can be dragged and that takes dropped objects, as a stackable card would.</summary>
        class Tile : Recorder
        {
            readonly Rectangle bounds;
            public Tile(string id, Rectangle bounds, ref EngineCore ec) : base(id, "tiles", ref ec) { this.bounds = bounds; }
            public override bool CanBeDropped { get { return true; } }
            public override bool CanTakeDroppedObj { get { return true; } }
            public override Rectangle getBounds() { return bounds; }
            public override bool isPointInside(int x, int y) { return bounds.Contains(x, y); }
            /// <summary>
            /// Returns the area the tile shares with the square. For target (15,15,20,20) and
            /// dragged (10,10,20,20) the overlap is 15 by 15, so the result is 225. With no overlap
            /// Rectangle.Intersect is empty and the result is 0.
            /// </summary>
            public override int getSquare(Rectangle square)
            {
                Rectangle common = Rectangle.Intersect(bounds, square);
                return common.Width * common.Height;
            }
        }

        /// <summary>
        /// Wraps the text in a Message event and hands it to the engine's gameControlEvents entry.
        /// </summary>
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

            // A bare ID addresses one object, and "g." followed by a name addresses every object
            // in that group.
            Send(ec, "a:action:visible");
            Send(ec, "g.cards:disable");
            Send(ec, "2all:hello");

            Assert.True(a.Visible);
            Assert.False(b.Visible);
            // Neither a nor b lists the 2all message: the group message had just disabled both,
            // and only the enabled c heard it.
            Assert.Equal(new[] { "a:action:visible", "g.cards:disable" }, a.Messages);
            Assert.Equal(new[] { "g.cards:disable" }, b.Messages);
            Assert.Equal(new[] { "2all:hello" }, c.Messages);
            // a disabled object still hears the message that enables it
            Send(ec, "b:enable");
            Assert.True(b.Enabled);
        }

        [Fact]
        public void ADraggedObjectDropsOnTheObjectItOverlapsAndNotOnItself()
        {
            EngineCore ec = new EngineCore(240, 320);
            ec.EngineSystemEvent += delegate { };
            Tile target = new Tile("target", new Rectangle(15, 15, 20, 20), ref ec);
            Tile dragged = new Tile("dragged", new Rectangle(10, 10, 20, 20), ref ec);
            foreach (Tile t in new[] { target, dragged }) { screenObject so = t; ec.AddObject(ref so); }
            Send(ec, "g.tiles:action:visible");

            // The point (12,12) lies inside dragged (10..29) but not inside target (15..34), so
            // the press takes dragged. The test then expects each tile to be told the other's ID,
            // which means the drop went to the 225-pixel overlap with target and not back onto
            // dragged itself.
            ec.processMouseDownEvent(new MouseEventArgs(MouseButtons.Left, 1, 12, 12, 0));
            ec.processMouseUpEvent(new MouseEventArgs(MouseButtons.Left, 1, 12, 12, 0));
            Assert.Contains("target", dragged.Messages);
            Assert.Contains("dragged", target.Messages);
        }

        [Fact]
        public void AResourceWithoutAChildGivesTheDefault()
        {
            new GameHarness();
            string file = Path.Combine(GameHarness.Folder, "bare_resources.xml");
            // The file's res240x320 section matches the size given to InitResource, and its bare
            // element has no children. Each getter below must therefore fall back to its default:
            // 0, Arial, white, or an empty size.
            File.WriteAllText(file, "<resources><res240x320><bare/></res240x320></resources>");
            try
            {
                Assert.True(resourceCollector.InitResource("DaldeLix", "bare_resources.xml", 240, 320));
                Assert.Equal(0, resourceCollector.getX("bare"));
                Assert.Equal(0, resourceCollector.getY("bare"));
                Assert.Equal("Arial", resourceCollector.getFont("bare"));
                Assert.Equal(0, resourceCollector.getAlign("bare"));
                Assert.Equal(Color.White, resourceCollector.getColor("bare"));
                Assert.Equal(Color.White, resourceCollector.getColorSelected("bare"));
                Assert.Equal(0, resourceCollector.getFontSize("bare"));
                Assert.Equal(new Size(0, 0), resourceCollector.getSize("bare"));
            }
            finally
            {
                File.Delete(file);
                // Reloads the normal resources, which the later tests in the same process rely on.
                resourceCollector.InitResource("DaldeLix", "resources.xml", 240, 320);
            }
        }

        [Fact]
        public void APopupWithAHeaderMayHaveNoButton()
        {
            EngineCore ec = new GameHarness().Engine;
            // An empty button resource name is the case under test.
            GamePopupText popup = new GamePopupText("no_button", "popups", ref ec, "popup_body", "popup_header", "", 10);
            ScreenObjArgs show = new ScreenObjArgs();
            show.screenEvent = screenObject.objectEvent.Message;
            // The message addresses the popup by its ID, then gives the command, the body text and
            // the header.
            show.message = "no_button:SHOW_TEXT:Some words to show:Title";
            popup.handleEvent(show);
            using (Bitmap screen = new Bitmap(240, 320))
            {
                Graphics g = Graphics.FromImage(screen);
                // The clip rectangle covers the whole 240x320 screen plus 100 pixels beyond its
                // left and top edges, so all of the popup is drawn. The test passes if drawing
                // completes and the popup stays visible.
                popup.drawScreenObject(ref g, new Rectangle(-100, -100, 340, 420));
                g.Dispose();
            }
            Assert.True(popup.Visible);
        }

        [Fact]
        public void SecureValueReadsBackFromTheSavedFile()
        {
            // A random temporary file keeps this test apart from the game's own settings file.
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            properties written = new properties(file);
            written.setSecureValue("gt", "0042");
            written.setSecureValue("money", 250);

            string saved = File.ReadAllText(file);
            // The saved text must not contain the value in plain form.
            Assert.DoesNotContain("0042", saved);

            // A new instance on the same path has only the file to go by, so both the string and
            // the int come back through their saved form.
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
