/*
 * Builds one GPI control for each GPI entry in the reader settings, and all of them edit those
 * same settings. GPI counts as supported only when at least one such control exists.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Impinj.OctaneSdk;
using BrasaZa.DataSources.Utilities;

namespace BrasaZa.OctaneSdk {
    public class OctaneSdkGpiConfiguration : IGpiConfiguration
    {
        public OctaneSdkGpiConfiguration(Settings settings)
        {
            var controls = settings.Gpis.Cast<GpiConfig>()
                .Select(g => new OctaneSdkGpiControl(g.PortNumber, settings));
            GpiControls = new ObservableCollection<IGpiControl>(controls);
        }

        public ObservableCollection<IGpiControl> GpiControls { get; }

        public bool SupportsGpi => GpiControls.Any();
    }
}
