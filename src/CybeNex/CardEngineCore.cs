/*
 * Engine core variant that passes width and height straight to EngineCore.
 */
namespace CybeNex
{
    class CardEngineCore : EngineCore
    {
        public CardEngineCore(int width, int height)
            : base(width, height)        
        { }
    }
}
