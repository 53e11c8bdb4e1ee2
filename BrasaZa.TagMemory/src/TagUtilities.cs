/*
 * Turns a tag's parsed TID into a "class : manufacturer : model" label by looking up each TID
 * section in its own static table, with a fallback text per section. Also holds per-model lengths
 * for each memory bank, keyed by the bank-name constants. The tables are public, static and shared
 * by all callers.
 */
using System.Collections.Generic;
using BrasaZa.Inventory;

namespace BrasaZa.TagMemory
{
    public static class TagUtilities
    {
        /// <summary>
        /// Fallbacks used when a TID section is not a key in its table; the three lookups are
        /// independent, so a label can mix known and unknown parts.
        /// </summary>
        public const string UNKNOWN_CLASS = "Unknown Class";
        public const string UNKNOWN_MODEL = "Unknown Model";
        public const string UNKNOWN_MANUFACTURER = "Unknown Manufacturer";

        /// <summary>
        /// The four bank-name constants match the MemoryBank Description texts and the inner keys
        /// of tidToLengthDictionary.
        /// </summary>
        public const string EPC_MEMORY_BANK_NAME = "EPC";

        public const string RESERVED_MEMORY_BANK_NAME = "Reserved";

        public const string TID_MEMORY_BANK_NAME = "TID";

        public const string USER_MEMORY_BANK_NAME = "User";

        /// <summary>
        /// Returns the fallback text when tagInfo is null, its Tid is null or Tid has no items, and
        /// no lookup is attempted then; otherwise ParseTID runs before any section is read.
        /// Example: class section "E2" with manufacturer and model sections absent from their
        /// tables gives "Class E2 : Unknown Manufacturer : Unknown Model".
        /// </summary>
        public static string IdentifyTag(TagInformation tagInfo = null)
        {
            var tagClass = UNKNOWN_CLASS;
            var tagModel = UNKNOWN_MODEL;
            var tagManufacturer = UNKNOWN_MANUFACTURER;

            // Returned unchanged when there is no TID to parse, and distinct from the three-part
            // label.
            var tagModelClassManufacturer = "Unknown Tag Model: Enable Fast ID to identify";

            if (tagInfo != null && tagInfo.Tid != null && tagInfo.Tid.Count > 0)
            {
                // Must precede the section reads below, which use the parsed sections.
                tagInfo.Tid.ParseTID();

                // The dictionaries use the default ordinal, case-sensitive comparer, so "80b" does
                // not match "80B"; a null section makes ContainsKey throw ArgumentNullException.
                tagClass = tidToClass.ContainsKey(tagInfo.Tid.TIDClassSection)
                    ? tidToClass[tagInfo.Tid.TIDClassSection]
                    : UNKNOWN_CLASS;
                tagManufacturer = tidToManufacturer.ContainsKey(tagInfo.Tid.TIDManufacturerSection)
                    ? tidToManufacturer[tagInfo.Tid.TIDManufacturerSection]
                    : UNKNOWN_MANUFACTURER;
                // The model table is searched without regard to the manufacturer found above.
                tagModel = tidToModel.ContainsKey(tagInfo.Tid.TIDModelSection)
                    ? tidToModel[tagInfo.Tid.TIDModelSection]
                    : UNKNOWN_MODEL;

                // Built only here, so every TID with items yields three colon-separated parts.
                tagModelClassManufacturer = $"{tagClass} : {tagManufacturer} : {tagModel}";
            }

            return tagModelClassManufacturer;
        }

        /// <summary>
        /// Public static readonly fixes only the reference; any caller can still add or change
        /// entries, affecting every later lookup.
        /// </summary>
        public static readonly Dictionary<string, string> tidToClass = new Dictionary<string, string>
        {
            {"E2", "Class E2"}
        };

        /// <summary>
        /// Keys come in pairs differing only in the first character, 8 or 0, with the same name for
        /// both, so either form of the section resolves.
        /// </summary>
        public static readonly Dictionary<string, string> tidToManufacturer = new Dictionary<string, string>
        {
            {"801", "Impinj"},
            {"802", "Texas Instruments"},
            {"803", "Alien Technology"},
            {"804", "Intelleflex"},
            {"805", "Atmel"},
            {"806", "NXP Semiconductors"},
            {"807", "ST Microelectronics"},
            {"809", "Motorola"},
            {"80B", "EM Microelectronics"},
            {"80C", "Renesas Technology Corp"},
            {"80D", "MStar"},
            {"80E", "Tyco International"},
            {"80F", "Quanray Electronics"},
            {"810", "Fujitsu"},
            {"811", "LSIS"},
            {"812", "CAEN RFID"},
            {"814", "Federal Electric Corp"},
            {"815", "ON Semiconductors"},
            {"816", "Cypress Semiconductors"},
            {"817", "Tego"},
            {"81A", "TransCore"},
            {"81B", "Nationz"},
            {"81C", "Invengo"},
            {"81D", "Kiloway"},
            {"81F", "Chipus Microelectronics"},
            {"820", "ORIDAO"},
            {"821", "MAINtag"},
            {"822", "Daoyuan Microelectronics"},
            {"823", "Gate Elektronik"},
            {"824", "RFMicron"},
            {"825", "RST-Invent"},
            {"826", "Crystone Technology"},
            {"828", "Farsens"},
            {"829", "Giesecke & Devrient"},
            {"001", "Impinj"},
            {"002", "Texas Instruments"},
            {"003", "Alien Technology"},
            {"004", "Intelleflex"},
            {"005", "Atmel"},
            {"006", "NXP Semiconductors"},
            {"007", "ST Microelectronics"},
            {"009", "Motorola"},
            {"00B", "EM Microelectronics"},
            {"00C", "Renesas Technology Corp"},
            {"00D", "MStar"},
            {"00E", "Tyco International"},
            {"00F", "Quanray Electronics"},
            {"010", "Fujitsu"},
            {"011", "LSIS"},
            {"012", "CAEN RFID"},
            {"014", "Federal Electric Corp"},
            {"015", "ON Semiconductors"},
            {"016", "Cypress Semiconductors"},
            {"017", "Tego"},
            {"01A", "TransCore"},
            {"01B", "Nationz"},
            {"01C", "Invengo"},
            {"01D", "Kiloway"},
            {"01F", "Chipus Microelectronics"},
            {"020", "ORIDAO"},
            {"021", "MAINtag"},
            {"022", "Daoyuan Microelectronics"},
            {"023", "Gate Elektronik"},
            {"024", "RFMicron"},
            {"025", "RST-Invent"},
            {"026", "Crystone Technology"},
            {"028", "Farsens"},
            {"029", "Giesecke & Devrient"}
        };

        /// <summary>
        /// Keyed by the model section alone; several keys share a name, and some keys also appear
        /// in the manufacturer table, which is harmless since each table is searched separately.
        /// </summary>
        public static readonly Dictionary<string, string> tidToModel = new Dictionary<string, string>
        {
            {"191", "M730"},
            {"190", "M750"},
            {"171", "Monza R6-A"},
            {"173", "Monza S6-C"},
            {"170", "Monza R6-P"},
            {"160", "Monza R6"},
            {"130", "Monza 5"},
            {"10C", "Monza 4E"},
            {"105", "Monza 4QT"},
            {"100", "Monza 4D"},
            {"104", "Monza 4U"},
            {"114", "Monza 4i"},
            {"132", "Monza 5U"},
            {"140", "Monza X-2K"},
            {"141", "Monza X-2K"},
            {"150", "Monza X-8K"},
            {"040", "Monza 1"},
            {"050", "Monza 1A"},
            {"070", "Monza 2"},
            {"071", "Monza 2A"},
            {"091", "Monza 3A"},
            {"092", "Monza 3B"},
            {"093", "Monza 3C,D"},
            {"060", "Monza/ID (M2 Based)"},
            {"061", "Monza/ID (M2A Based)"},
            {"083", "Monza/ID (M3 Based)"},
            {"000", "LeMans"},
            {"411", "Higgs 2"},
            {"412", "Higgs 3"},
            {"413", "Higgs 4"},
            {"001", "EPCG2"},
            {"003", "G2XM"},
            {"004", "G2XL"},
            {"806", "G2iL"},
            {"807", "G2iL+"},
            {"80A", "G2iM"},
            {"80B", "G2iM+"},
            {"80D", "UCODE I2C"},
            {"88D", "UCODE I2C"},
            {"98C", "UCODE I2C"},
            {"810", "UCODE 7"},
            {"894", "UCODE 8"},
            {"080", "EM4124"},
            {"03A", "Magnus S"}
        };

        /// <summary>
        /// Outer keys are model sections, each also a key in tidToModel; inner keys are the
        /// bank-name constants. Indexing an unlisted model or bank throws KeyNotFoundException, so
        /// lookups need ContainsKey or TryGetValue, as IdentifyTag does for its tables. Example:
        /// model "150" with USER_MEMORY_BANK_NAME gives 512; model "160" lists User as 0 rather
        /// than omitting it, so that lookup succeeds and returns 0.
        /// </summary>
        public static readonly Dictionary<string, Dictionary<string, uint>> tidToLengthDictionary =
            new Dictionary<string, Dictionary<string, uint>>
            {
                {
                    "100", new Dictionary<string, uint>
                    {
                        {"EPC", 10},
                        {"Reserved", 2},
                        {"TID", 6},
                        {"User", 2}
                    }
                },
                {
                    "105", new Dictionary<string, uint>
                    {
                        {"EPC", 10},
                        {"Reserved", 7},
                        {"TID", 12},
                        {"User", 32}
                    }
                },
                {
                    "10C", new Dictionary<string, uint>
                    {
                        {"EPC", 32},
                        {"Reserved", 7},
                        {"TID", 6},
                        {"User", 8}
                    }
                },
                {
                    "130", new Dictionary<string, uint>
                    {
                        {"EPC", 10},
                        {"Reserved", 7},
                        {"TID", 6},
                        {"User", 2}
                    }
                },
                {
                    "140", new Dictionary<string, uint>
                    {
                        {"EPC", 10},
                        {"Reserved", 11},
                        {"TID", 12},
                        {"User", 136}
                    }
                },
                {
                    "150", new Dictionary<string, uint>
                    {
                        {"EPC", 10},
                        {"Reserved", 11},
                        {"TID", 12},
                        {"User", 512}
                    }
                },
                {
                    "160", new Dictionary<string, uint>
                    {
                        {"EPC", 8},
                        {"Reserved", 15},
                        {"TID", 6},
                        {"User", 0}
                    }
                }
            };
    }
}
