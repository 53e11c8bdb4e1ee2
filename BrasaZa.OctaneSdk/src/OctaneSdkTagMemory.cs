using System;
using System.Threading.Tasks;
using BrasaZa.OctaneSdk.Interfaces;
using BrasaZa.TagMemory;
using BrasaZa.TagMemory.Enums;
using BrasaZa.TagMemory.Interfaces;
using JetBrains.Annotations;

namespace BrasaZa.OctaneSdk
{
    /// <summary>
    /// Helper class / facade responsible for managing the life cycle of a Tag Memory operation on an <see cref="IOctaneReader"/>.
    /// </summary>
    public class OctaneSdkTagMemory : IOctaneSdkTagMemory
    {
        private readonly IOctaneReader _octaneReader;

        public OctaneSdkTagMemory([NotNull] IOctaneReader octaneReader)
        {
            _octaneReader = octaneReader ?? throw new ArgumentNullException(nameof(octaneReader));
        }

        public bool IsRunning { get; private set; }

        public bool IsUserEnabled { get; set; }

        public ITagMemoryDataSourceConfiguration TagMemoryDataSourceConfiguration { get; private set; }

        public event EventHandler<TagOperationResult> TagOperationResult;

        /// <summary>
        /// Perform a Tag Memory Read operation using the OctaneSdk...
        /// </summary>
        /// <param name="configuration">Tag Memory operation configuration.</param>
        public async Task StartReadOperationAsync([NotNull] ITagMemoryDataSourceConfiguration configuration)
        {
            if (!IsUserEnabled)
            {
                return;
            }

            // Handlers are attached only when a run actually starts, so a disabled facade never
            // reacts to reader events. Each start removes earlier copies before adding them again.
            DetachReaderHandlers();
            _octaneReader.TagOpComplete += OnTagOperationComplete;
            _octaneReader.ReaderStarted += OctaneReaderOnReaderStarted;
            _octaneReader.ReaderStopped += OctaneReaderOnReaderStopped;

            // Completes when the reader call completes. Tag results arrive later through
            // TagOpComplete and are relayed by OnTagOperationComplete.
            await _octaneReader.StartReadOperationAsync(configuration);
        }

        /// <summary>
        /// Perform a Tag Memory Write operation using the OctaneSdk...
        /// </summary>
        /// <param name="configuration">Tag Memory operation configuration.</param>
        public async Task StartWriteOperationAsync([NotNull] ITagMemoryDataSourceConfiguration configuration)
        {
            if (!IsUserEnabled)
            {
                return;
            }

            // Same wiring as the read path, so Stop detaches the handlers in either case.
            DetachReaderHandlers();
            _octaneReader.TagOpComplete += OnTagOperationComplete;
            _octaneReader.ReaderStarted += OctaneReaderOnReaderStarted;
            _octaneReader.ReaderStopped += OctaneReaderOnReaderStopped;

            await _octaneReader.StartWriteOperationAsync(configuration);
        }

        #region Reader event handling

        /// <summary>
        /// IsRunning follows the reader's own started and stopped events rather than the start
        /// calls, so it stays false until the reader reports that it started.
        /// </summary>
        private void OctaneReaderOnReaderStarted(object sender, EventArgs e)
        {
            IsRunning = true;
        }

        private void OctaneReaderOnReaderStopped(object sender, EventArgs e)
        {
            IsRunning = false;
        }

        #endregion

        /// <summary>
        /// Stop tag memory operation on reader and any underlying resources.
        /// </summary>
        public void Stop()
        {
            // The reader is stopped only while it runs (it stops itself when an operation ends);
            // the handlers attached at start are removed either way.
            if (IsRunning)
            {
                _octaneReader.Stop();
            }

            // Handlers are removed after Stop, so a ReaderStopped raised during Stop still clears
            // IsRunning.
            DetachReaderHandlers();
        }

        private void DetachReaderHandlers()
        {
            _octaneReader.TagOpComplete -= OnTagOperationComplete;
            _octaneReader.ReaderStarted -= OctaneReaderOnReaderStarted;
            _octaneReader.ReaderStopped -= OctaneReaderOnReaderStopped;
        }

        /// <summary>
        /// Re-raises with this facade as sender, so subscribers see the facade and not the reader.
        /// </summary>
        private void OnTagOperationComplete(object sender, TagOperationResult e)
        {
            TagOperationResult?.Invoke(this, e);
        }
    }
}
