/*
 * Backs an antenna picker dialog shown through a Prism interaction request. When the notification
 * is assigned, its content supplies the reader model, the dimension type and the antenna settings.
 * From these a spacial configuration of sectors and rings is built around the reader's antennas.
 * The sector, ring and all-enable commands toggle enabled flags on that configuration in place. Ok
 * or Cancel records the answer on a confirmation notification and closes the dialog through
 * FinishInteraction. Notification must be set before any toggle command runs, since each command
 * reads the configuration built there.
 */
namespace BrasaZa.OctaneSdk.Wpf.ViewModels
{
    using BrasaZa.DataSources;
    using BrasaZa.OctaneSdk.Wpf.ViewModels.Interfaces;
    using Prism.Commands;
    using Prism.Interactivity.InteractionRequest;
    using Prism.Mvvm;
    using Impinj.OctaneSdk;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class OctaneSdkAntennaPickerViewModel : BindableBase, IOctaneSdkAntennaPickerViewModel, IInteractionRequestAware
    {
        private SpacialAntennaConfiguration _spacialAntennaConfiguration;

        private bool _isTwoDimensional;

        private INotification _notification;

        public OctaneSdkAntennaPickerViewModel()
        {
            this.SectorEnableCommand = new DelegateCommand<int?>(this.SectorEnable);
            this.RingEnableCommand = new DelegateCommand<int?>(this.RingEnable);
            this.AllEnableCommand = new DelegateCommand(this.AllEnable);
            this.OkCommand = new DelegateCommand(this.Ok);
            this.CancelCommand = new DelegateCommand(this.Cancel);
        }

        public DelegateCommand OkCommand { get; }

        private void Ok() => this.CompleteInteraction(true);

        public DelegateCommand CancelCommand { get; }

        public void Cancel() => this.CompleteInteraction(false);

        /// <summary>
        /// Sets Confirmed only when the notification is an IConfirmation, so a plain notification
        /// just closes. FinishInteraction is null until the host assigns it, and the call is
        /// skipped in that case.
        /// </summary>
        private void CompleteInteraction(bool confirm)
        {
            if (this.Notification is IConfirmation confirmation)
            {
                confirmation.Confirmed = confirm;
            }

            this.FinishInteraction?.Invoke();
        }

        public DelegateCommand<int?> SectorEnableCommand { get; }

        /// <summary>
        /// Id 1 names the center sector, and any other id n picks Sectors[n - 2], so id 3 toggles
        /// Sectors[1]. A null parameter does nothing.
        /// </summary>
        private void SectorEnable(int? sectorId)
        {
            if (!sectorId.HasValue)
            {
                return;
            }

            Sector sector;
            if (sectorId.Value == 1)
            {
                sector = this.SpacialAntennaConfiguration.CenterSector;
            }
            else
            {
                var index = sectorId.Value - 2;
                sector = this.SpacialAntennaConfiguration.Sectors[index];
            }
            sector.IsEnabled = !sector.IsEnabled;
        }

        public DelegateCommand<int?> RingEnableCommand { get; }

        /// <summary>
        /// Uses the same numbering as sectors: 1 is the center ring and id n maps to Rings[n - 2],
        /// so id 2 toggles Rings[0].
        /// </summary>
        private void RingEnable(int? ringId)
        {
            if (!ringId.HasValue)
            {
                return;
            }

            Ring ring;
            if (ringId.Value == 1)
            {
                ring = this.SpacialAntennaConfiguration.CenterRing;
            }
            else
            {
                var index = ringId.Value - 2;
                ring = this.SpacialAntennaConfiguration.Rings[index];
            }
            ring.IsEnabled = !ring.IsEnabled;
        }

        public DelegateCommand AllEnableCommand { get; }

        private void AllEnable()
        {
            // Flips the IsEnabled flag of the whole configuration rather than touching each sector
            // or ring directly.
            this.SpacialAntennaConfiguration.IsEnabled = !this.SpacialAntennaConfiguration.IsEnabled;
        }

        public SpacialAntennaConfiguration SpacialAntennaConfiguration
        {
            get => this._spacialAntennaConfiguration;
            set => this.SetProperty(ref this._spacialAntennaConfiguration, value);
        }

        public bool IsTwoDimensional
        {
            get => this._isTwoDimensional;
            set => this.SetProperty(ref this._isTwoDimensional, value);
        }

        public INotification Notification
        {
            get => this._notification;
            // Setting this rebuilds the picker state from the notification content. It raises no
            // change notification for Notification itself.
            set
            {
                this._notification = value;
                this.NotificationSet(this._notification);
            }
        }
        public Action FinishInteraction { get; set; }

        private void NotificationSet(INotification notification)
        {
            // Content must be an AntennaPickerParameters, or the cast throws InvalidCastException.
            var parameters = (AntennaPickerParameters)notification.Content;
            // The numeric model number is cast to the ReaderModel enum, which decides which sector
            // and antenna ids are looked up.
            var readerModel = (ReaderModel)parameters.DataSource.ModelNumber;
            this.IsTwoDimensional = parameters.DataSource.ReaderDimensionType == ReaderDimensionType.TwoDimensions;
            this.SpacialAntennaConfiguration= GenerateSpacialAntennaConfiguration(readerModel, parameters.DataSourceConfig.Content);
        }

        private static SpacialAntennaConfiguration GenerateSpacialAntennaConfiguration(ReaderModel readerModel, Settings settings)
        {
            // Each antenna config from the settings is wrapped once, and sectors and rings share
            // these same OctaneSdkAntenna objects.
            var octaneAntennas = settings.Antennas.AntennaConfigs.Select(a => new OctaneSdkAntenna(a)).ToList();

            var sectors = CreateSpacialSectors(readerModel, octaneAntennas);

            var rings = CreateSpacialRings(readerModel, octaneAntennas);

            return new SpacialAntennaConfiguration(sectors, rings);
        }

        private static IEnumerable<Sector> CreateSpacialSectors(ReaderModel readerModel, List<OctaneSdkAntenna> octaneAntennas)
        {
            var sectorIds = AntennaUtilities.GetAvailableSectors(readerModel);

            return sectorIds.Select(id =>
            {
                var ringAntennaIds = AntennaUtilities.GetAntennaIdsBySector(id, readerModel);
                // First throws InvalidOperationException when an antenna id listed for the sector
                // has no config in the settings. Select is lazy, so these lookups run only when
                // the resulting sequence is enumerated.
                var antennas = ringAntennaIds.Select(antennaId => octaneAntennas.First(a => a.AntennaId == antennaId));

                return new Sector(id, antennas);
            });
        }

        private static IEnumerable<Ring> CreateSpacialRings(ReaderModel readerModel, List<OctaneSdkAntenna> octaneAntennas)
        {
            // Rings are always numbered 1 through 7, whatever the reader model, and each id is
            // passed on as a one-element ushort array.
            var ringIds = Enumerable.Range(1, 7);

            return ringIds.Select(id =>
            {
                var ringAntennaIds = AntennaUtilities.GetAntennaIdsByRing(new[] { (ushort)id }, readerModel);
                var antennas = ringAntennaIds.Select(antennaId => octaneAntennas.First(a => a.AntennaId == antennaId));

                return new Ring(id, antennas);
            });
        }
    }
}
