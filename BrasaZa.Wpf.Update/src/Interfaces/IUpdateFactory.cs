/*
 * Contract whose one method hands out a Squirrel IUpdateManager.
 */
using Squirrel;

namespace BrasaZa.Wpf.Update.Interfaces
{
    public interface IUpdateFactory
    {
        IUpdateManager GetUpdater();
    }
}
