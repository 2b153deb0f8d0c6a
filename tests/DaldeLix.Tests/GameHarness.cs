using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CybeNex;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DaldeLix.Tests
{
    /// <summary>
    /// Starts the game the way Program does (a MainForm on a fresh settings file) and drives it
    /// through its EngineCore; fields that the program keeps private are read by reflection.
    /// </summary>
    class GameHarness
    {
        public static readonly string Folder = Path.GetDirectoryName(typeof(MainForm).Assembly.Location);
        public static readonly string SettingsFile = Path.Combine(Folder, "daldelix.dat");
        public MainForm Form;
        public EngineCore Engine;
        public DurakGameControl Control;

        static readonly System.Collections.Generic.List<GameHarness> started = new System.Collections.Generic.List<GameHarness>();

        public GameHarness(bool freshSettings = true)
        {
            // The games before stay alive, so that libgdiplus does not free their images on the
            // finalizer thread while this one draws, but their turns stop: each writes the
            // settings file. Their windows go, as the program's own does when it quits, so that
            // Application.Exit finds this game's window alone, and nothing draws on them any more.
            // Garbage is finalized here, while nothing else draws.
            foreach (GameHarness game in started)
            {
                foreach (string timer in new[] { "startGameTimer", "computerEndTurnTimer", "popupScoreTimer", "demoGameTimer" })
                    game.Get<System.Windows.Forms.Timer>(timer).Enabled = false;
                typeof(EngineCore).GetField("EngineSystemEvent", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(game.Engine, (EngineSystemHandler)delegate { });
                ((System.Windows.Forms.Timer)Field(game.Form, "renderTimer")).Enabled = false;
                game.Form.Dispose();
            }
            started.Add(this);
            GC.Collect();
            GC.WaitForPendingFinalizers();
            if (freshSettings) File.Delete(SettingsFile);
            Form = new MainForm();
            Engine = (EngineCore)Field(Form, "engineCore");
            Control = (DurakGameControl)Field(Form, "controlGame");
        }

        public static object Field(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null) return f.GetValue(o);
            }
            throw new MissingFieldException(name);
        }

        public T Get<T>(string name) { return (T)Field(Control, name); }

        /// <summary>Calls one of the game control's own methods, private ones too.</summary>
        public object Call(string method, params object[] args)
        {
            for (Type t = Control.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic);
                if (m != null) return m.Invoke(Control, args);
            }
            throw new MissingMethodException(method);
        }

        /// <summary>A statistic as the game reads it from the settings, e.g. "WonNormal".</summary>
        public int Stat(string property)
        {
            return (int)typeof(DurakGameControl).GetProperty(property, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Control, null);
        }

        /// <summary>The screen object with this ID, from the engine's level lists.</summary>
        public screenObject Find(string id)
        {
            foreach (FieldInfo f in typeof(EngineCore).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                ArrayList list = f.GetValue(Engine) as ArrayList;
                if (list == null) continue;
                foreach (screenObject so in list)
                    if (so.ID == id) return so;
            }
            return null;
        }

        public bool Shown(string id) { return Find(id).Visible; }

        /// <summary>A message a screen object sends to the game, e.g. "GAMECONTROL:BUTTON_PUSHED:exit".</summary>
        public void Report(string message)
        {
            ScreenObjArgs sc = new ScreenObjArgs();
            sc.screenEvent = screenObject.objectEvent.Message;
            sc.message = message;
            Engine.processObjectEvent(sc);
        }

        public void Push(string button) { Report("GAMECONTROL:BUTTON_PUSHED:" + button); }

        public void Click(int x, int y)
        {
            Engine.processMouseDownEvent(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            Engine.processMouseUpEvent(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
        }

        public void Drag(int x, int y, int tx, int ty)
        {
            Engine.processMouseDownEvent(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            Engine.processMouseMoveEvent(new MouseEventArgs(MouseButtons.Left, 0, tx, ty, 0));
            Engine.processMouseUpEvent(new MouseEventArgs(MouseButtons.Left, 1, tx, ty, 0));
        }

        /// <summary>Presses the about box's OK, at (15,163) inside the box centred on the screen.</summary>
        public void CloseAbout() { Click(10 + 15 + 5, 60 + 163 + 5); }

        public void Key(Keys key) { Engine.processKeyDownEvent(new KeyEventArgs(key)); }

        /// <summary>Runs the WinForms timers for a while.</summary>
        public static void Pump(int ms)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>Pumps until the condition holds; false after the time-out.</summary>
        public static bool PumpUntil(Func<bool> done, int ms = 20000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (!done())
            {
                if (DateTime.Now > end) return false;
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }
    }
}
