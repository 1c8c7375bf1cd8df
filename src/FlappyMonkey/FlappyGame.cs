/*
 * Runs a one-button flappy game on a fixed 480 x 800 field. Update turns touch, mouse and back
 * input into one tap position and a back press, then hands them to Step, which holds all the
 * rules. Step moves between the Menu, Playing and Score states, moves the bird and pipes by the
 * elapsed seconds, and raises events for the host to act on. Draw paints the same Pipes, Y, Score
 * and State as rectangles, using the sprite batch and one-pixel texture that LoadContent must
 * create first.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace FlappyMonkey;

/// <summary>
/// Plays on a 480 x 800 screen that Draw scales to the device; with no art or font, all is
/// rectangles.
/// </summary>
public class FlappyGame : Game
{
    public class ScoreEventArgs : EventArgs
    {
        public int Score;
    }

    public event EventHandler VibratePhone;
    public event EventHandler GoBack;
    public event EventHandler PointScored;
    public event EventHandler<ScoreEventArgs> Share;

    const int Width = 480, Height = 800, BirdX = 100, BirdSize = 40, PipeWidth = 80, GapHeight = 220;
    /// <summary>
    /// Speeds are in pixels per second and Gravity in pixels per second squared; y grows downward,
    /// so the negative FlapSpeed sends the bird up.
    /// </summary>
    const float Gravity = 1500, FlapSpeed = -500, PipeSpeed = 160, PipeSpacing = 280;

    internal GameState State { get; private set; }
    internal int Score { get; private set; }
    internal float Y { get; private set; } = Height / 2;
    // Each pipe is its x and the centre of its gap.
    internal List<Vector2> Pipes { get; } = new();
    internal Rectangle ShareButton { get; } = new(140, 500, 200, 80);

    float speed;
    Random random = new();
    SpriteBatch spriteBatch;
    Texture2D pixel;
    bool mousePressed, backPressed;

    public FlappyGame()
    {
        new GraphicsDeviceManager(this) { PreferredBackBufferWidth = Width, PreferredBackBufferHeight = Height };
        IsMouseVisible = true;
    }

    /// <summary>
    /// Only the width ratio is used, so a 1080-wide viewport gives 1080 / 480 = 2.25 for both axes.
    /// </summary>
    float Scale => GraphicsDevice.Viewport.Width / (float)Width;

    Rectangle Bird => new(BirdX, (int)Y - BirdSize / 2, BirdSize, BirdSize);

    /// <summary>
    /// For a gap centred at 400, the top wall spans y 0 to 290 and the bottom wall starts at 510,
    /// running a full Height down past the field.
    /// </summary>
    static Rectangle[] Walls(Vector2 pipe) => new Rectangle[]
    {
        new((int)pipe.X, 0, PipeWidth, (int)pipe.Y - GapHeight / 2),
        new((int)pipe.X, (int)pipe.Y + GapHeight / 2, PipeWidth, Height)
    };

    protected override void LoadContent()
    {
        TouchPanel.DisplayWidth = Width;
        TouchPanel.DisplayHeight = Height;
        spriteBatch = new SpriteBatch(GraphicsDevice);
        pixel = new Texture2D(GraphicsDevice, 1, 1);
        pixel.SetData(new[] { Color.White });
    }

    // Only reads input, so that the rules in Step play without a window.
    protected override void Update(GameTime gameTime)
    {
        Vector2? tap = null;
        foreach (var touch in TouchPanel.GetState())
            if (touch.State == TouchLocationState.Pressed)
                tap = touch.Position;
        var mouse = Mouse.GetState().LeftButton == ButtonState.Pressed;
        if (mouse && !mousePressed)
            tap = Mouse.GetState().Position.ToVector2() / Scale;
        var back = GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Escape);
        Step((float)gameTime.ElapsedGameTime.TotalSeconds, tap, back && !backPressed);
        mousePressed = mouse;
        backPressed = back;
        base.Update(gameTime);
    }

    internal void Step(float seconds, Vector2? tap, bool back)
    {
        if (back)
        {
            // Back from Menu raises GoBack; from any other state it only returns to Menu.
            if (State == GameState.Menu)
                GoBack?.Invoke(this, EventArgs.Empty);
            State = GameState.Menu;
        }
        else if (State == GameState.Menu && tap != null)
        {
            State = GameState.Playing;
            Score = 0;
            Y = Height / 2;
            speed = 0;
            Pipes.Clear();
        }
        else if (State == GameState.Score && tap != null)
        {
            if (ShareButton.Contains(tap.Value))
                Share?.Invoke(this, new ScoreEventArgs { Score = Score });
            else
                State = GameState.Menu;
        }
        else if (State == GameState.Playing)
        {
            // A tap sets the speed outright rather than adding to it; otherwise, at 60 fps, each
            // step adds 1500 / 60 = 25 px/s of fall.
            speed = tap != null ? FlapSpeed : speed + Gravity * seconds;
            Y += speed * seconds;
            // A pipe is added once the newest has moved left of 480 - 280 = 200, with its gap
            // centre drawn from 250 to 550.
            if (Pipes.Count == 0 || Pipes[^1].X < Width - PipeSpacing)
                Pipes.Add(new Vector2(Width, Height / 2 + random.Next(-150, 151)));
            for (var i = 0; i < Pipes.Count; i++)
            {
                var x = Pipes[i].X - PipeSpeed * seconds;
                // A point counts only on the step where the pipe's right edge goes from at or
                // right of BirdX to left of it, so each pipe scores once.
                if (Pipes[i].X + PipeWidth >= BirdX && x + PipeWidth < BirdX)
                {
                    Score++;
                    PointScored?.Invoke(this, EventArgs.Empty);
                }
                Pipes[i] = new Vector2(x, Pipes[i].Y);
            }
            Pipes.RemoveAll(pipe => pipe.X < -PipeWidth);
            var bird = Bird;
            if (bird.Top < 0 || bird.Bottom > Height || Pipes.Exists(pipe => Array.Exists(Walls(pipe), bird.Intersects)))
            {
                State = GameState.Score;
                VibratePhone?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    protected override void Draw(GameTime gameTime)
    {
        GraphicsDevice.Clear(Color.SkyBlue);
        spriteBatch.Begin(transformMatrix: Matrix.CreateScale(Scale));
        foreach (var pipe in Pipes)
            foreach (var wall in Walls(pipe))
                spriteBatch.Draw(pixel, wall, Color.Green);
        spriteBatch.Draw(pixel, Bird, Color.Yellow);
        for (var point = 0; point < Score; point++)
            spriteBatch.Draw(pixel, new Rectangle(10 + point * 20, 10, 14, 14), Color.White);
        if (State == GameState.Score)
            spriteBatch.Draw(pixel, ShareButton, Color.Orange);
        spriteBatch.End();
        base.Draw(gameTime);
    }
}
