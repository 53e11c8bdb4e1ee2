/*
 * Adds a nullable string PreviewUpdatesChannelPath column to Settings and, for the seeded row with
 * Id 1, writes into it the share path UpdatesChannelPath held. It then points UpdatesChannelPath
 * at a web address. Up must add the column before the first UpdateData can write it, and the two
 * updates do not depend on each other. Down drops the new column and puts the share path back into
 * UpdatesChannelPath, matching what ChangeUpdatesChannelPath's Up wrote. BuildTargetModel equals
 * BrasaZaDbContextModelSnapshot, so the current model corresponds to this step.
 */
using System;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace BrasaZa.Wpf.Migrations
{
    [DbContext(typeof(BrasaZaDbContext))]
    [Migration("20200203210935_PreviewUpdatesChannelPath")]
    public partial class PreviewUpdatesChannelPath : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // A nullable string, so existing rows start as null and no default value is needed.
            migrationBuilder.AddColumn<string>(
                name: "PreviewUpdatesChannelPath",
                table: "Settings",
                nullable: true);

            // Writes into the new column for row 1 the same share path ChangeUpdatesChannelPath
            // stored in UpdatesChannelPath.
            migrationBuilder.UpdateData(
                table: "Settings",
                keyColumn: "Id",
                keyValue: 1,
                column: "PreviewUpdatesChannelPath",
                value: @"\\fileserver.example\shares\apps\BrasaZa");

            // Replaces the main channel path for row 1 with the value the snapshot seed records.
            migrationBuilder.UpdateData(
                table: "Settings",
                keyColumn: "Id",
                keyValue: 1,
                column: "UpdatesChannelPath",
                value: @"https://brasaza-updates.example");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any preview path stored in it, for every row.
            migrationBuilder.DropColumn(
                name: "PreviewUpdatesChannelPath",
                table: "Settings");

            // Restores the share path ChangeUpdatesChannelPath's Up wrote, so row 1 matches the
            // model before this step.
            migrationBuilder.UpdateData(
                table: "Settings",
                keyColumn: "Id",
                keyValue: 1,
                column: "UpdatesChannelPath",
                value: @"\\fileserver.example\shares\apps\BrasaZa");
        }

        protected override void BuildTargetModel(ModelBuilder modelBuilder)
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

                    // Present because AddEngineeringModeEnabled added it earlier. This migration
                    // issues no operation for it.
                    b.Property<bool>("EngineeringModeEnabled");

                    // New in this model, and its addition relative to the previous model is what
                    // Up's AddColumn and Down's DropColumn reflect.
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

                    // Both channel paths seeded here equal the values Up writes to row 1. If they
                    // differed, the next scaffolded migration would see a seed change and emit
                    // another UpdateData.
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
        }
    }
}
