/*
 * Lets a UI choose whether one GPI port triggers the reader's automatic start or stop. Each change
 * is written directly into the GpiConfig, AutoStart and AutoStop objects of the Settings passed to
 * the constructor. AutoStart and AutoStop each name a single port, so controls for different ports
 * share them. The constructor seeds this control's flags and trigger levels from whatever those
 * settings currently point at. Every setter then raises PropertyChanged under its own name.
 */
using Impinj.OctaneSdk;
using BrasaZa.DataSources.Utilities;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BrasaZa.OctaneSdk
{
    internal class OctaneSdkGpiControl : IGpiControl, INotifyPropertyChanged
    {
        private readonly GpiConfig _gpiConfig;
        private readonly AutoStartConfig _autoStartConfig;
        private readonly AutoStopConfig _autoStopConfig;

        private bool _startIsEnabled;
        private bool _stopIsEnabled;

        private GpiTriggerLevel _startTriggerLevel;
        private GpiTriggerLevel _stopTriggerLevel;

        public OctaneSdkGpiControl(ushort portNumber, Settings settings)
        {
            _gpiConfig = settings.Gpis.GetGpi(portNumber);
            _autoStartConfig = settings.AutoStart;
            _autoStopConfig = settings.AutoStop;

            // The start flag and level are seeded only when auto start already targets this port
            // in GPI-trigger mode. Otherwise the flag stays false and the level keeps the enum
            // default.
            if (portNumber == _autoStartConfig.GpiPortNumber &&
                _autoStartConfig.Mode == AutoStartMode.GpiTrigger)
            {
                _startIsEnabled = true;
                // A GpiLevel of true maps to High and false maps to Low, the same mapping the
                // setters use in reverse.
                _startTriggerLevel = _autoStartConfig.GpiLevel ? GpiTriggerLevel.High : GpiTriggerLevel.Low;
            }

            if (portNumber == _autoStopConfig.GpiPortNumber
                && _autoStopConfig.Mode == AutoStopMode.GpiTrigger)
            {
                _stopIsEnabled = true;
                _stopTriggerLevel = _autoStopConfig.GpiLevel ? GpiTriggerLevel.High : GpiTriggerLevel.Low;
            }
        }

        public bool StartIsEnabled
        {
            get => _startIsEnabled;
            set
            {
                _startIsEnabled = value;
                if (value)
                {
                    // Enabling points the single auto-start setting at this port with the stored
                    // level and no first delay. It also enables the GPI so the reader watches it.
                    _autoStartConfig.GpiPortNumber = Port;
                    _autoStartConfig.Mode = AutoStartMode.GpiTrigger;
                    _autoStartConfig.FirstDelayInMs = 0;
                    _autoStartConfig.GpiLevel = StartTriggerLevel == GpiTriggerLevel.High;
                    _gpiConfig.IsEnabled = true;
                }
                else
                {
                    // Don't disable unless we are turning off auto start. Could be on for future auto stop.
                    if (_autoStartConfig.GpiPortNumber == Port)
                    {
                        // These fields are reset only if auto start still targets this port, so
                        // another port's trigger is never cleared from here. Port 0 together with
                        // mode None marks auto start as unused.
                        _autoStartConfig.GpiLevel = false;
                        _autoStartConfig.GpiPortNumber = 0;
                        _autoStartConfig.Mode = AutoStartMode.None;
                    }

                    // Don't turn off if auto stop will look at it in the future.
                    if (StopIsEnabled == false)
                    {
                        _gpiConfig.IsEnabled = false;
                    }
                }

                // CallerMemberName fills in "StartIsEnabled" as the property name.
                OnPropertyChanged();
            }
        }

        public bool StopIsEnabled
        {
            get => _stopIsEnabled;
            set
            {
                // Works like StartIsEnabled but for the auto-stop setting. No delay field is
                // touched.
                _stopIsEnabled = value;
                if (value)
                {
                    _autoStopConfig.GpiPortNumber = Port;
                    _autoStopConfig.Mode = AutoStopMode.GpiTrigger;
                    _autoStopConfig.GpiLevel = StopTriggerLevel == GpiTriggerLevel.High;
                    _gpiConfig.IsEnabled = true;
                }
                else
                {
                    // Don't disable unless we are turning off auto stop. Could be on for future auto start.
                    if (_autoStopConfig.GpiPortNumber == Port)
                    {
                        // Reset only while auto stop still targets this port, for the same reason
                        // as on the start side.
                        _autoStopConfig.GpiLevel = false;
                        _autoStopConfig.GpiPortNumber = 0;
                        _autoStopConfig.Mode = AutoStopMode.None;
                    }

                    // Don't turn off if auto start will look at it in the future.
                    if (StartIsEnabled == false)
                    {
                        _gpiConfig.IsEnabled = false;
                    }
                }

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Reads the port number from the GpiConfig that the constructor looked up by port number.
        /// </summary>
        public ushort Port => _gpiConfig.PortNumber;

        public GpiTriggerLevel StartTriggerLevel
        {
            get => _startTriggerLevel;
            set
            {
                _startTriggerLevel = value;
                // The level reaches the settings only while this port owns the enabled start
                // trigger. Otherwise it is just stored until StartIsEnabled is next set to true,
                // which reads it.
                if (_autoStartConfig.GpiPortNumber == Port && StartIsEnabled)
                {
                    _autoStartConfig.GpiLevel = value == GpiTriggerLevel.High;
                }
                OnPropertyChanged();
            }
        }

        public GpiTriggerLevel StopTriggerLevel
        {
            get => _stopTriggerLevel;
            set
            {
                _stopTriggerLevel = value;
                // Same rule as StartTriggerLevel, applied to the auto-stop trigger.
                if (_autoStopConfig.GpiPortNumber == Port && StopIsEnabled)
                {
                    _autoStopConfig.GpiLevel = value == GpiTriggerLevel.High;
                }
                OnPropertyChanged();
            }
        }

        public uint DebounceInMs
        {
            get => _gpiConfig.DebounceInMs;
            // Passes straight through to GpiConfig and raises no PropertyChanged.
            set => _gpiConfig.DebounceInMs = value;
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
