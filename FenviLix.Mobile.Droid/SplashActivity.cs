/*
 * Launcher activity that shows a Lottie animation in portrait and opens MainActivity once the
 * animation ends. It forwards any extras it was started with, such as the notification flag.
 * NoHistory keeps it out of the back stack, so pressing back in MainActivity does not return here.
 */
using Android.Animation;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using Com.Airbnb.Lottie;
using Android.Graphics;

namespace FenviLix.Mobile.Droid
{
    [Activity(
        Label = "FenviLix",
        Icon = "@mipmap/ic_launcher",
        RoundIcon = "@mipmap/ic_launcher_round",
        MainLauncher = true,
        NoHistory = true,
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
        Theme = "@style/SplashTheme")]
    public class SplashActivity : AppCompatActivity, Animator.IAnimatorListener
    {
        #region lifecycle methods

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            if ((int)Build.VERSION.SdkInt >= 21)
            {
                // From API 21 the status bar is made transparent so the splash layout shows behind
                // it.
                this.Window.DecorView.SystemUiVisibility = StatusBarVisibility.Visible;
                this.Window.SetStatusBarColor(Color.Transparent);
            }
            SetContentView(Resource.Layout.splashscreen);
            var lottieView = FindViewById<LottieAnimationView>(Resource.Id.lottieView);
            // The activity listens to its own animation, and only the end event acts.
            lottieView.AddAnimatorListener(this);
        }

        #endregion

        #region private methods

        private void InvokeMainActivity()
        {
            var intent = new Intent(this, typeof(MainActivity));
            if (Intent.Extras != null)
            {
                // Extras are copied only when present, so a normal launch starts MainActivity with
                // none.
                intent.PutExtras(Intent.Extras);
            }
            StartActivity(intent);
        }

        #endregion

        #region IAnimatorListener implementation

        public void OnAnimationCancel(Animator animation)
        {
        }

        public void OnAnimationEnd(Animator animation)
        {
            InvokeMainActivity();
        }

        public void OnAnimationRepeat(Animator animation)
        {
        }

        public void OnAnimationStart(Animator animation)
        {
        }

        #endregion
    }
}
