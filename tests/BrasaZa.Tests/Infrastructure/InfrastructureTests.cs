/*
 * Unit tests for shared value types and helpers. They cover EPC and TID values built from words,
 * bytes and JSON hex text, and the splitting of a TID into sections. They also cover a dictionary
 * that creates missing entries and survives a JSON round trip, the numbering that makes a name
 * unique, and a task timeout wrapper. The only shared parts are two small types that serve as JSON
 * and dictionary payloads.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrasaZa.Infrastructure;
using Newtonsoft.Json;
using Xunit;

namespace BrasaZa.Tests.Infrastructure
{
    public class InfrastructureTests
    {
        private class Holder
        {
            public Epc Epc { get; set; }
            public Tid Tid { get; set; }
        }

        private class ShowcaseSettings
        {
            public string LastSelectedProfile { get; set; } = "Default";
            public bool IsUserEnabled { get; set; } = true;
        }

        [Fact]
        public void EpcFromWordsBytesAndHexTextIsOneValue()
        {
            // The same six bytes, given as three 16-bit words, as bytes, and as lowercase JSON hex
            // text, must make one equal value.
            var fromWords = new Epc(new ushort[] { 0xE280, 0x1190, 0x00AB });
            var fromBytes = new Epc(new byte[] { 0xE2, 0x80, 0x11, 0x90, 0x00, 0xAB });
            var fromJson = JsonConvert.DeserializeObject<Holder>("{\"Epc\":\"e280119000ab\"}").Epc;

            Assert.Equal("E280119000AB", fromWords.ToString());
            Assert.True(fromWords == fromBytes && fromBytes == fromJson);
            // A shorter EPC differs, and a Tid made from the same words does not equal the Epc.
            Assert.True(fromWords != new Epc(new ushort[] { 0xE280, 0x1190 }));
            Assert.False(fromWords.Equals(new Tid(new ushort[] { 0xE280, 0x1190, 0x00AB })));
            // The equal values also hash alike, so a key built from JSON finds the entry stored
            // under the key built from words.
            Assert.Equal(7, new Dictionary<Epc, int> { { fromWords, 7 } }[fromJson]);
            // An Epc is written as uppercase hex, and the unset Tid is written as null.
            Assert.Equal("{\"Epc\":\"E280119000AB\",\"Tid\":null}", JsonConvert.SerializeObject(new Holder { Epc = fromBytes }));
            Assert.Throws<FormatException>(() => JsonConvert.DeserializeObject<Holder>("{\"Epc\":\"E28011\"}"));
        }

        [Theory]
        [InlineData(new ushort[] { 0xE280, 0x1190, 0x2000 }, "E2", "801", "190")]
        [InlineData(new ushort[] { 0xE200, 0x680A }, "E2", "006", "80A")]
        [InlineData(new ushort[] { 0xE280 }, "E2", "80", "")]
        public void TidSectionsAreClassMakerAndModel(ushort[] words, string tagClass, string maker, string model)
        {
            var tid = new Tid(words);
            tid.ParseTID();

            Assert.Equal((tagClass, maker, model), (tid.TIDClassSection, tid.TIDManufacturerSection, tid.TIDModelSection));
            Assert.Equal(words.Length, tid.Count);
        }

        [Fact]
        public void InitDictionaryCreatesMissingEntriesAndRoundTripsAsAnObject()
        {
            var settings = new InitDictionary<string, ShowcaseSettings>();
            // Indexing a missing key creates a default entry, and later reads return that same
            // instance.
            settings["Inventory"].IsUserEnabled = false;
            Assert.Same(settings["Inventory"], settings["Inventory"]);

            var json = JsonConvert.SerializeObject(settings);
            var loaded = JsonConvert.DeserializeObject<InitDictionary<string, ShowcaseSettings>>(json);

            Assert.StartsWith("{\"Inventory\":{", json);
            Assert.False(loaded["Inventory"].IsUserEnabled);
            // Tag Memory was never saved, but reading it after loading creates a default entry, so
            // the count becomes 2.
            Assert.Equal("Default", loaded["Tag Memory"].LastSelectedProfile);
            Assert.Equal(2, loaded.Count);
        }

        [Theory]
        [InlineData("Copy", " ", "Copy")]
        [InlineData("Default", " ", "Default 2")]
        [InlineData("default", null, "default_1")]
        public void UniquifyAddsTheFirstFreeNumber(string name, string separator, string expected)
        {
            // All three names are taken: Copy stays unchanged, Default skips the taken Default 1
            // and becomes Default 2, and the extension form numbers default with an underscore.
            var existing = new[] { "Default", "Default 1", "default" };

            var unique = separator == null
                ? name.Uniquify(existing, n => n)
                : UniqueString.Uniquify(name, existing, n => n, separator);

            Assert.Equal(expected, unique);
        }

        [Fact]
        public async Task TimeoutAfterGivesTheResultOrTimesOut()
        {
            Assert.Equal(5, await Task.FromResult(5).TimeoutAfter(TimeSpan.FromSeconds(5)));

            var never = new TaskCompletionSource<int>().Task;
            // The task never completes, so only the 50 ms timeout can end the wait, and it does so
            // with TimeoutException.
            await Assert.ThrowsAsync<TimeoutException>(() => never.TimeoutAfter(TimeSpan.FromMilliseconds(50)));
        }
    }
}
