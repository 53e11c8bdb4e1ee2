/*
 * Gives the antenna picker view design-time data: the interface's members with no behavior,
 * commands left null and a two-dimensional layout by default.
 */
namespace BrasaZa.OctaneSdk.Wpf.ViewModels
{
    using BrasaZa.DataSources;
    using BrasaZa.OctaneSdk.Wpf.ViewModels.Interfaces;
    using Prism.Commands;
    using Prism.Interactivity.InteractionRequest;
    using System.Runtime.CompilerServices;

    public class OctaneSdkAntennaPickerViewModelDesigner : IOctaneSdkAntennaPickerViewModel
    {
        public SpacialAntennaConfiguration SpacialAntennaConfiguration { get; set; }

        /// <summary>
        /// Defaults to true so the designer shows the two-dimensional layout.
        /// </summary>
        public bool IsTwoDimensional { get; set; } = true;

        public DelegateCommand<int?> SectorEnableCommand { get; }

        public DelegateCommand<int?> RingEnableCommand { get; }

        public DelegateCommand AllEnableCommand { get; }

        public DelegateCommand OkCommand { get; }
    }
}
