namespace BrasaZa.FunctionalTests.Support
{
    /// <summary>
    /// Keys of the values the hooks and steps keep in the scenario context.
    /// </summary>
    public static class ContextKeys
    {
        public const string Application = "Application";
        public const string WorkingDirectory = "WorkingDirectory";
        public const string CurrentFixture = "CurrentFixture";
        public const string ImpinjReader = "ImpinjReader";
    }
}
