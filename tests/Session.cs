using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Head_Shot_2.Tests;

// Runs Game1 as Program.Main does (new Game1(), Run()) while the test plays it frame by frame
// from its own thread: a virtual SDL game pad for the controller, the console for the Guide's
// dialogs, and a save folder of the test's own. Every game runs on one thread, since MonoGame
// keeps the first thread that touches it.
sealed class Session
{
    public const int A = 0, B = 1, Back = 4, Start = 6, Up = 11, Down = 12, Left = 13, Right = 14;
    public const int LeftX = 0, LeftY = 1, LeftTrigger = 4, RightTrigger = 5;

    static readonly BlockingCollection<Action> GameThread = new BlockingCollection<Action>();

    static Session()
    {
        new Thread(() => { foreach (Action work in GameThread.GetConsumingEnumerable()) work(); }) { IsBackground = true }.Start();
    }

    public Game1 Game;
    public readonly string Saves = Directory.CreateTempSubdirectory().FullName;
    public string SaveFile => Path.Combine(Saves, "HS2_Save", "HS2_Save.sav");
    public bool Exited;
    readonly SemaphoreSlim toScript = new SemaphoreSlim(0), toGame = new SemaphoreSlim(0);
    readonly Answers answers = new Answers();
    readonly StringWriter printed = new StringWriter();
    IntPtr pad;
    int padIndex;
    Exception failure;

    public static void Play(Action<Session> script, Action<Session> before = null)
    {
        Session s = new Session();
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", s.Saves);
        before?.Invoke(s);
        Console.SetIn(s.answers);
        Console.SetOut(s.printed);
        ManualResetEventSlim ended = new ManualResetEventSlim();
        GameThread.Add(() =>
        {
            try
            {
                using (s.Game = new Game1())
                {
                    s.padIndex = SDL_JoystickAttachVirtual(1, 6, 15, 0);
                    s.pad = SDL_JoystickOpen(s.padIndex);
                    s.Axis(LeftTrigger, short.MinValue);
                    s.Axis(RightTrigger, short.MinValue);
                    s.Game.IsFixedTimeStep = false;
                    GraphicsDeviceManager graphics = (GraphicsDeviceManager)s.Game.Services.GetService(typeof(IGraphicsDeviceManager));
                    graphics.SynchronizeWithVerticalRetrace = false;
                    s.Game.Components.Add(new Driver(s));
                    s.Game.Run();
                    // MonoGame deletes a GL context on the next frame of any game: delete this
                    // game's while its window is still there, so the next game never meets it.
                    graphics.Dispose();
                    typeof(GraphicsDevice).GetMethod("DisposeContexts", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
                }
                // Disposing a game shuts OpenAL down; the next game in this process brings it up.
                typeof(SoundEffect).GetField("_systemState", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0);
            }
            catch (Exception e) { s.failure = e; }
            finally
            {
                s.Exited = true;
                s.toScript.Release();
                ended.Set();
            }
        });
        try
        {
            s.Next();
            script(s);
        }
        finally
        {
            s.answers.End();
            s.Exited = true;
            s.toGame.Release();
            ended.Wait(TimeSpan.FromSeconds(60));
            // A test may end trial mode or sign another profile in; the next game starts in
            // trial mode with nobody signed in.
            Guide.IsTrialMode = true;
            Array.Clear(Gamer.SignedInGamers.Pads);
        }
        if (s.failure != null) throw new Exception("The game failed", s.failure);
    }

    // Hands the game one frame at a time; the script runs between a frame's Update and Draw.
    sealed class Driver : GameComponent
    {
        readonly Session s;
        public Driver(Session session) : base(session.Game) { s = session; }
        public override void Update(GameTime gameTime)
        {
            s.toScript.Release();
            if (!s.toGame.Wait(TimeSpan.FromMinutes(2)) || s.Exited) Game.Exit();
        }
    }

    public void Frames(int count)
    {
        for (int a = 0; a < count && !Exited; a++)
        {
            toGame.Release();
            Next();
        }
        if (failure != null) throw new Exception("The game failed", failure);
    }

    void Next()
    {
        if (!toScript.Wait(TimeSpan.FromMinutes(1))) throw new TimeoutException("The game stopped answering");
    }

    public void WaitFor(Func<bool> done, int frames = 1200)
    {
        for (int a = 0; !done(); a++)
        {
            Assert.True(a < frames && !Exited, "Waited " + frames + " frames in " + State + " in vain");
            Frames(1);
        }
    }

    // Game state, read as the test needs it.
    public T Get<T>(string field) => (T)Field(Game, field).GetValue(Game);
    public void Set(string field, object value) => Field(Game, field).SetValue(Game, value);
    public static T Of<T>(object item, string field) => (T)Field(item, field).GetValue(item);
    public static void SetOf(object item, string field, object value) => Field(item, field).SetValue(item, value);
    static FieldInfo Field(object item, string name) => item.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? throw new MissingFieldException(name);
    public string State => Get<object>("State").ToString();
    public bool Idle => Get<int>("Fade") == 0 && Get<int>("FadeTarget") == 0;
    public bool InMenu => State == "Title" && Idle && !Get<bool>("Press_Start") && Get<bool>("Signed_In") && Get<bool>("DataLoaded") && Get<int>("SaveGameRequested") == 0;
    public bool Asking => Of<bool>(Get<object>("Error"), "Show");
    public string Shot => Of<object>(Get<object>("Scope"), "Shot").ToString();
    public string Printed { get { lock (Console.Out) return printed.ToString(); } }

    // The pad.
    public void Button(int button, bool down) => SDL_JoystickSetVirtualButton(pad, button, (byte)(down ? 1 : 0));
    public void Axis(int axis, short value) => SDL_JoystickSetVirtualAxis(pad, axis, value);
    public void Press(int button)
    {
        Button(button, true);
        Frames(1);
        Button(button, false);
        Frames(1);
    }
    public void Trigger(int axis, float amount) => Axis(axis, (short)(amount * 65535 - 32768));
    // Moves the stick so that the scope moves by (x, y) times its speed, past the dead zone.
    public void Stick(float x, float y)
    {
        Axis(LeftX, Raw(x));
        Axis(LeftY, Raw(y));
    }
    static short Raw(float v) => v == 0 ? (short)0 : (short)(Math.Sign(v) * (Math.Min(Math.Abs(v), 1) * 0.76f + 0.24f) * 32767);
    public void Unplug() => SDL_JoystickDetachVirtual(padIndex);

    // The Guide's dialogs read their answers from the console.
    public void Answer(string line) => answers.Add(line);

    public void ToTitle() => WaitFor(() => State == "Title" && Idle);

    public void ToMenu()
    {
        ToTitle();
        Press(Start);
        WaitFor(() => InMenu);
    }

    public void Pick(int item)
    {
        for (int a = 0; Get<int>("Menu_Selection") != item; a++)
        {
            Assert.True(a < 7, "Menu item " + item + " can't be reached");
            Press(Down);
        }
        Press(A);
    }

    public void ToRound()
    {
        if (!InMenu) ToMenu();
        Pick(0);
        WaitFor(() => State == "Play" && Idle);
    }

    public void QuitRound()
    {
        Press(Back);
        WaitFor(() => Get<bool>("Pause"));
        Answer("2");
        ToTitle();
    }

    public System.Collections.IList People => Get<System.Collections.IList>("Person");
    public Vector2 ScopeAt => Of<Vector2>(Get<object>("Scope"), "Position");
    // Where the crosshair must be to hit a person's head at the least zoom: the hit circle lies
    // 43 texture pixels above the sprite's centre, and people are drawn at half size.
    public Vector2 Head(int person) => Of<Vector2>(People[person], "Position") - new Vector2(0, 21.5f);

    // Steers the scope with the stick onto a point that walks with a person, and fires when it
    // is there, once no later person's head, which would win the overlap, stands within reach
    // of that point. Two people walking abreast can take long to part.
    public void Shoot(int person, Vector2 offset)
    {
        WaitFor(() =>
        {
            Vector2 miss = Head(person) + offset - ScopeAt;
            bool clear = true;
            for (int a = person + 1; a < People.Count; a++) clear &= Vector2.Distance(Head(a), Head(person) + offset) > 18;
            if (miss.Length() < 1.5f && clear) return true;
            Vector2 step = (miss + Of<Vector2>(People[person], "Direction")) / 10;
            Stick(step.X, step.Y);
            return false;
        }, 6000);
        Fire();
    }

    // Takes the scope to the top-left corner, where nobody walks, and fires.
    public void FireAtNobody()
    {
        Stick(-1, -1);
        WaitFor(() => ScopeAt == Vector2.Zero);
        Fire();
    }

    // Lets go of the stick and pulls the right trigger once.
    void Fire()
    {
        Stick(0, 0);
        Trigger(RightTrigger, 1);
        Frames(1);
        Trigger(RightTrigger, 0);
        Frames(1);
    }

    sealed class Answers : TextReader
    {
        readonly BlockingCollection<string> lines = new BlockingCollection<string>();
        public void Add(string line) => lines.Add(line);
        public void End() => lines.CompleteAdding();
        public override string ReadLine()
        {
            try { return lines.Take(); }
            catch (InvalidOperationException) { return null; }
        }
    }

    const string Sdl = "libSDL2-2.0.so.0";
    [DllImport(Sdl)] static extern int SDL_JoystickAttachVirtual(int type, int axes, int buttons, int hats);
    [DllImport(Sdl)] static extern IntPtr SDL_JoystickOpen(int index);
    [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
    [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
    [DllImport(Sdl)] static extern int SDL_JoystickDetachVirtual(int index);
}
