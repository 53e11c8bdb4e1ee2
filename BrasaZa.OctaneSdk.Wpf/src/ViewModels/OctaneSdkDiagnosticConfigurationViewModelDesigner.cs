/*
 * Supplies design-time data for the diagnostics page. It holds a configuration with only its
 * prefix set and a data source whose members are empty apart from a GPO source with two controls.
 * Commands are left null, so nothing in the designer runs.
 */
namespace BrasaZa.OctaneSdk.Wpf.ViewModels
{
    using BrasaZa.DataSources;
    using BrasaZa.DataSources.Interfaces;
    using BrasaZa.DataSources.Utilities;
    using BrasaZa.OctaneSdk.Wpf.ViewModels.Interfaces;
    using Prism.Commands;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    public class OctaneSdkDiagnosticConfigurationViewModelDesigner : IOctaneSdkDiagnosticConfigurationViewModel
    {
        /// <summary>
        /// Every reader property keeps its default value except GpoDataSource, and PropertyChanged
        /// is never raised.
        /// </summary>
        private class DesignerDiagnosticDataSource : IDiagnosticDataSource, IDataSource, INotifyPropertyChanged
        {
            public DesignerDiagnosticDataSource()
            {
                this.GpoDataSource = new DesignerGpoDataSource();
            }

            public event PropertyChangedEventHandler PropertyChanged;

            public string Hostname { get; }

            public string Nickname { get; set; }

            public string DisplayName { get; }

            public string DataSourceKind { get; }

            public string UniqueId { get; }

            public uint ModelNumber { get; }

            public List<double> TxPowersInDbm { get; }

            public SkuRegion SkuRegion { get; }

            public ReaderDimensionType ReaderDimensionType { get; }

            public IGpoDataSource GpoDataSource { get; }

            private class DesignerGpoDataSource : IGpoDataSource
            {
                public DesignerGpoDataSource()
                {
                    // Two controls, on ports 1 and 2, together with IsGpoAvailable set to true,
                    // give the designer GPO toggles to render.
                    this.GpoControls = new List<IGpoControl>
                    {
                        new DesignerGpoControl(1),
                        new DesignerGpoControl(2)
                    };
                    this.IsGpoAvailable = true;
                }

                public List<IGpoControl> GpoControls { get; }

                public bool IsGpoAvailable { get; }

                private class DesignerGpoControl : IGpoControl
                {
                    public DesignerGpoControl(int port)
                    {
                        this.Port = port;
                    }

                    /// <summary>
                    /// Does nothing and State stays false, so toggling in the designer has no
                    /// effect.
                    /// </summary>
                    public void Toggle(bool enable)
                    {
                    }

                    public bool State { get; }

                    public int Port { get; }
                }
            }
        }

        public OctaneSdkDiagnosticConfigurationViewModelDesigner()
        {
            this.DiagnosticConfiguration = new DiagnosticConfiguration
            {
                Prefix = "GoCougs"
            };

            this.SelectedOctaneSdkDataSource = new DesignerDiagnosticDataSource();
        }

        public string Title => "Diagnostics";

        public DelegateCommand StartRddFddCaptureCommand { get; }

        public DelegateCommand StopRddFddCaptureCommand { get; }

        public DelegateCommand SelectFolderCommand { get; } = null;

        public DelegateCommand SaveCommand { get; }

        public DelegateCommand CancelCommand { get; }

        public DiagnosticConfiguration DiagnosticConfiguration { get; set; }

        public IDiagnosticDataSource SelectedOctaneSdkDataSource { get; set; }

        public bool IsRunning { get; set; }

        /// <summary>
        /// An independent auto-property, not tied to DiagnosticConfiguration.Prefix as it is in the
        /// runtime view model.
        /// </summary>
        public string Prefix { get; set; }

        public DelegateCommand<int?> GpoToggledCommand { get; } = null;
    }
}
