using CybeNex;

namespace DaldeLix
{
    /// <summary>
    /// The game's engine core for the screen size of the main window.
    /// </summary>
    class DurakEngineCore : CardEngineCore
    {
        public DurakEngineCore(int width, int height)
            : base(width, height)
        { }
    }
}
