using System;

namespace BrasaZa.OctaneSdk.Diagnostics.Interfaces
{
  /// <summary>
  /// Supplies where temporary diagnostic files live and how long each one records.
  /// </summary>
  public interface IOctaneDiagnosticsSettings
  {
    /// <summary>
    /// In memory directory to store temporary diagnostic files.
    /// </summary>
    string DiagnosticTempDirectory { get; }

    /// <summary>
    /// Diagnostics file record period.  Time value will be rounded to the upper second.
    /// </summary>
    TimeSpan DiagnosticTempFileRecordLength { get; }
  }
}
