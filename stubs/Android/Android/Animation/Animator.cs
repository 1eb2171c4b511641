// Stand-in for Android.Animation.Animator and Animator.IAnimatorListener (Mono.Android).
namespace Android.Animation
{
    /// <summary>
    /// Here the class has no members and an internal constructor, unlike Mono.Android's abstract
    /// Animator, which apps can subclass and which offers Start and Cancel.
    /// </summary>
    public class Animator : Java.Lang.Object
    {
        internal Animator()
        {
        }

        public interface IAnimatorListener
        {
            void OnAnimationCancel(Animator animation);

            void OnAnimationEnd(Animator animation);

            void OnAnimationRepeat(Animator animation);

            void OnAnimationStart(Animator animation);
        }
    }
}
