/*
 * Describes the current model of the StoredSettings entity, mapped to the Settings table, and the
 * values of its single seeded row. It includes the columns added by AddRddFddParameters,
 * AddEngineeringModeEnabled and PreviewUpdatesChannelPath. Entity Framework Core compares this
 * snapshot with the model built from the context when a new migration is created, and emits
 * operations for any difference. It matches the target model recorded by
 * PreviewUpdatesChannelPath, so both must change together when a migration is added.
 */
using System;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace BrasaZa.Wpf.Migrations
{
    [DbContext(typeof(BrasaZaDbContext))]
    partial class BrasaZaDbContextModelSnapshot : ModelSnapshot
    {
        /// <summary>
        /// BuildModel is the snapshot's counterpart of a migration's BuildTargetModel. What it
        /// records is treated as the state the database already has.
        /// </summary>
        protected override void BuildModel(ModelBuilder modelBuilder)
        {
            modelBuilder
                .HasAnnotation("ProductVersion", "2.2.1-servicing-10028");

            modelBuilder.Entity("BrasaZa.Wpf.StoredSettings", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DataDirectory");

                    b.Property<string>("DataSourceSettingsDefaultVersion");

                    b.Property<string>("DataSourceSettingsFilename");

                    b.Property<TimeSpan>("DiagnosticTempFileRecordLength");

                    // Required bool, seeded below as false, the same value
                    // AddEngineeringModeEnabled writes into row 1.
                    b.Property<bool>("EngineeringModeEnabled");

                    // Nullable string that holds the share path UpdatesChannelPath held before
                    // PreviewUpdatesChannelPath moved it here.
                    b.Property<string>("PreviewUpdatesChannelPath");

                    b.Property<string>("ProfileExtension");

                    b.Property<string>("ProfileSettingsDirectory");

                    b.Property<string>("SettingsDefaultVersion");

                    b.Property<string>("SettingsDirectory");

                    b.Property<string>("SettingsExtension");

                    b.Property<string>("TempDirectory");

                    b.Property<string>("ToiExportVersion");

                    b.Property<string>("ToiExtension");

                    b.Property<string>("ToiSettingsDirectory");

                    b.Property<string>("ToiStorageVersion");

                    b.Property<string>("UpdatesChannelPath");

                    b.Property<TimeSpan>("UpdatesIntervalCheck");

                    b.Property<DateTime>("UpdatesLastCheck");

                    b.Property<bool>("UpdatesPrompt");

                    b.HasKey("Id");

                    b.ToTable("Settings");

                    // Changing any value in this seed and adding a migration yields an UpdateData
                    // on row 1, the pattern ChangeUpdatesChannelPath and PreviewUpdatesChannelPath
                    // follow.
                    b.HasData(
                        new
                        {
                            Id = 1,
                            DataDirectory = @"..\Data",
                            DataSourceSettingsDefaultVersion = "1.0.0",
                            DataSourceSettingsFilename = "DataSource.settings",
                            DiagnosticTempFileRecordLength = new TimeSpan(0, 0, 1, 0, 0),
                            EngineeringModeEnabled = false,
                            PreviewUpdatesChannelPath = @"\\fileserver.example\shares\apps\BrasaZa",
                            ProfileExtension = ".profile",
                            ProfileSettingsDirectory = "ReaderProfiles",
                            SettingsDefaultVersion = "1.0.0",
                            SettingsDirectory = "Showcases",
                            SettingsExtension = ".json",
                            TempDirectory = @"..\Data\Temp",
                            ToiExportVersion = "1.0.0",
                            ToiExtension = ".toi",
                            ToiSettingsDirectory = "Tois",
                            ToiStorageVersion = "1.0.0",
                            UpdatesChannelPath = @"https://brasaza-updates.example",
                            UpdatesIntervalCheck = new TimeSpan(1, 0, 0, 0, 0),
                            UpdatesLastCheck = new DateTime(2017, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            UpdatesPrompt = true
                        });
                });
#pragma warning restore 612, 618
        }
    }
}
