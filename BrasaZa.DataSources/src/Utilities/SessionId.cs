namespace BrasaZa.DataSources.Utilities
{
    /// <summary>
    /// Gen2 inventory sessions.
    /// </summary>
    public static class SessionId
    {
        public const ushort S2 = 2;

        public const ushort S3 = 3;
    }
}
