using System;

using NLogLogLevel = NLog.LogLevel;
using PrismCategory = Prism.Logging.Category;

namespace BrasaZa.Wpf.Services
{
    /// <summary>
    /// This class contains extension methods for the <see cref="Prism.Logging.ILoggerFacade" />
    /// interface.
    /// </summary>
    public static class LoggerFacadeExtensions
    {
        /// <summary>
        /// Map Prism logger category to NLog logger level.
        /// </summary>
        /// <param name="category">Prism logger category</param>
        /// <returns>NLog logger level</returns>
        /// <exception cref="ArgumentOutOfRangeException">The category has no matching NLog level.</exception>
        public static NLogLogLevel ToLogLevel(this PrismCategory category)
        {
            // Only the four Prism categories below have an NLog level; any other value, such as
            // one cast from an out-of-range integer, falls through to the exception.
            switch (category)
            {
                case PrismCategory.Debug:
                    return NLog.LogLevel.Debug;
                // Prism reports exceptions as their own category; they are logged at NLog's Error
                // level because NLog has no exception level.
                case PrismCategory.Exception:
                    return NLog.LogLevel.Error;
                case PrismCategory.Info:
                    return NLog.LogLevel.Info;
                case PrismCategory.Warn:
                    return NLog.LogLevel.Warn;
            }

            // The message text comes from the localized resources, so it follows the resource
            // culture in use at throw time.
            throw new ArgumentOutOfRangeException(
                nameof(category),
                category,
                Properties.Resources.LoggerFacade_CategoryMapping_ArgumentOutOfRange);
        }
    }
}
