/*
 * Step bindings that open and close a separate Octane SDK connection to the reader held by the
 * current test fixture, checking whether that reader accepts a connection. The connect step stores
 * the new ImpinjReader in ScenarioContext, and the disconnect step reads it back from there. The
 * connect step must therefore run earlier in the same scenario.
 */
namespace BrasaZa.FunctionalTests.Steps
{
    using Impinj.LabManager;
    using Impinj.OctaneSdk;
    using BrasaZa.FunctionalTests.Support;
    using NUnit.Framework;
    using TechTalk.SpecFlow;

    [Binding]
    public sealed class ThirdPartyConnectionSteps
    {
        [Then(@"a third-party can connect to the reader")]
        [Given(@"there is a third-party connection to the reader")]
        [When(@"there is a third-party connection to the reader")]
        public void WhenThereIsAThird_PartyConnectionToTheReader()
        {
            var llamaFixture = ScenarioContext.Current.Get<ILlamaFixture>(
                ContextKeys.CurrentFixture);
            // Uses the host name of the fixture's reader; a failed Connect surfaces as an
            // assertion failure through Throws.Nothing rather than as a raw exception.
            var newImpinjReader = new ImpinjReader(
                llamaFixture.Reader.Hostname,
                string.Empty);

            // Connect
            Assert.That(
                () => { newImpinjReader.Connect(); },
                Throws.Nothing);

            // Stored so that a later disconnect step closes this same connection.
            ScenarioContext.Current.Set(newImpinjReader, ContextKeys.ImpinjReader);
        }

        [When(@"there is not third-party connection to the reader")]
        public void WhenThereIsNotAThird_PartyConnectionToTheReader()
        {
            var llamaFixture = ScenarioContext.Current.Get<ILlamaFixture>(
                ContextKeys.CurrentFixture);
            var currentImpinjReader = ScenarioContext.Current.Get<ImpinjReader>(
                ContextKeys.ImpinjReader);

            // Disconnect
            Assert.That(
                () => { currentImpinjReader.Disconnect(); },
                Throws.Nothing);
        }
    }
}
