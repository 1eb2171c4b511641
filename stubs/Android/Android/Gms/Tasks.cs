// Stand-in for Google Play services Tasks (Android.Gms.Tasks.Task, IOnSuccessListener): a task already done with
// its result; success listeners are called on the main thread, after the caller returns.
using Android.Host;

namespace Android.Gms.Tasks
{
    public interface IOnSuccessListener
    {
        void OnSuccess(Java.Lang.Object result);
    }

    public class Task : Java.Lang.Object
    {
        private readonly Java.Lang.Object result;

        internal Task(Java.Lang.Object result) => this.result = result;

        public Task AddOnSuccessListener(IOnSuccessListener listener)
        {
            AndroidSystem.MainContext.Post(_ => listener.OnSuccess(result), null);
            return this;
        }
    }
}
