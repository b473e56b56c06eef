// Stands in for the phone running the app (its game loop, touch screen and hardware Back button) and for Windows.Phone.UI.Input.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Windows.Phone.UI.Input;
using Windows.UI.Core;

namespace Stubs.Host
{
    // Tests drive the game as a user would, through the same path as the mouse and Escape:
    //   Application.Launch(p => new App());        launch without running the game loop
    //   PhoneHost.Touch(TouchLocationState, x, y); queue a finger press/move/release at (x, y) in the 480x800 screen
    //   PhoneHost.Back(bool down);                 queue the Back key going down or up
    //   PhoneHost.Step(frames);                    run frames (SDL events, one queued input a frame, dispatcher, Update, Draw)
    public static class PhoneHost
    {
        const string Sdl = "libSDL2-2.0.so.0";
        [DllImport(Sdl)] static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(Sdl)] static extern IntPtr SDL_JoystickOpen(int device);
        [DllImport(Sdl)] static extern int SDL_JoystickInstanceID(IntPtr joystick);
        [DllImport(Sdl)] static extern IntPtr SDL_JoystickFromInstanceID(int id);
        [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(Sdl)] static extern void SDL_JoystickUpdate();
        [DllImport(Sdl)] static extern void SDL_ShowWindow(IntPtr window);

        public static Game Game { get; private set; }
        static readonly Queue<Action> _input = new Queue<Action>();
        static readonly Action<int, TouchLocationState, Vector2, bool> _addEvent = typeof(TouchPanel)
            .GetMethod("AddEvent", BindingFlags.NonPublic | BindingFlags.Static, new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2), typeof(bool) })
            .CreateDelegate<Action<int, TouchLocationState, Vector2, bool>>();
        static MouseState _mouse;
        static bool _backQueued, _backWas, _xamlTouch;
        static IntPtr _pad;
        static int _padId = -1;

        // From XamlGame<T>.Create: the game runs with a virtual game controller of five buttons, which SDL maps itself
        // (a:b0, b:b1, x:b2, y:b3, back:b4); its Back button is the phone's Back. It connects at the next event pump.
        // One pad while SDL stays initialised, so it stays PlayerIndex.One for a later game in the same process.
        internal static void Attach(Game game)
        {
            Game = game;
            game.Components.Add(new FramePump(game));
            if (SDL_JoystickFromInstanceID(_padId) != IntPtr.Zero) return;
            int index = SDL_JoystickAttachVirtual(1 /* game controller */, 0, 5, 0);
            _pad = SDL_JoystickOpen(index);
            _padId = SDL_JoystickInstanceID(_pad);
        }

        internal static void Run()
        {
            SynchronizationContext.SetSynchronizationContext(new UiSynchronizationContext());
            if (Game != null) Game.Run();
            else for (;;) Step(1);
        }

        public static void Touch(TouchLocationState state, float x, float y) => _input.Enqueue(() => AddTouch(state, new Vector2(x, y)));

        public static void Back(bool down) => _input.Enqueue(() => _backQueued = down);

        public static void Step(int frames)
        {
            var caller = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new UiSynchronizationContext());
            if (Game != null) SDL_ShowWindow(Game.Window.Handle);
            for (int i = 0; i < frames; i++)
            {
                if (Game == null) { Frame(); Thread.Sleep(16); continue; }
                object platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
                platform.GetType().GetMethod("SdlRunLoop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(platform, null);
                Game.RunOneFrame();
            }
            SynchronizationContext.SetSynchronizationContext(caller);
        }

        // Once a frame on the game thread, before the game's own components update.
        internal static void Frame()
        {
            var mouse = Mouse.GetState();
            if (_input.Count > 0)
                _input.Dequeue()();
            else if (mouse.LeftButton == ButtonState.Pressed && _mouse.LeftButton == ButtonState.Released)
                AddTouch(TouchLocationState.Pressed, mouse.Position.ToVector2());
            else if (mouse.LeftButton == ButtonState.Pressed && mouse.Position != _mouse.Position)
                AddTouch(TouchLocationState.Moved, mouse.Position.ToVector2());
            else if (mouse.LeftButton == ButtonState.Released && _mouse.LeftButton == ButtonState.Pressed)
                AddTouch(TouchLocationState.Released, mouse.Position.ToVector2());
            _mouse = mouse;

            // The phone reports Back once per press: the pad's Back reads Pressed in the frame the key goes down.
            bool back = _backQueued || Keyboard.GetState().IsKeyDown(Keys.Escape);
            bool pressed = back && !_backWas;
            _backWas = back;
            if (_pad != IntPtr.Zero) { SDL_JoystickSetVirtualButton(_pad, 4, (byte)(pressed ? 1 : 0)); SDL_JoystickUpdate(); }
            if (pressed) HardwareButtons.RaiseBackPressed();

            CoreDispatcher.Main.ProcessEvents(CoreProcessEventsOption.ProcessAllIfPresent);
        }

        // A finger that lands on a XAML element over the game (the ad banner, a popup) taps that element; the game does not see it.
        static void AddTouch(TouchLocationState state, Vector2 at)
        {
            if (state == TouchLocationState.Pressed) _xamlTouch = Windows.UI.Xaml.UIElement.RaiseTapAt(new Windows.Foundation.Point(at.X, at.Y));
            if (!_xamlTouch) _addEvent(1, state, at, false);
        }

        sealed class FramePump : GameComponent
        {
            public FramePump(Game game) : base(game) { UpdateOrder = int.MinValue; }
            public override void Update(GameTime gameTime) => Frame();
        }
    }
}

namespace Windows.Phone.UI.Input
{
    public sealed class BackPressedEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    public static class HardwareButtons
    {
        public static event EventHandler<BackPressedEventArgs> BackPressed;

        internal static void RaiseBackPressed() => BackPressed?.Invoke(null, new BackPressedEventArgs());
    }
}
