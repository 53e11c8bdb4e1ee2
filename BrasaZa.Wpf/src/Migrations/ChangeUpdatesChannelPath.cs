/*
 * Switches the UpdatesChannelPath stored in the seeded settings row with Id 1 from a web address
 * to a network share path, without changing the table's shape. Up and Down each issue a single
 * UpdateData on the same row and column. Down writes back exactly the value seeded by
 * AddRddFddParameters, so applying and then reverting leaves row 1 as it was. BuildTargetModel
 * lists the same properties as that earlier model and differs only in the seeded
 * UpdatesChannelPath.
 */
using System;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace BrasaZa.Wpf.Migrations
{
    [DbContext(typeof(BrasaZaDbContext))]
    [Migration("20190110192718_ChangeUpdatesChannelPath")]
    public partial class ChangeUpdatesChannelPath : Migration
    {
        /// <summary>
        /// Only the row keyed 1 is touched, so any other rows keep whatever path they store.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.UpdateData(
                table: "Settings",
                keyColumn: "Id",
                keyValue: 1,
                column: "UpdatesChannelPath",
                value: @"\\fileserver.example\shares\apps\BrasaZa");
        }

        /// <summary>
        /// The restored value must equal the previous model's seed, or the database and the seed
        /// data would disagree after a round trip.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.UpdateData(
                table: "Settings",
                keyColumn: "Id",
                keyValue: 1,
                column: "UpdatesChannelPath",
                value: "https://artifacts.example/releases/brasaza");
        }

        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            modelBuilder
                .HasAnnotation("ProductVersion", "2.2.0-rtm-35687");

            modelBuilder.Entity("BrasaZa.Wpf.StoredSettings", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DataDirectory");

                    b.Property<string>("DataSourceSettingsDefaultVersion");

                    b.Property<string>("DataSourceSettingsFilename");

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

                    // Still a nullable string column, because only its seed value changes in this
                    // step.
                    b.Property<string>("UpdatesChannelPath");

                    b.Property<TimeSpan>("UpdatesIntervalCheck");

                    b.Property<DateTime>("UpdatesLastCheck");

                    b.Property<bool>("UpdatesPrompt");

                    b.HasKey("Id");

                    b.ToTable("Settings");

                    // This seed holds the share path Up writes. PreviewUpdatesChannelPath later
                    // writes the same path into a new column and gives UpdatesChannelPath a web
                    // address again.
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
