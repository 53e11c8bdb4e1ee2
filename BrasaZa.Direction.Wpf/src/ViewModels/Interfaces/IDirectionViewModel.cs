/*
 * Defines the read-only members the direction view binds to: report rows, animated tags, active,
 * inactive and total counts, and the data source manager.
 */
using System.Collections.ObjectModel;
using BrasaZa.Direction.Interfaces;

namespace BrasaZa.Direction.Wpf.ViewModels.Interfaces
{
    public interface IDirectionViewModel
    {
        ObservableCollection<DirectionReportData> TagCollection { get; }
        ObservableCollection<DirectionAnimatedTag> AnimatedTagCollection { get; }
        int ActiveTagCount { get;  }
        int InactiveTagCount { get;  }
        int TotalTagCount { get; }
        IDirectionDataSourceManager DirectionDataSourceManager { get; }
    }
}
