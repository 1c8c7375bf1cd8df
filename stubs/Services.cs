// Stand-ins for Google's ads, App Center, store review and Xamarin.Essentials, none served for .NET
// here. Each prints what it is asked; every ad load gets "no fill" (3).
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.Gms.Ads
{
    public enum AdSize { Banner, FullBanner, LargeBanner, MediumRectangle, SmartBanner }

    public class AdRequest
    {
        public List<string> TestDevices { get; } = new();

        public class Builder
        {
            readonly AdRequest request = new();
            public void AddTestDevice(string device) => request.TestDevices.Add(device);
            public AdRequest Build() => request;
        }
    }

    public static class MobileAds
    {
        public static void Initialize(Context context, string applicationId) => Console.WriteLine($"MobileAds Initialize {applicationId}");
    }

    public class AdListener
    {
        public virtual void OnAdLeftApplication() { }
        public virtual void OnAdLoaded() { }
        public virtual void OnAdClosed() { }
        public virtual void OnAdOpened() { }
        public virtual void OnAdFailedToLoad(int errorCode) { }
    }

    public class AdView : View
    {
        AdListener listener;
        public AdView(Context context) { }
        public string AdUnitId { get; set; }
        public AdSize AdSize { get; set; }
        public AdRequest Request { get; private set; }

        public void LoadAd(AdRequest request)
        {
            Request = request;
            listener?.OnAdFailedToLoad(3);
        }

        // The real SDK answers after MainActivity sets the listener.
        public AdListener AdListener
        {
            get => listener;
            set
            {
                listener = value;
                if (Request != null)
                    listener.OnAdFailedToLoad(3);
            }
        }

        public void Destroy() => Console.WriteLine("AdView destroyed");
    }

    public class InterstitialAd : AdView
    {
        public InterstitialAd(Context context) : base(context) { }
        /// <summary>
        /// Always false, so no interstitial ever shows, where the Google SDK reports true once an
        /// ad has loaded.
        /// </summary>
        public bool IsLoaded => false;
        public event EventHandler RewardedVideoAdLoaded { add { } remove { } }
    }
}

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services) => Console.WriteLine("AppCenter Start");
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name) => Console.WriteLine($"Analytics {name}");
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception) => Console.WriteLine($"Crashes {exception.Message}");
    }
}

namespace Plugin.StoreReview
{
    public class CrossStoreReview
    {
        public static CrossStoreReview Current { get; } = new();
        public void RequestReview() => Console.WriteLine("StoreReview requested");
    }
}

namespace Xamarin.Essentials
{
    public static class Platform
    {
        /// <summary>
        /// Does nothing, unlike Xamarin.Essentials, which keeps the activity that later calls such
        /// as Share rely on.
        /// </summary>
        public static void Init(Activity activity, Bundle bundle) { }
    }

    public class ShareTextRequest
    {
        public string Text, Title;
    }

    public static class Share
    {
        /// <summary>
        /// Completes at once without opening the share sheet that Xamarin.Essentials shows.
        /// </summary>
        public static Task RequestAsync(ShareTextRequest request)
        {
            Console.WriteLine($"Share {request.Title}: {request.Text}");
            return Task.CompletedTask;
        }
    }
}
