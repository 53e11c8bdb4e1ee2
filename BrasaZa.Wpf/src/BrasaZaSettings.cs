/*
 * Serves every application setting from one row of the SQLite settings database, behind the
 * interfaces the container hands to modules. The constructor migrates the database and loads the
 * row once. Getters read that cached row, and each setter writes it back at once through the same
 * long-lived context. Directory settings are joined to the assembly folder, except the diagnostic
 * temp directory. Dispose saves once more and closes the context.
 */
using BrasaZa.Wpf.Update;
using BrasaZa.Wpf.Update.Interfaces;
using BrasaZa.Wpf.Update.Models;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BrasaZa.Configuration.Interfaces;
using BrasaZa.DataSources.Interfaces;
using BrasaZa.OctaneSdk.Diagnostics.Interfaces;
using BrasaZa.Toi.Interfaces;
using BrasaZa.UI.Infrastructure.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace BrasaZa.Wpf
{
	class BrasaZaSettings :
		IUpdateSettings,
		IPresetProfileSettings,
		IDataSourceStorageSettings,
		ISettingsPathInfo,
		IToiStorageSettings,
		IToiSettings,
		IDisposable,
		IOctaneDiagnosticsSettings,
		IEngineeringModeSettings
	{
		readonly BrasaZaDbContext _dbContext;
		readonly StoredSettings _appSettings;

		/// <summary>
		/// Folder of the executing assembly, used as the base for the stored relative data paths.
		/// </summary>
		private string RootDirectory { get; } = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

		public BrasaZaSettings()
		{
			// Computed once at construction; UpdateChannel does not change afterwards.
			UpdateChannel = UpdateHelpers.GetUpdateChannelType();

			_dbContext = new BrasaZaDbContext();
			// Migrate creates the database or applies pending migrations, which carry the seed
			// row, before First reads it; First throws if the table is empty.
			_dbContext.Database.Migrate();
			_appSettings = _dbContext.Settings.First();
		}

		public UpdateChannelType UpdateChannel { get; }

		public string UpdateChannelPath
		{
			get
			{
				// A non-default channel reads from the preview path and the default channel from
				// the regular path; both append "/" and the channel's enum name, so the default
				// value's name is appended too.
				if (UpdateChannel != default(UpdateChannelType))
				{
					return _appSettings.PreviewUpdatesChannelPath + "/" + UpdateChannel;
				}
				return _appSettings.UpdatesChannelPath + "/" + UpdateChannel;
			}
		}

		public bool PromptForUpdates
		{
			get
			{
				return _appSettings.UpdatesPrompt;
			}

			set
			{
				_appSettings.UpdatesPrompt = value;
				// Each setter saves immediately, so a change persists even if Dispose never runs.
				_dbContext.SaveChanges();
			}
		}

		public TimeSpan UpdateCheckInterval
		{
			get
			{
				return _appSettings.UpdatesIntervalCheck;
			}

			set
			{
				_appSettings.UpdatesIntervalCheck = value;
				_dbContext.SaveChanges();
			}
		}

		public DateTime LastUpdateCheck
		{
			get
			{
				// The stored value is labelled local without converting its clock time.
				return DateTime.SpecifyKind(_appSettings.UpdatesLastCheck, DateTimeKind.Local);
			}

			set
			{
				_appSettings.UpdatesLastCheck = value;
				_dbContext.SaveChanges();
			}
		}

		public string ProfileExtension
		{
			get
			{
				return _appSettings.ProfileExtension;
			}
		}

		public string DataSourceSettingsLocation
		{
			get
			{
				// With the seeded values "..\Data" and "ReaderProfiles", this gives <assembly
				// folder>\..\Data\ReaderProfiles.
				return Path.Combine(RootDirectory, _appSettings.DataDirectory, _appSettings.ProfileSettingsDirectory);
			}
		}

		public string DataSourceSettingsFilename
		{
			get
			{
				return _appSettings.DataSourceSettingsFilename;
			}
		}
		public string SettingsLocation
		{
			get
			{
				return Path.Combine(RootDirectory, _appSettings.DataDirectory, _appSettings.SettingsDirectory);
			}
		}

		public string SettingsExtension
		{
			get
			{
				return _appSettings.SettingsExtension;
			}
		}

		public Semver.SemVersion SettingsDefaultVersion
		{
			get
			{
				return _appSettings.SettingsDefaultVersion;
			}
		}

		public Semver.SemVersion DataSourceSettingsDefaultVersion
		{
			get
			{
				return _appSettings.DataSourceSettingsDefaultVersion;
			}
		}

		public string ToiStorageLocation
		{
			get
			{
				return Path.Combine(RootDirectory, _appSettings.DataDirectory, _appSettings.ToiSettingsDirectory);
			}
		}

		public string ToiFileExtension
		{
			get
			{
				return _appSettings.ToiExtension;
			}
		}

		public Semver.SemVersion ToiStorageDefaultVersion
		{
			get
			{
				return _appSettings.ToiStorageVersion;
			}
		}

		public Semver.SemVersion ToiExportDefaultVersion
		{
			get
			{
				return _appSettings.ToiExportVersion;
			}
		}

		public void Dispose()
		{
			// Saves any pending change before disposing the context that all setters share.
			_dbContext.SaveChanges();
			_dbContext.Dispose();
		}

		public string DiagnosticTempDirectory
		{
			get
			{
				// Not joined to RootDirectory: with the seeded "..\Data\Temp" this resolves to
				// ..\Data\Temp\DiagTemp relative to the process's current directory.
				return Path.Combine(_appSettings.TempDirectory, "DiagTemp");
			}
		}
		public TimeSpan DiagnosticTempFileRecordLength
		{
			get
			{
				return _appSettings.DiagnosticTempFileRecordLength;
			}
			set
			{
				_appSettings.DiagnosticTempFileRecordLength = value;
				_dbContext.SaveChanges();
			}
		}

		public bool EngineeringModeEnabled
		{
			get
			{
				return _appSettings.EngineeringModeEnabled;
			}

			set
			{
				_appSettings.EngineeringModeEnabled = value;
				_dbContext.SaveChanges();
			}
		}
	}
}
