/*
 * Creates the Settings table, seeds it with one default row, and removes the table again on
 * rollback. Up first builds the table, with nullable text columns for directories, extensions and
 * version strings and non-null columns for the update interval, last check time and prompt flag,
 * then inserts the row with Id 1. Down drops the whole table. The seeded values match the HasData
 * row in BuildTargetModel, so the model and the database agree after this migration.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

namespace BrasaZa.Wpf.Migrations
{
    /// <summary>
    /// This class represents the first migration of the Toolkit database.
    /// </summary>
    public partial class Initial : Microsoft.EntityFrameworkCore.Migrations.Migration
    {
        /// <summary>
        /// Creating the table must come before InsertData, because the insert targets the Settings
        /// table.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "Settings",
                columns: table => new
                {
                    // Make Id the primary key. 
                    Id = table.Column<int>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    DataDirectory = table.Column<string>(nullable: true),
                    DataSourceSettingsDefaultVersion = table.Column<string>(nullable: true),
                    DataSourceSettingsFilename = table.Column<string>(nullable: true),
                    ProfileExtension = table.Column<string>(nullable: true),
                    ProfileSettingsDirectory = table.Column<string>(nullable: true),
                    SettingsDefaultVersion = table.Column<string>(nullable: true),
                    SettingsDirectory = table.Column<string>(nullable: true),
                    SettingsExtension = table.Column<string>(nullable: true),
                    ToiExportVersion = table.Column<string>(nullable: true),
                    ToiExtension = table.Column<string>(nullable: true),
                    ToiSettingsDirectory = table.Column<string>(nullable: true),
                    ToiStorageVersion = table.Column<string>(nullable: true),
                    UpdatesChannelPath = table.Column<string>(nullable: true),
                    UpdatesIntervalCheck = table.Column<TimeSpan>(nullable: false),
                    UpdatesLastCheck = table.Column<DateTime>(nullable: false),
                    UpdatesPrompt = table.Column<bool>(nullable: false)
                },
                constraints: table =>
                {
                    // The single key column Id makes the explicit seed value 1 unique, so applying
                    // this insert a second time against the same table would fail on the key.
                    table.PrimaryKey("PK_Settings", x => x.Id);
                });
            // Names and values pair by position: the seventeen column names match the seventeen
            // values one to one. For example, the one-day TimeSpan is fifteenth in both and lands
            // in UpdatesIntervalCheck, so reordering one array alone misplaces values.
            migrationBuilder.InsertData(
                table: "Settings",
                columns: new[] {
                    "Id",
                    "DataDirectory",
                    "DataSourceSettingsDefaultVersion",
                    "DataSourceSettingsFilename",
                    "ProfileExtension",
                    "ProfileSettingsDirectory",
                    "SettingsDefaultVersion",
                    "SettingsDirectory",
                    "SettingsExtension",
                    "ToiExportVersion",
                    "ToiExtension",
                    "ToiSettingsDirectory",
                    "ToiStorageVersion",
                    "UpdatesChannelPath",
                    "UpdatesIntervalCheck",
                    "UpdatesLastCheck",
                    "UpdatesPrompt"
                },
                values: new object[] { 
                    1,
                    @"..\Data",
                    "1.0.0",
                    "DataSource.settings",
                    ".profile",
                    "ReaderProfiles",
                    "1.0.0",
                    "Showcases",
                    ".json",
                    "1.0.0",
                    ".toi",
                    "Tois",
                    "1.0.0",
                    "https://artifactory.example/artifactory/libs-release-local/com/vendor/Olympia",
                    new TimeSpan(1, 0, 0, 0, 0),
                    new DateTime(2017, 1, 1, 0, 0, 0, 0),
                    true
                }
            );
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table discards the seeded row along with any values changed since.
            migrationBuilder.DropTable(
                name: "Settings");
        }
    }
}
