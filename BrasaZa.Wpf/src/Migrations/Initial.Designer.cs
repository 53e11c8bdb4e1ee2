using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace BrasaZa.Wpf.Migrations
{

    /// <summary>
    /// This class is necessary to generate migrations.
    /// </summary>
    [DbContext(typeof(BrasaZaDbContext))]
    [Migration("20180926180947_Initial")]
    partial class Initial
    {
        /// <summary>
        /// Assemble the model that can be used to generate migrations.
        /// </summary>
        /// <param name="modelBuilder">The model builder</param>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Records the EF Core tooling version the snapshot was built with; it is not a setting
            // of the application.
            modelBuilder
                .HasAnnotation("ProductVersion", "2.1.1-rtm-30846");

            // The entity name, the properties and the seed data here have to stay in step with the
            // Initial migration; EF Core compares this model with the current one to work out the
            // next migration.
            modelBuilder.Entity("BrasaZa.Wpf.StoredSettings", b =>
                {
                    // ValueGeneratedOnAdd lets the database assign Id on insert, which matches the
                    // autoincrement annotation in the migration.
                    b.Property<int>("Id")
                         .ValueGeneratedOnAdd();


                    b.Property<string>("DataDirectory");

                    b.Property<string>("DataSourceSettingsDefaultVersion");

                    b.Property<string>("DataSourceSettingsFilename");

                    b.Property<string>("ProfileExtension");

                    b.Property<string>("ProfileSettingsDirectory");

                    b.Property<string>("SettingsDefaultVersion");

                    b.Property<string>("SettingsDirectory");

                    b.Property<string>("SettingsExtension");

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

                    // Seed data declared with HasData is keyed by Id 1; if a value changes here,
                    // the next migration becomes an update of that row.
                    b.HasData(
                        new
                        {
                            Id = 1,
                            DataDirectory = @"..\Data",
                            DataSourceSettingsDefaultVersion = "1.0.0",
                            DataSourceSettingsFilename = "DataSource.settings",
                            ProfileExtension = ".profile",
                            ProfileSettingsDirectory = "ReaderProfiles",
                            SettingsDefaultVersion = "1.0.0",
                            SettingsDirectory = "Showcases",
                            SettingsExtension = ".json",
                            ToiExportVersion = "1.0.0",
                            ToiExtension = ".toi",
                            ToiSettingsDirectory = "Tois",
                            ToiStorageVersion = "1.0.0",
                            UpdatesChannelPath = "https://artifactory.example/artifactory/libs-release-local/com/vendor/Olympia",
                            UpdatesIntervalCheck = new TimeSpan(1, 0, 0, 0, 0),
                            UpdatesLastCheck = new DateTime(2017, 1, 1, 0, 0, 0, 0),
                            UpdatesPrompt = true
                        }
                    );
                });
#pragma warning restore 612, 618
        }
    }
}
