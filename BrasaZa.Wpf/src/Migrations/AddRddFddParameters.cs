/*
 * Adds two settings columns, a required TimeSpan DiagnosticTempFileRecordLength and an optional
 * string TempDirectory, and fills both in the seeded settings row with Id 1. Up creates the
 * columns before UpdateData writes them. Down drops the same two columns, which also discards
 * whatever row 1 held in them. BuildTargetModel describes the StoredSettings entity and its seed
 * row after Up, and its seed values for the two new columns are exactly the ones Up writes.
 */
using System;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace BrasaZa.Wpf.Migrations
{
    [DbContext(typeof(BrasaZaDbContext))]
    [Migration("20181107223746_AddRddFddParameters")]
    public partial class AddRddFddParameters : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // TimeSpan is a value type, so the column is not null. Existing rows get a zero-length
            // span until the update below replaces row 1's value.
            migrationBuilder.AddColumn<TimeSpan>(
                name: "DiagnosticTempFileRecordLength",
                table: "Settings",
                nullable: false,
                defaultValue: new TimeSpan(0, 0, 0, 0, 0));

            // string is a reference type, so the column is nullable and existing rows are left
            // null without needing a default.
            migrationBuilder.AddColumn<string>(
                name: "TempDirectory",
                table: "Settings",
                nullable: true);

            // Writes both new columns of row 1 in one operation. The columns and values arrays
            // pair by position, so the one-minute TimeSpan(0, 0, 1, 0, 0) goes to
            // DiagnosticTempFileRecordLength and the relative path goes to TempDirectory.
            // Reordering one array without the other would swap the values.
            migrationBuilder.UpdateData(
                table: "Settings",
                keyColumn: "Id",
                keyValue: 1,
                columns: new[] { "DiagnosticTempFileRecordLength", "TempDirectory" },
                values: new object[] { new TimeSpan(0, 0, 1, 0, 0), @"..\Data\Temp" });
        }

        /// <summary>
        /// Reverses Up by removing the columns. No data update is needed first because the stored
        /// values go with the columns.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "DiagnosticTempFileRecordLength",
                table: "Settings");

            migrationBuilder.DropColumn(
                name: "TempDirectory",
                table: "Settings");
        }

        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            modelBuilder
                .HasAnnotation("ProductVersion", "2.1.4-rtm-31024");

            modelBuilder.Entity("BrasaZa.Wpf.StoredSettings", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DataDirectory");

                    b.Property<string>("DataSourceSettingsDefaultVersion");

                    b.Property<string>("DataSourceSettingsFilename");

                    // New in this model together with TempDirectory. The difference from the
                    // previous model is what Up and Down express as column operations.
                    b.Property<TimeSpan>("DiagnosticTempFileRecordLength");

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

                    // The UpdatesChannelPath seeded here is the value ChangeUpdatesChannelPath
                    // later replaces in its Up and writes back in its Down.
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
                            UpdatesChannelPath = "https://artifacts.example/releases/brasaza",
                            UpdatesIntervalCheck = new TimeSpan(1, 0, 0, 0, 0),
                            UpdatesLastCheck = new DateTime(2017, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified),
                            UpdatesPrompt = true
                        });
                });
        }
    }
}
