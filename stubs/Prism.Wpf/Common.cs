// Stand-in for Prism 6's Prism.Common.MvvmHelpers, written from the calls this program makes.
namespace Prism.Common
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Windows;

    public static class MvvmHelpers
    {
        /// <summary>
        /// Runs the action on the view if it is a T, then on its DataContext (for a WPF element) if that is a T.
        /// </summary>
        public static void ViewAndViewModelAction<T>(object view, Action<T> action) where T : class
        {
            if (view is T viewAsT)
            {
                action(viewAsT);
            }
            if (IsFrameworkElement(view) && DataContextOf(view) is T viewModel)
            {
                action(viewModel);
            }
        }

        /// <summary>
        /// Tells by type name, so a plain view (as in tests without WPF) loads no WPF type.
        /// </summary>
        private static bool IsFrameworkElement(object view)
        {
            for (var type = view?.GetType(); type != null; type = type.BaseType)
            {
                if (type.FullName == "System.Windows.FrameworkElement")
                {
                    return true;
                }
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object DataContextOf(object view) => ((FrameworkElement)view).DataContext;
    }
}
