/*
 * Contract for a single awaitable update check yielding no value.
 */
using System.Threading.Tasks;

namespace BrasaZa.Wpf.Update.Interfaces
{
    public interface IAutoUpdateChecker
    {
        Task CheckForScheduledUpdate();
    }
}
