/*
 * Contract for building the logger for a logging session and for pushing power and header text
 * into the output it writes.
 */
using System;
using System.Threading.Tasks;

namespace BrasaZa.TagLogging.Interfaces
{
    public interface ITagLogManager
    {
        ITagLogger CurrentLogger { get; }

        Task<ITagLogger> GetConfiguredLogger(DateTime startDateTime);

        ITagLogger GetNullLogger();

        void UpdatePower(double currentPower);

        void UpdateFieldHeader(string fieldHeaderText);

        void UpdateConfigurationHeader(string configurationHeaderText);
    }
}
