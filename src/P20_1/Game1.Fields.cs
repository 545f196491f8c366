/*
 * Holds Game1's graphics manager, its pen model and its camera's view and projection matrices.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace P20_1
{
    public partial class Game1
    {
        GraphicsDeviceManager graphics;
        Model pen;
        Matrix viewMatrix;
        Matrix projMatrix;
    }
}
