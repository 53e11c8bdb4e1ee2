/*
 * Exposes the reader's GPO ports as a list of controls. GPO is reported unavailable while the
 * antenna hub is enabled. The list is built on first read and the same instance is returned
 * afterward.
 */
using System.Collections.Generic;
using BrasaZa.OctaneSdk.Interfaces;

namespace BrasaZa.OctaneSdk {
    using DataSources.Utilities;

    public class OctaneSdkGpoControl : IGpoDataSource {
        private readonly IOctaneReader _octaneReader;

        private List<IGpoControl> _gpoControls;

        public OctaneSdkGpoControl(IOctaneReader octaneReader) {
            _octaneReader = octaneReader ?? throw new System.ArgumentNullException(nameof(octaneReader));
        }

        #region IGpoDataSource Members

        public bool IsGpoAvailable => !_octaneReader.AntennaHubEnabled;

        #endregion

        #region IGpoControl Members

        public List<IGpoControl> GpoControls {
            get {
                if (_gpoControls != null)
                    return _gpoControls;

                _gpoControls = new List<IGpoControl>();

                // Ports are numbered from 1, so a count of 4 yields ports 1 to 4 and a count of 0
                // yields an empty list.
                for (ushort portNumber = 1; portNumber <= _octaneReader.GpoPortCount; portNumber++) {
                    var gpoControl = new OctaneGpoControl(_octaneReader, portNumber);
                    _gpoControls.Add(gpoControl);
                }

                return _gpoControls;
            }
        }

        #endregion
    }
}
