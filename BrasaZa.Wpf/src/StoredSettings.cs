/*
 * Entity for the single row of the settings table. Id is the key, and the four SemVersion
 * properties are stored as text through conversions set up in BrasaZaDbContext.
 */
using Semver;
using System;

namespace BrasaZa.Wpf
{
	class StoredSettings
	{
		public int Id { get; set; }

		public string UpdatesChannelPath { get; set; }
		public string PreviewUpdatesChannelPath { get; set; }

		public bool UpdatesPrompt { get; set; }
		public TimeSpan UpdatesIntervalCheck { get; set; }
		/// <summary>
		/// Stored without a time zone; BrasaZaSettings labels it local when it is read.
		/// </summary>
		public DateTime UpdatesLastCheck { get; set; }

		/// <summary>
		/// Relative path that BrasaZaSettings joins to the assembly folder; the directory
		/// properties below are joined beneath it.
		/// </summary>
		public string DataDirectory { get; set; }
		public string ProfileSettingsDirectory { get; set; }
		public string ProfileExtension { get; set; }
		public string DataSourceSettingsFilename { get; set; }
		public string SettingsDirectory { get; set; }
		public string SettingsExtension { get; set; }

		public SemVersion DataSourceSettingsDefaultVersion { get; set; }
		public SemVersion SettingsDefaultVersion { get; set; }

		public string ToiSettingsDirectory { get; set; }
		public string ToiExtension { get; set; }
		public SemVersion ToiStorageVersion { get; set; }
		public SemVersion ToiExportVersion { get; set; }

		public string TempDirectory { get; set; }
		public TimeSpan DiagnosticTempFileRecordLength { get; set; }


		public bool EngineeringModeEnabled { get; set; }
	};
};
