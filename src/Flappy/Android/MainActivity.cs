/*
 * Hosts the game in an Android activity. OnCreate starts analytics, crash reporting and ads, then
 * builds a vertical layout with a banner ad above the game's view. It wires the game's events to
 * vibration, sharing and back navigation, runs the game, loads an interstitial ad and asks for a
 * store review. One AdRequest.Builder is reused for every ad load, including reloads in OnResume,
 * and OnDestroy undoes the event wiring and shuts down the game and banner.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Ads;
using Android.OS;
using Android.Views;
using Android.Widget;
using FlappyMonkey;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Microsoft.Xna.Framework;
using Plugin.StoreReview;
using Xamarin.Essentials;

namespace Flappy.Android
{
    /// <summary>
    /// Orientation, screen size and keyboard changes are in ConfigurationChanges, so rotating does not
    /// recreate the activity, the game or its ads.
    /// </summary>
    [Activity(Label = "Jump Parrot", MainLauncher = true, Icon = "@drawable/ic_launcher", Theme = "@style/Theme.Splash", AlwaysRetainTaskState = true, LaunchMode = LaunchMode.SingleTask, ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MainActivity : AndroidGameActivity
    {
        FlappyGame game;

        AdView banner;

        AdRequest.Builder request;

        /// <summary>
        /// Candidate banner sizes; OnCreate picks one at random, independently of the unit id, so
        /// any size can pair with any unit.
        /// </summary>
        AdSize[] adSizes = { AdSize.Banner, AdSize.FullBanner, AdSize.LargeBanner, AdSize.MediumRectangle, AdSize.SmartBanner };

        string[] bannerUnits = { "BANNER_AD_UNIT_ID_1", "BANNER_AD_UNIT_ID_2", "BANNER_AD_UNIT_ID_3", "BANNER_AD_UNIT_ID_4", "BANNER_AD_UNIT_ID_5" };
        string[] interstitialUnits = { "INTERSTITIAL_AD_UNIT_ID_1", "INTERSTITIAL_AD_UNIT_ID_2", "INTERSTITIAL_AD_UNIT_ID_3", "INTERSTITIAL_AD_UNIT_ID_4", "INTERSTITIAL_AD_UNIT_ID_5" };


        /// <summary>
        /// Holds the last share message built by ShareGame; only this class sets it.
        /// </summary>
        public string status { get; private set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);


            // Static handle to the current activity, replaced each time the activity is created.
            Instance = this;
            // Kept in a field because the same builder makes requests for the banner, the
            // interstitial and later OnResume reloads.
            request = new AdRequest.Builder();
            request.AddTestDevice("TEST_DEVICE_ID_1");
            request.AddTestDevice("TEST_DEVICE_ID_2");

            AppCenter.Start("APP_CENTER_SECRET", typeof(Analytics), typeof(Crashes));

            MobileAds.Initialize(this, "ADMOB_APP_ID");

            Xamarin.Essentials.Platform.Init(this, bundle);
            game = new FlappyGame();
            // The game exposes its Android view through its service container, so the game must
            // exist before this lookup.
            var view = (View)game.Services.GetService(typeof(View));
            var linearLayout = new LinearLayout(this) { Orientation = Orientation.Vertical };
            linearLayout.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            linearLayout.SetGravity(GravityFlags.Start);
            banner = new AdView(this);
            var random = new System.Random();
            // For these 5-element arrays Random.Next(5) returns 0 to 4, always a valid index; for
            // example 3 selects the fourth entry.
            banner.AdUnitId = bannerUnits[random.Next(bannerUnits.Length)];
            banner.AdSize = adSizes[random.Next(adSizes.Length)];
            banner.LoadAd(request.Build());
            banner.AdListener = new CustomAdListener(this, "Banner");
            // Added first, so in the vertical layout the banner sits above the game view.
            linearLayout.AddView(banner);
            linearLayout.AddView(view);
            SetContentView(linearLayout);



            // Handlers are attached before Run so the game's events reach the activity from the
            // start; OnDestroy detaches the same four.
            game.VibratePhone += VibrateDevice;
            game.Share += ShareGame;
            game.GoBack += Game_GoBack;
            game.PointScored += Game_PointScored;

            game.Run();
            // Interstitial setup errors go to crash reporting instead of ending OnCreate, so the
            // review request below still runs; interstitialAd may then be null, which OnResume
            // allows for.
            try
            {
                interstitialAd = new InterstitialAd(this);
                interstitialAd.AdUnitId = interstitialUnits[new System.Random().Next(interstitialUnits.Length)];
                interstitialAd.LoadAd(request.Build());
                interstitialAd.AdListener = new CustomAdListener(this, "Intstitial");
                interstitialAd.RewardedVideoAdLoaded += InterstitialAd_RewardedVideoAdLoaded;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            CrossStoreReview.Current.RequestReview();
        }

        public InterstitialAd interstitialAd;

        private void InterstitialAd_RewardedVideoAdLoaded(object sender, EventArgs e)
        {
            // The handler removes itself, so it runs at most once per subscription.
            interstitialAd.RewardedVideoAdLoaded -= InterstitialAd_RewardedVideoAdLoaded;
        }


        protected override void OnResume()
        {
            base.OnResume();
            // The null-conditional makes this false when interstitialAd is null, and it is also
            // false when an ad is already loaded; only an existing, unloaded ad is asked to load
            // again.
            if (!interstitialAd?.IsLoaded ?? false)
            {
                interstitialAd?.LoadAd(request.Build());
            }
        }

        protected override void OnDestroy()
        {

            try
            {
                if (game == null)
                    return;

                // Handlers are removed before Exit and Dispose so no game event reaches the
                // activity while it is being torn down.
                game.VibratePhone -= VibrateDevice;
                game.Share -= ShareGame;
                game.GoBack -= Game_GoBack;
                game.PointScored -= Game_PointScored;

                game.Exit();
                game.Dispose();

                banner?.Destroy();
            }
            catch (Exception)
            {
            }
            // Reached after teardown whether or not it threw, because the empty catch absorbs any
            // error.
            base.OnDestroy();
        }

        private void Game_PointScored(object sender, EventArgs e)
        {
        }
        private void Game_GoBack(object sender, EventArgs e)
        {
            // Lets the game trigger the activity's normal back-button handling.
            OnBackPressed();
        }



        /// <summary>
        /// Static, so the last score carries over between shares.
        /// </summary>
        public static int Score;
        public static MainActivity Instance;

        private async void ShareGame(object sender, FlappyGame.ScoreEventArgs e)
        {
            // When e is null the previous Score is reused in the message.
            if (e?.Score != null)
            {
                Score = e.Score;
            }

            status =
                "I just scored " + Score + " Points in this stupid ass game Jump Parrot, how about your lame ass? \n" +
                "Android https://play.google.com/store/apps/details?id=com.jump.parrot \n" +
                "iOS https://itunes.apple.com/app/jump-parrot/id1095425462?mt=8 \n";

            Analytics.TrackEvent("ShareGame");
            // Opens the system share sheet; the game's event call returns before the sheet
            // completes.
            await Share.RequestAsync(new ShareTextRequest
            {
                Text = status,
                Title = "Jump Parrot"
            });

        }

        void VibrateDevice(object sender, EventArgs e)
        {
            var vibrator = (Vibrator)GetSystemService(Context.VibratorService);
            // Vibrates for 100 milliseconds.
            vibrator.Vibrate(100);
        }

        /// <summary>
        /// Takes a label naming the ad kind so each analytics event or error says which ad it came
        /// from.
        /// </summary>
        public class CustomAdListener : AdListener
        {
            Context context;
            string type;
            public CustomAdListener(Context context, string type)
            {
                this.context = context;
                this.type = type;
            }


            public override void OnAdLeftApplication()
            {
                base.OnAdLeftApplication();
                Analytics.TrackEvent("OnAdLeftApplication " + type);

            }

            public override void OnAdLoaded()
            {
                base.OnAdLoaded();
                Analytics.TrackEvent("OnAdLoaded " + type);


            }

            public override void OnAdClosed()
            {
                base.OnAdClosed();
                Analytics.TrackEvent("OnAdClosed " + type);
            }

            public override void OnAdOpened()
            {
                base.OnAdOpened();
                Analytics.TrackEvent("OnAdOpened " + type);
            }



            public override void OnAdFailedToLoad(int errorCode)
            {
                base.OnAdFailedToLoad(errorCode);

                // Load failures are reported as errors carrying the numeric code and the ad label,
                // not as analytics events.
                Crashes.TrackError(new Exception("OnAdFailedToLoad " + errorCode+" "+type));

                
            }
        }
    }
}
