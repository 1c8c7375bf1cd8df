// Stand-in for Android, as much as MainActivity calls; the game's SDL window is its screen.
using System.Runtime.InteropServices;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class ActivityAttribute : Attribute
    {
        public string Label, Icon, Theme;
        public bool MainLauncher, AlwaysRetainTaskState;
        public LaunchMode LaunchMode;
        public ConfigChanges ConfigurationChanges;
    }

    public class Activity : Context
    {
        public View ContentView { get; private set; }
        public bool IsFinishing { get; private set; }
        protected virtual void OnCreate(Bundle bundle) { }
        protected virtual void OnResume() { }
        protected virtual void OnDestroy() { }
        public void Create(Bundle bundle) => OnCreate(bundle);
        public void Resume() => OnResume();
        public void Destroy() => OnDestroy();
        public void SetContentView(View view) => ContentView = view;
        /// <summary>
        /// Returns a new Vibrator for any name, unlike Android, which returns the system service
        /// the name asks for.
        /// </summary>
        public object GetSystemService(string name) => new Vibrator();
        public virtual void OnBackPressed() => Finish();

        // Closes the game's window with SDL's quit event (0x100), as Android closes the app.
        public void Finish()
        {
            IsFinishing = true;
            var quit = new int[14];
            quit[0] = 0x100;
            SDL_PushEvent(quit);
        }

        [DllImport("libSDL2-2.0.so.0")]
        static extern int SDL_PushEvent(int[] sdlEvent);
    }
}

namespace Android.Content
{
    public class Context
    {
        public const string VibratorService = "vibrator";
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode { SingleTask = 2 }

    public enum ConfigChanges { Keyboard = 16, KeyboardHidden = 32, Orientation = 128, ScreenSize = 1024 }
}

namespace Android.OS
{
    public class Bundle { }

    public class Vibrator
    {
        /// <summary>
        /// Only prints the duration, where Android's Vibrator runs the device's vibration motor.
        /// </summary>
        public void Vibrate(long milliseconds) => Console.WriteLine($"Vibrate {milliseconds} ms");
    }
}

namespace Android.Views
{
    public class View
    {
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
    }

    public class ViewGroup : View
    {
        public List<View> Children { get; } = new();
        public void AddView(View child) => Children.Add(child);

        public class LayoutParams
        {
            public const int MatchParent = -1;
            public LayoutParams(int width, int height) { }
        }
    }

    public enum GravityFlags { Start = 8388611 }
}

namespace Android.Widget
{
    public enum Orientation { Horizontal, Vertical }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) { }
        public Orientation Orientation { get; set; }
        /// <summary>
        /// Ignores the gravity, which Android's LinearLayout uses to place its children.
        /// </summary>
        public void SetGravity(GravityFlags gravity) { }
    }
}

namespace Microsoft.Xna.Framework
{
    // Android-only in MonoGame.
    public class AndroidGameActivity : Android.App.Activity { }
}
