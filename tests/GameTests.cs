/*
 * Drives Game1 one frame at a time with RunOneFrame. Each test compares the game's live pen model,
 * read from its private field by reflection, against a freshly loaded copy of the same model.
 * Touch input is injected through MouseTouch.AddTouch. The Back button comes from a virtual SDL
 * joystick.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Xunit;

namespace P20_1.Tests
{
    /// <summary>
    /// Runs Game1 frame by frame, as the program does, and checks its jobs.
    /// </summary>
    public class GameTests
    {
        /// <summary>
        /// Counts every Update so the expected rotation can use the exact number of updates run.
        /// </summary>
        class CountingGame : Game1
        {
            public int Updates;

            protected override void Update(GameTime gameTime)
            {
                Updates++;
                base.Update(gameTime);
            }
        }

        /// <summary>
        /// Runs one frame so the game has loaded its model. A new ContentManager keeps its own
        /// cache, so first is an untouched copy to compare against.
        /// </summary>
        static Model Start(Game1 game, out Model first)
        {
            game.RunOneFrame();
            first = new ContentManager(game.Services, "Content").Load<Model>("ballpen");
            return (Model)typeof(Game1).GetField("pen", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
        }

        [Fact]
        public void FirstFrameDrawsThePenLitThroughTheCamera()
        {
            using var game = new Game1();
            Model pen = Start(game, out _);
            var transforms = new Matrix[pen.Bones.Count];
            pen.CopyAbsoluteBoneTransformsTo(transforms);
            foreach (ModelMesh mesh in pen.Meshes)
                foreach (BasicEffect effect in mesh.Effects)
                {
                    Assert.True(effect.LightingEnabled);
                    // Camera sits at (0, 30, 80) and looks at (-32, 0, 0).
                    Assert.Equal(Matrix.CreateLookAt(new Vector3(0, 30, 80), new Vector3(-32, 0, 0), Vector3.Up), effect.View);
                    Assert.Equal(Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45), game.GraphicsDevice.Viewport.AspectRatio, 1, 1000),
                        effect.Projection);
                    // Each mesh's absolute bone transform is applied first, then the 0.15 scale.
                    Assert.Equal(transforms[mesh.ParentBone.Index] * Matrix.CreateScale(0.15f), effect.World);
                }
        }

        [Fact]
        public void EachUpdateTurnsTheClipOneDegreeAboutX()
        {
            using var game = new CountingGame();
            Model pen = Start(game, out Model first);
            for (int i = 0; i < 10; i++)
                game.RunOneFrame();
            // Updates includes the frame run by Start, so after 11 updates the clip's bone is its
            // original transform turned -11 degrees about X.
            Matrix expected = first.Meshes[3].ParentBone.Transform * Matrix.CreateRotationX(MathHelper.ToRadians(-game.Updates));
            // Compared element by element with a tolerance, since repeated float rotations drift
            // slightly.
            for (int i = 0; i < 16; i++)
                Assert.Equal(expected[i], pen.Meshes[3].ParentBone.Transform[i], 0.001f);
            Assert.Equal(first.Meshes[1].ParentBone.Transform, pen.Meshes[1].ParentBone.Transform);
        }

        /// <summary>
        /// x = 399 expects -20 and x = 400 expects +20, so 400 is the first x taken as the right
        /// half.
        /// </summary>
        [Theory]
        [InlineData(399, -20)]
        [InlineData(400, 20)]
        public void NewTouchSlidesTheCapOnceTowardsItsHalf(float x, float dx)
        {
            using var game = new Game1();
            Model pen = Start(game, out Model first);
            // One press and no release, then three frames. A single 20-unit slide is expected, so
            // a held touch must not move the cap again.
            MouseTouch.AddTouch(TouchLocationState.Pressed, new Vector2(x, 240));
            for (int i = 0; i < 3; i++)
                game.RunOneFrame();
            Assert.Equal(first.Meshes[1].ParentBone.Transform * Matrix.CreateTranslation(dx, 0, 0), pen.Meshes[1].ParentBone.Transform);
            Assert.Equal(first.Meshes[0].ParentBone.Transform, pen.Meshes[0].ParentBone.Transform);
            Assert.Equal(first.Meshes[2].ParentBone.Transform, pen.Meshes[2].ParentBone.Transform);
        }

        [DllImport("libSDL2-2.0.so.0")]
        static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);

        [DllImport("libSDL2-2.0.so.0")]
        static extern IntPtr SDL_JoystickOpen(int deviceIndex);

        [DllImport("libSDL2-2.0.so.0")]
        static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

        [Fact]
        public void HeldBackButtonEndsTheGame()
        {
            using var game = new Game1();
            // MonoGame#7353: Run() deletes the GL contexts of games disposed before it, after SDL_Quit, and crashes.
            ((System.Collections.IList)typeof(GraphicsDevice).GetField("_disposeContexts", BindingFlags.NonPublic | BindingFlags.Static)
                .GetValue(null)).Clear();
            // Attaches a virtual joystick with 6 axes, 15 buttons and no hats, then opens it by
            // the returned device index.
            IntPtr pad = SDL_JoystickOpen(SDL_JoystickAttachVirtual(1, 6, 15, 0));
            // Holds button 4 down, the button this test treats as Back. Run returns only when the
            // game exits, so a hang here means failure.
            SDL_JoystickSetVirtualButton(pad, 4, 1);
            game.Run();
        }
    }
}
