// Stand-in for Prism 6's Prism.Mvvm.ViewModelLocator (WPF), written from the views of this program that set
// prism:ViewModelLocator.AutoWireViewModel="True".
namespace Prism.Mvvm
{
    using System;
    using System.ComponentModel;
    using System.Windows;

    /// <summary>
    /// AutoWireViewModel sets a view's DataContext at once (while InitializeComponent runs, since code-behinds
    /// read it right after) to its view model: X.Views.FooView gives X.ViewModels.FooViewModel in the view's
    /// assembly, made by the factory (the container, set by the bootstrapper). No such type: DataContext is left.
    /// </summary>
    public static class ViewModelLocator
    {
        private static Func<Type, object> _viewModelFactory = Activator.CreateInstance;

        public static readonly DependencyProperty AutoWireViewModelProperty = DependencyProperty.RegisterAttached(
            "AutoWireViewModel", typeof(bool), typeof(ViewModelLocator), new PropertyMetadata(false, AutoWireViewModelChanged));

        public static bool GetAutoWireViewModel(DependencyObject obj) => (bool)obj.GetValue(AutoWireViewModelProperty);

        public static void SetAutoWireViewModel(DependencyObject obj, bool value) => obj.SetValue(AutoWireViewModelProperty, value);

        public static void SetDefaultViewModelFactory(Func<Type, object> viewModelFactory) => _viewModelFactory = viewModelFactory;

        private static void AutoWireViewModelChanged(DependencyObject view, DependencyPropertyChangedEventArgs e)
        {
            if (!(bool)e.NewValue || !(view is FrameworkElement element) || DesignerProperties.GetIsInDesignMode(view))
            {
                return;
            }
            var viewName = view.GetType().FullName.Replace(".Views.", ".ViewModels.");
            var viewModelType = view.GetType().Assembly.GetType(viewName + (viewName.EndsWith("View") ? "Model" : "ViewModel"));
            if (viewModelType != null)
            {
                element.DataContext = _viewModelFactory(viewModelType);
            }
        }
    }
}
