/*
 * Event data carrying a screen object's geometry, speed, z-order, event code, message and an
 * untyped object reference.
 */
using System;

namespace CybeNex
{
    public partial class ScreenObjArgs : System.EventArgs
    {
        public int zorder;
        public int X, Y, Width, Height, Speed;
        public int screenEvent;
        public string message;
        public object ptr;

        public ScreenObjArgs()
        {
            message = "";
            screenEvent = 0;
            X = Y = Width = Height = 0;
            ptr = null;
        }
    }
}
