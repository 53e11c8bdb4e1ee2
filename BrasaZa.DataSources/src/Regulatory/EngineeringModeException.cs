namespace BrasaZa.DataSources.Regulatory
{
    using System;

    /// <summary>
    /// An engineering-mode command the reader refused or could not take.
    /// </summary>
    public class EngineeringModeException : Exception
    {
        public EngineeringModeException(string message)
            : base(message)
        {
        }
    }
}
