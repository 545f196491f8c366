using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;

namespace P20_1
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Game
    {
        /// <summary>
        /// 333333 ticks is 33.3 ms per frame, so the game targets about 30 updates per second.
        /// </summary>
        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            //设置全屏模式
            graphics.IsFullScreen = true;
            //设置帧率
            TargetElapsedTime = TimeSpan.FromTicks(333333);
            //设置UPDATE休眠时间
            InactiveSleepTime = TimeSpan.FromSeconds(1);
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            pen = Content.Load<Model>("ballpen");
            // The cast avoids integer division. For example, 800/480 gives 1.67 rather than 1.
            float aspectRatio = (float)graphics.GraphicsDevice.Viewport.Width /
                graphics.GraphicsDevice.Viewport.Height;
            viewMatrix = Matrix.CreateLookAt(new Vector3(0, 30, 80), new Vector3(-32, 0, 0), new Vector3(0, 1, 0));
            projMatrix = Matrix.CreatePerspectiveFieldOfView(
                MathHelper.ToRadians(45), aspectRatio, 1, 1000);
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// game-specific content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                this.Exit();
            PenMove();
            base.Update(gameTime);
        }

        private void PenMove( )
        {
            // The rotation builds up on the stored bone transform, turning this mesh another 1
            // degree every update. At about 30 updates per second, one full turn takes 360 frames,
            // roughly 12 seconds.
            pen.Meshes[3].ParentBone.Transform = pen.Meshes[3].ParentBone.Transform *
                Matrix.CreateRotationX(MathHelper.ToRadians(-1));

            TouchCollection touchCollection = TouchPanel.GetState();
            foreach (var touch in touchCollection)
            {
                // Only the Pressed state counts, so each new touch moves the mesh once, not once
                // per frame while held.
                if (touch.State == TouchLocationState.Pressed)
                {
                    // Touches left of x = 400 shift the mesh 20 units left, and all others shift
                    // it 20 units right. The shifts add up with no limit.
                    if (touch.Position.X<400)
                    {
                    pen.Meshes[1].ParentBone.Transform = pen.Meshes[1].ParentBone.Transform *
                        Matrix.CreateTranslation(new Vector3(-20,0,0));
                    }
                    else
                    {
                    pen.Meshes[1].ParentBone.Transform = pen.Meshes[1].ParentBone.Transform *
                        Matrix.CreateTranslation(new Vector3(20, 0, 0));
                    }
                }
            }
        }
        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);
            Matrix[] transforms = new Matrix[pen.Bones.Count];
            // Absolute transforms are needed so each mesh includes its parent bones' transforms.
            // The array must hold one entry per bone.
            pen.CopyAbsoluteBoneTransformsTo(transforms);
            foreach (ModelMesh item in pen.Meshes)
            {
                foreach (BasicEffect be in item.Effects)
                {
                    be.LightingEnabled = true;
                    be.EnableDefaultLighting();
                    be.Projection = projMatrix;
                    be.View = viewMatrix;
                    // The scale is applied after the bone transform, so bone translations shrink
                    // by the same 0.15 factor.
                    be.World = transforms[item.ParentBone.Index] *
                        Matrix.CreateScale(0.15f);
                }
                item.Draw();
            }
            base.Draw(gameTime);
        }
    }
}
