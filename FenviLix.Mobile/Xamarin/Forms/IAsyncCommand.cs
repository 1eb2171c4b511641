/*
 * An ICommand whose execution can also be awaited through ExecuteAsync.
 */
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public interface IAsyncCommand : ICommand
    {
        Task ExecuteAsync(object args);
    }
}
