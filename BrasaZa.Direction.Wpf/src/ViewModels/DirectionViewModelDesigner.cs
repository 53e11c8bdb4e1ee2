/*
 * Supplies design-time sample data for the direction view. The constructor fills TagCollection
 * with two entrance reports. Every other member keeps its default: the commands,
 * AnimatedTagCollection and DirectionDataSourceManager are null, and the three counts are zero.
 */
using System;
using System.Collections.ObjectModel;
using BrasaZa.Direction.Interfaces;
using BrasaZa.Direction.Wpf.ViewModels.Interfaces;
using BrasaZa.Infrastructure;

namespace BrasaZa.Direction.Wpf.ViewModels
{
    internal class DirectionViewModelDesigner : IDirectionViewModel
    {
        public DirectionViewModelDesigner()
        {
            var tags = new ObservableCollection<DirectionReportData>();

            // Two entrance reports with distinct word sequences give the list two rows. The zero
            // values and MinValue timestamps are only placeholders.
            tags.Add(new DirectionReportData(new DirectionTagReport(
                new Epc(new UInt16[] { 0, 1, 2, 3, 4, 5 }), null, 
                DirectionReportType.UturnEntrance,
                0, 0, 
                DateTimeOffset.MinValue, DateTimeOffset.MinValue)));
            tags.Add(new DirectionReportData(new DirectionTagReport(
                new Epc(new UInt16[] { 6, 7, 8, 9, 10, 11 }), null, 
                DirectionReportType.UturnEntrance,
                0, 0, 
                DateTimeOffset.MinValue, DateTimeOffset.MinValue)));

            // TagCollection is get-only, so the constructor is the only place it can be set.
            this.TagCollection = tags;
        }
        /// <summary>
        /// These three commands are not part of IDirectionViewModel and are never assigned here, so
        /// bindings to them receive null.
        /// </summary>
        public Prism.Commands.DelegateCommand StartCommand { get; }
        public Prism.Commands.DelegateCommand StopCommand { get; }
        public Prism.Commands.DelegateCommand ToDataSourcesCommand { get; }
        public ObservableCollection<DirectionReportData> TagCollection { get; }
        /// <summary>
        /// Never assigned, so it stays null and the counts below stay zero.
        /// </summary>
        public ObservableCollection<DirectionAnimatedTag> AnimatedTagCollection { get; }
        public int ActiveTagCount { get; }
        public int InactiveTagCount { get; }
        public int TotalTagCount { get; }
        public IDirectionDataSourceManager DirectionDataSourceManager { get; }
    }    
}
