/*
 * Declares the contract for an antenna picker view model: an editable spatial antenna
 * configuration, a two-dimensional flag, and commands that enable sectors, rings or all antennas,
 * plus a confirming Ok command.
 */
using System.ComponentModel.DataAnnotations;

using Impinj.OctaneSdk;

using BrasaZa.DataSources;
using BrasaZa.DataSources.Utilities;
using BrasaZa.Inventory.Interfaces;

using Prism.Commands;
using Prism.Interactivity.InteractionRequest;

namespace BrasaZa.OctaneSdk.Wpf.ViewModels.Interfaces
{
    public interface IOctaneSdkAntennaPickerViewModel
    {

        #region Properties

        SpacialAntennaConfiguration SpacialAntennaConfiguration { get; set; }

        bool IsTwoDimensional { get; set; }

        #endregion


        #region Commands

        /// <summary>
        /// The nullable int argument lets a binding pass a number or no value at all.
        /// </summary>
        DelegateCommand<int?> SectorEnableCommand { get; }

        DelegateCommand<int?> RingEnableCommand { get; }

        DelegateCommand AllEnableCommand { get; }

        DelegateCommand OkCommand { get; }

        #endregion

    }
}
