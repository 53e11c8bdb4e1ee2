/*
 * Provides small helpers for reader tests: selecting the data source entry that matches a reader,
 * building and polling a REST client for a reader, and deriving a numeric code from a serial
 * number.
 */
using Impinj.Atlas;
using Impinj.LabManager;
using Renci.SshNet.Common;
using System;
using System.Linq;
using TestStack.White.UIItems.ListBoxItems;
using TestStack.White.Utility;

namespace BrasaZa.FunctionalTests.Support
{
    internal static class HelperMethods
    {
        public static void SelectDataSourceKind(ComboBox dataSourceKindComboBox, IImpinjReader reader)
        {
            dataSourceKindComboBox.Select(reader.AtlasEnabled ? "Atlas REST API" : "Octane SDK");
        }

        public static AtlasClient GetAtlasClient(this IImpinjReader llamaReader, int port = 0)
        {
            if (new[] { "R120", "R220", "R420", "R640", "R660", "R680" }.Contains(llamaReader.Model))
                port = 8000;
            else if (llamaReader.Model == "R700")
                port = 8080;

            var uri = "http://" + llamaReader.Hostname;
            if (port != 0)
                uri += $":{port}";
            uri += "/api/v0";

            return new AtlasClient(uri);
        }

        public static void WaitForApiClient(this IImpinjReader llamaReader)
        {
            var apiClient = llamaReader.GetAtlasClient();
            // Uses the default port argument, so only the listed models get an explicit port.
            Retry.For(() => apiClient.StatusAsync().GetAwaiter().GetResult(),
                       TimeSpan.FromMinutes(1), TimeSpan.FromSeconds(3));
        }

        public static string GenerateEngCode(string serialNumber)
        {
            // Strips dashes, XORs the parsed number with a fixed constant, raises 37 to that power
            // modulo 2^64 and keeps the value mod 100,000,000, so the string has at most eight
            // digits and no leading zeros.
            var serialNumberString = serialNumber.Replace("-", string.Empty);
            var value = new BigInteger(long.Parse(serialNumberString) ^ 0x456373);
            var code = BigInteger.ModPow(37, value, BigInteger.One << 64);
            code %= 100_000_000;
            return code.ToString();
        }
    }
}
