/*
 * Routes Prism's log calls into an NLog logger named "Prism", mapping the category to a level; the
 * priority is not passed on.
 */
using NLog;
using Prism.Logging;

namespace BrasaZa.Wpf.Services
{
	public class NLoggerFacade : ILoggerFacade
	{
		private readonly NLog.Logger _logger = NLog.LogManager.GetLogger("Prism");

		public void Log(string message, Category category, Priority priority)
		{
			_logger.Log(category.ToLogLevel(), message);
		}
	}
}
