// Stand-in for Lottie for Android (Com.Airbnb.Lottie.LottieAnimationView, declared in layout/splashscreen). The
// phone has no animation to show: once a listener is added, the animation starts and ends on the main thread
// (posted, so the activity's OnCreate finishes first), calling OnAnimationStart then OnAnimationEnd.
using Android.Animation;
using Android.Content;
using Android.Host;
using Android.Views;

namespace Com.Airbnb.Lottie
{
    public class LottieAnimationView : View
    {
        public LottieAnimationView(Context context) : base(context)
        {
        }

        public void AddAnimatorListener(Animator.IAnimatorListener listener)
        {
            var animator = new Animator();
            AndroidSystem.MainContext.Post(_ =>
            {
                listener.OnAnimationStart(animator);
                listener.OnAnimationEnd(animator);
            }, null);
        }
    }
}
