/*
 * Entity Framework Core context over a SQLite file that holds a single settings row. The database
 * lives in a Data folder one level above the executing assembly, which is created on demand, and
 * each semantic version column is stored as text. The model seeds the default row that
 * BrasaZaSettings loads at startup.
 */
using Microsoft.EntityFrameworkCore;
using System.IO;
using System.Reflection;

namespace BrasaZa.Wpf
{
	class BrasaZaDbContext : DbContext
	{
		/// <summary>
		/// Relative to the assembly folder: with the assembly in X\bin the database goes in
		/// X\bin\..\Data, that is X\Data. The seed row stores this same relative string.
		/// </summary>
		const string DataDirectory = @"..\Data";

		public DbSet<StoredSettings> Settings { get; set; }

		protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
		{
			var assemblyd = Assembly.GetExecutingAssembly();

			var baseDirectory = Path.Combine(Path.GetDirectoryName(assemblyd.Location), DataDirectory);
			// Created first so SQLite can create the database file inside it; an existing folder
			// is left as it is.
			Directory.CreateDirectory(baseDirectory);

			var sqlitePath = Path.Combine(baseDirectory, "BrasaZaSettings.db");

			optionsBuilder.UseSqlite($"Data Source={sqlitePath}");
		}

		/// <summary>
		/// SemVersion has no column type of its own; each version is stored as its string form and
		/// parsed back (strictly, with the parser's default length limit written out, since an
		/// expression tree takes no optional arguments).
		/// </summary>
		protected override void OnModelCreating(ModelBuilder modelBuilder)
		{
			// The seed value new SemVersion(1) is written as "1.0.0", which strict parsing reads
			// back; a stored string that is not a strict full version makes loading throw.
			modelBuilder.Entity<StoredSettings>().Property(s => s.DataSourceSettingsDefaultVersion).HasConversion(
				v => v.ToString(),
				v => Semver.SemVersion.Parse(v, Semver.SemVersionStyles.Strict, 1024));

			modelBuilder.Entity<StoredSettings>().Property(s => s.SettingsDefaultVersion).HasConversion(
				v => v.ToString(),
				v => Semver.SemVersion.Parse(v, Semver.SemVersionStyles.Strict, 1024));

			modelBuilder.Entity<StoredSettings>().Property(s => s.ToiExportVersion).HasConversion(
				v => v.ToString(),
				v => Semver.SemVersion.Parse(v, Semver.SemVersionStyles.Strict, 1024));

			modelBuilder.Entity<StoredSettings>().Property(s => s.ToiStorageVersion).HasConversion(
				v => v.ToString(),
				v => Semver.SemVersion.Parse(v, Semver.SemVersionStyles.Strict, 1024));

			// Seed row read by BrasaZaSettings through First(); without it startup finds no
			// settings.
			modelBuilder.Entity<StoredSettings>().HasData
				(
					new StoredSettings()
					{
						Id = 1,
						DataDirectory = DataDirectory,
						DataSourceSettingsDefaultVersion = new Semver.SemVersion(1),
						DataSourceSettingsFilename = "DataSource.settings",
						PreviewUpdatesChannelPath = @"\\fileserver.example\shares\apps\BrasaZa",
						ProfileExtension = ".profile",
						ProfileSettingsDirectory = @"ReaderProfiles",
						SettingsDefaultVersion = new Semver.SemVersion(1),
						SettingsDirectory = @"Showcases",
						SettingsExtension = ".json",
						ToiExportVersion = new Semver.SemVersion(1),
						ToiExtension = ".toi",
						ToiStorageVersion = new Semver.SemVersion(1),
						ToiSettingsDirectory = @"Tois",
						UpdatesChannelPath = @"https://updates.example",
						UpdatesIntervalCheck = System.TimeSpan.FromDays(1),
						UpdatesLastCheck = new System.DateTime(2017, 1, 1),
						UpdatesPrompt = true,
						TempDirectory = Path.Combine(DataDirectory, "Temp"),
						DiagnosticTempFileRecordLength = System.TimeSpan.FromMinutes(1),
						EngineeringModeEnabled  = false
					}
				);
		}
	}
}
