namespace BrasaZa.DataSources.Utilities
{
    using System.ComponentModel;

    /// <summary>
    /// One input port used as a start and/or stop trigger.
    /// </summary>
    public interface IGpiControl : INotifyPropertyChanged
    {
        ushort Port { get; }

        bool StartIsEnabled { get; set; }

        bool StopIsEnabled { get; set; }

        GpiTriggerLevel StartTriggerLevel { get; set; }

        GpiTriggerLevel StopTriggerLevel { get; set; }

        uint DebounceInMs { get; set; }
    }
}
