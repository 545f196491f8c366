// Stand-in for the phone's touch screen: MonoGame DesktopGL reads no touch device, so this component turns
// the left mouse button into one finger on TouchPanel: Pressed when it goes down, Released when it comes up.
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace P20_1
{
    /// <summary>
    /// Feeds the left mouse button to TouchPanel as one touch.
    /// </summary>
    public class MouseTouch : GameComponent
    {
        bool down;

        public MouseTouch(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Hands one touch to TouchPanel, whose AddEvent is internal.
        /// </summary>
        public static void AddTouch(TouchLocationState state, Vector2 position)
        {
            typeof(TouchPanel).GetMethod("AddEvent", BindingFlags.NonPublic | BindingFlags.Static,
                new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2) }).Invoke(null, new object[] { 0, state, position });
        }

        public override void Update(GameTime gameTime)
        {
            MouseState mouse = Mouse.GetState();
            bool pressed = mouse.LeftButton == ButtonState.Pressed;
            if (pressed != down)
                AddTouch(pressed ? TouchLocationState.Pressed : TouchLocationState.Released, new Vector2(mouse.X, mouse.Y));
            down = pressed;
        }
    }
}
