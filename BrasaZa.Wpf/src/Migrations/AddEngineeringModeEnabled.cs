/*
 * Adds a required boolean EngineeringModeEnabled column to the Settings table and writes false
 * into the seeded settings row with Id 1. Up creates the column first, which fills every existing
 * row with the default false. Only then does it update row 1, because an update against a column
 * that does not yet exist would fail. BuildTargetModel records the full StoredSettings entity and
 * its seed row as they stand after Up. Entity Framework Core compares that model with neighbouring
 * models to decide which operations a later change needs.
 */
using System;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace BrasaZa.Wpf.Migrations
{
    [DbContext(typeof(BrasaZaDbContext))]
    [Migration("20190712222651_AddEngineeringModeEnabled")]
    public partial class AddEngineeringModeEnabled : Migration
    {
        /// <summary>
        /// Runs when the database is migrated forward past this step, and the two operations must
        /// stay in this order.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // bool is a value type, so the column is declared not null and existing rows need a
            // default. false agrees with the value the update below writes.
            migrationBuilder.AddColumn<bool>(
                name: "EngineeringModeEnabled",
                table: "Settings",
                nullable: false,
                defaultValue: false);

            // Sets the column on the seeded row explicitly so the stored data matches the seeded
            // settings.
            migrationBuilder.UpdateData(
                table: "Settings",
                keyColumn: "Id",
                keyValue: 1,
                column: "EngineeringModeEnabled",
                value: false);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }

        /// <summary>
        /// The model after this step, with the EngineeringModeEnabled column Up adds and updates.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            modelBuilder
                .HasAnnotation("ProductVersion", "2.2.1-servicing-10028");

            modelBuilder.Entity("BrasaZa.Wpf.StoredSettings", b =>
                {
                    // Id is the key and ValueGeneratedOnAdd lets the database assign it on insert.
                    // The seed row below still supplies 1 itself, because HasData needs explicit
                    // key values.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DataDirectory");

                    b.Property<string>("DataSourceSettingsDefaultVersion");

                    b.Property<string>("DataSourceSettingsFilename");

                    b.Property<TimeSpan>("DiagnosticTempFileRecordLength");

                    // Declared as a non-nullable bool, so Entity Framework Core maps it to a
                    // required column, matching nullable: false in Up.
                    b.Property<bool>("EngineeringModeEnabled");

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

                    // Seed for the settings row. TimeSpan(0, 0, 1, 0, 0) reads as days, hours,
                    // minutes, seconds and milliseconds, so it is one minute, while TimeSpan(1, 0,
                    // 0, 0, 0) is one day.
                    b.HasData(
                        new
                        {
                            Id = 1,
                            DataDirectory = @"..\Data",
                            DataSourceSettingsDefaultVersion = "1.0.0",
                            DataSourceSettingsFilename = "DataSource.settings",
                            DiagnosticTempFileRecordLength = new TimeSpan(0, 0, 1, 0, 0),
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
                            UpdatesChannelPath = @"\\fileserver.example\shares\apps\BrasaZa",
                            UpdatesIntervalCheck = new TimeSpan(1, 0, 0, 0, 0),
                            UpdatesLastCheck = new DateTime(2017, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            UpdatesPrompt = true
                        });
                });
        }
    }
}
