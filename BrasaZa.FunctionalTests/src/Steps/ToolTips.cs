/*
 * A single step that reads one named error tool tip from the main window and asserts its text. The
 * name in the step text is mapped by a switch to the matching BrasaZaApp.Main property. NUnit then
 * compares that property's value with the expected string from the step.
 */
namespace BrasaZa.FunctionalTests.Steps {
    using System;
    using BrasaZa.FunctionalTests.Support;
    using NUnit.Framework;
    using TechTalk.SpecFlow;

    [Binding]
    public sealed class ToolTips
    {
        /// <summary>
        /// The first pattern accepts only unquoted names, because its group cannot contain a quote,
        /// e.g. Filter 1 length. Quoted names such as "sector list" fall to the second pattern.
        /// Both patterns feed the same two parameters.
        /// </summary>
        [Then(@"the ([^""]+) tool tip says ""([^""]+)""")]
        [Then(@"the ""([^""]+)"" tool tip says ""([^""]+)""")]
        public void ThenTheToolTipSays(
            string toolTipString,
            string expectedToolTip)
        {
            var brasaZaApp = ScenarioContext.Current.Get<BrasaZaApp>(
                ContextKeys.Application);

            string actualToolTip;
            // Names are matched exactly and case-sensitively, so "Filter 1" and "filter 1" differ.
            // Each filter has separate entries for its value, its length and its offset.
            switch (toolTipString)
            {
                case "antenna":
                    actualToolTip = brasaZaApp.Main.AntennaListToolTipError;
                    break;
                case "sector list":
                    actualToolTip = brasaZaApp.Main.SectorListBoxToolTipError;
                    break;
                case "Filter 1":
                    actualToolTip = brasaZaApp.Main.Filter1ToolTipError;
                    break;
                case "Filter 2":
                    actualToolTip = brasaZaApp.Main.Filter2ToolTipError;
                    break;
                case "Filter 1 length":
                    actualToolTip = brasaZaApp.Main.Filter1LengthToolTipError;
                    break;
                case "Filter 2 length":
                    actualToolTip = brasaZaApp.Main.Filter2LengthToolTipError;
                    break;
                case "Filter 1 offset":
                    actualToolTip = brasaZaApp.Main.Filter1OffsetToolTipError;
                    break;
                case "Filter 2 offset":
                    actualToolTip = brasaZaApp.Main.Filter2OffsetToolTipError;
                    break;
                case "reader tag Age Interval":
                    actualToolTip = brasaZaApp.Main.TagAgeIntervalToolTipError;
                    break;
                case "reader tag Update Interval":
                    actualToolTip = brasaZaApp.Main.TagUpdateIntervalToolTipError;
                    break;
                case "reader tag Population Limit":
                    actualToolTip = brasaZaApp.Main.TagPopulationLimitToolTipError;
                    break;
                case "Prefix":
                    actualToolTip = brasaZaApp.Main.PrefixToolTipError;
                    break;
                case "DopplerCheckBox":
                    actualToolTip = brasaZaApp.Main.DopplerCheckBoxToolTipError;
                    break;
                default:
                    // Any unlisted name throws ArgumentException whose message is the literal text
                    // "toolTipString", which fails the step before any comparison is made.
                    throw new ArgumentException("toolTipString");
            }

            Assert.That(actualToolTip, Is.EqualTo(expectedToolTip));
        }
    }
}
