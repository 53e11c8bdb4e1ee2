/*
 * Fans tag reports and reader events out to a list of targets. Targets must be added while
 * stopped. StartLog opens them all, and it throws if already running or if the list is empty.
 * StopLog closes them and does nothing when not running. Log drops reports while stopped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrasaZa.DataSources;
using BrasaZa.TagLogging.Interfaces;
using BrasaZa.TagLogging.Properties;
using BrasaZa.TagLogging.Targets;

namespace BrasaZa.TagLogging
{
    public class TagLogger : ITagLogger
    {
        private bool _isLogging;

        private readonly List<ITarget> _targets = new List<ITarget>();

        public void StartLog()
        {
            if (_isLogging)
            {
                throw new InvalidOperationException(Resources.TagLogger_StartLog_Running_Error);
            }

            if (!_targets.Any())
            {
                throw new InvalidOperationException(Resources.TagLogger_StartLog_NoTargets_Error);
            }

            // The flag is set before the targets are opened, and AddTarget checks this same flag.
            _isLogging = true;
            foreach (var target in _targets)
            {
                target.Open();
            }
        }

        public void StopLog()
        {
            if (!_isLogging)
            {
                return;
            }

            _isLogging = false;
            foreach (var target in _targets)
            {
                target.Close();
            }
        }

        public void AddTarget(ITarget target)
        {
            if (_isLogging)
            {
                throw new InvalidOperationException(Resources.TagLogger_AddTarget_Running_Error);
            }

            _targets.Add(target);
        }

        public void Log<TTagReport>(TTagReport tagReport) where TTagReport : TagReport
        {
            if (!_isLogging)
            {
                return;
            }

            foreach (var target in _targets)
            {
                target.WriteTagReport(tagReport);
            }
        }

        /// <summary>
        /// Unlike Log, this does not check _isLogging, so events reach the targets whether or not
        /// logging has started.
        /// </summary>
        public void LogEvent<TReaderEvent>(TReaderEvent e) where TReaderEvent : ReaderEvent
        {
            foreach (var target in _targets)
            {
                target.WriteTagEvent(e);
            }
        }
    }
}
