/*
 * Gives the regulatory configuration view a design-time data context through the same interface as
 * the runtime view model. It has no constructor and only auto-properties, so every member keeps
 * its default value: references and commands are null, and EngineeringModeEnabled is false.
 */
using BrasaZa.OctaneSdk.Regulatory;
using BrasaZa.OctaneSdk.Regulatory.Interfaces;
using BrasaZa.OctaneSdk.Wpf.ViewModels.Interfaces;
using Prism.Commands;
 
namespace BrasaZa.OctaneSdk.Wpf.ViewModels
{
    public class OctaneSdkRegulatoryConfigurationViewModelDesigner
        : IOctaneSdkRegulatoryConfigurationViewModel
    {
        public string Title { get; }
        public RegulatorySettings RegulatorySettings { get; set; }
        public DelegateCommand StartCommand { get; }
        public DelegateCommand StopCommand { get; }
        public EngineeringCredentials EngineeringCredentials { get; set; }
        public DelegateCommand EnableEngineeringModeCommand { get; }
        public bool EngineeringModeEnabled { get; set; }
        public IOctaneRegulatoryDataSource SelectedDataSource { get; set; }
    }
}
