/*
 * Property-only implementation of ILocationConfigurationViewModel with settable commands and
 * settings and no behaviour.
 */
using Prism.Commands;
using BrasaZa.Location.Wpf.ViewModels;
using BrasaZa.Location.Wpf.ViewModels.Interfaces;

namespace BrasaZa.Location.Wpf.ViewModels
{
	public class LocationConfigurationViewModelDesigner : ILocationConfigurationViewModel
	{
		public DelegateCommand SaveCommand { get; set; }
		public DelegateCommand CancelCommand { get; set; }
		public LocationSettings Settings { get; set; }
	}
}
