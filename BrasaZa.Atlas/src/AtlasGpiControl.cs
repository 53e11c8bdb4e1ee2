/*
 * Holds one GPI port's trigger settings, derived once from an inventory request. Start and stop
 * triggers whose GPI transition event names this port mark that side enabled, and their
 * transitions set the trigger level. Only the two enabled flags raise PropertyChanged when set;
 * the levels and debounce are plain properties.
 */
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Impinj.Atlas;
using BrasaZa.DataSources.Utilities;

namespace BrasaZa.Atlas
{
    class AtlasGpiControl : IGpiControl
    {
        /// <summary>
        /// These stay null when the request has no trigger list of that kind; otherwise they hold
        /// this port's triggers, possibly none.
        /// </summary>
        readonly global::System.Collections.Generic.List<InventoryStartTrigger> _startTriggers;
        readonly global::System.Collections.Generic.List<InventoryStopTrigger> _stopTriggers;

        public AtlasGpiControl(ushort portNumber, InventoryRequest inventoryRequest)
        {
            this.Port = portNumber;

            // With no start triggers, StartIsEnabled stays false and StartTriggerLevel keeps its
            // default value.
            if (inventoryRequest.StartTriggers != null)
            {
                // Every trigger in the list must carry a GPI transition event, because each one's
                // Gpi is read to match the port.
                _startTriggers = inventoryRequest.StartTriggers.Where(
                        t => t.GpiTransitionEvent.Gpi == portNumber)
                    .ToList();

                if (_startTriggers.Count > 0)
                {
                    StartIsEnabled = true;

                    // Mixed transitions on one port show as Both; a single kind maps HighToLow
                    // to High and any other to Low.
                    var firstTransition = _startTriggers.First().GpiTransitionEvent.Transition;
                    // The transitions count as all the same when none differs from the first. For
                    // example, two triggers on this port, HighToLow and LowToHigh, give Both,
                    // while two HighToLow triggers give High.
                    var allTheSame = _startTriggers.Where(st =>
                        st.GpiTransitionEvent.Transition != firstTransition).Count() == 0;
                    if (!allTheSame)
                    {
                        StartTriggerLevel = GpiTriggerLevel.Both;
                    }
                    else if (firstTransition == GpiTransitionEventTransition.HighToLow)
                    {
                        StartTriggerLevel = GpiTriggerLevel.High;
                    }
                    else
                    {
                        StartTriggerLevel = GpiTriggerLevel.Low;
                    }
                }
            }

            // Stop triggers are handled independently, so a port can be enabled for start, stop,
            // both or neither.
            if (inventoryRequest.StopTriggers != null)
            {
                _stopTriggers = inventoryRequest.StopTriggers.Where(
                        t => t.GpiTransitionEvent.Gpi == portNumber)
                    .ToList();

                if (_stopTriggers.Count > 0)
                {
                    StopIsEnabled = true;

                    // Same mapping as start triggers: mixed gives Both, HighToLow gives High,
                    // otherwise Low.
                    var firstTransition = _stopTriggers.First().GpiTransitionEvent.Transition;
                    var allTheSame = _stopTriggers.Where(st =>
                                         st.GpiTransitionEvent.Transition != firstTransition).Count() == 0;
                    if (!allTheSame)
                    {
                        StopTriggerLevel = GpiTriggerLevel.Both;
                    }
                    else if (firstTransition == GpiTransitionEventTransition.HighToLow)
                    {
                        StopTriggerLevel = GpiTriggerLevel.High;
                    }
                    else
                    {
                        StopTriggerLevel = GpiTriggerLevel.Low;
                    }
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        bool _startIsEnabled;
        public bool StartIsEnabled
        {
            get => _startIsEnabled;
            set
            {
                _startIsEnabled = value;
                // Raised on every set, even when the value is unchanged.
                OnPropertyChanged(nameof(StartIsEnabled));
            }
        }

        bool _stopIsEnabled;

        public bool StopIsEnabled
        {
            get => _stopIsEnabled;
            set
            {
                _stopIsEnabled = value;
                OnPropertyChanged(nameof(StopIsEnabled));
            }
        }

        /// <summary>
        /// Fixed at construction; the configuration gives each control a distinct port from the
        /// schema range.
        /// </summary>
        public ushort Port { get; }

        public GpiTriggerLevel StartTriggerLevel { get; set; }

        public GpiTriggerLevel StopTriggerLevel { get; set; }

        /// <summary>
        /// Not read from the request, so it starts at zero.
        /// </summary>
        public uint DebounceInMs { get; set; }
    }
}
