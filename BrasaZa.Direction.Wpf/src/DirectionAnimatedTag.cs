/*
 * Holds the animated state of one tag for the direction view: its sectors and report type, seeded
 * from a DirectionTagReport plus an optional colour. ReportType, ExitSector and CurrentSector
 * raise change notifications through BindableBase. Epc and FirstSector read straight from the
 * wrapped report. SectorPosition turns CurrentSector into a placement name each time it is read.
 */
using System.Windows.Media;
using BrasaZa.Direction.Interfaces;
using BrasaZa.Infrastructure;
using Prism.Mvvm;

namespace BrasaZa.Direction.Wpf
{
    public class DirectionAnimatedTag : BindableBase
    {
        private readonly DirectionTagReport _directionReport;

        private DirectionReportType _reportType;

        private int _exitsector;
        private int _currentsector;
        /// <summary>
        /// Holds the last computed placement name. It stays null until CurrentSector is read at one
        /// of the mapped sectors.
        /// </summary>
        private string _sectorPosition;

        public DirectionAnimatedTag(DirectionTagReport directionReport, Color? color)
        {
            _directionReport = directionReport;
            _reportType = directionReport.DirectionReportType;
            Color = color;
            CurrentSector = directionReport.LastSeenSector;
        }

        public Epc Epc => _directionReport.Epc;

        public DirectionReportType ReportType
        {
            get => _reportType;
            set => SetProperty(ref _reportType, value);
        }

        public Color? Color { get; }

        public int ExitSector
        {
            get => _exitsector;
            set => SetProperty(ref _exitsector, value);
        }

        public int CurrentSector
        {
            get => _currentsector;
            set => SetProperty(ref _currentsector, value);
        }
        public int FirstSector => _directionReport.FirstSeenSector;
        public string SectorPosition
        {
            get
            {

                // A tag whose current sector equals its first sector after an exit has "Uturn" put
                // in front of the last computed name. The StartsWith check stops a second prefix
                // from being added, and a null name falls through to the sector mapping.
                if (ReportType == DirectionReportType.UturnExit && CurrentSector == FirstSector && _sectorPosition != null && !_sectorPosition.StartsWith("Uturn"))
                {
                    _sectorPosition = "Uturn" + _sectorPosition;
                }
                else
                {
                    // Sectors outside 2 to 9 match no case, so the previous name is returned. For
                    // example, a first read at sector 1 gives null.
                    switch (CurrentSector)
                    {
                        case 2:
                        case 9:
                            _sectorPosition = "LeftSector";
                            break;
                        case 3:
                        case 4:
                            _sectorPosition = "RightSector";
                            break;

                        case 5:
                        case 6:
                            _sectorPosition = "BottomSector";
                            break;
                        case 7:
                        case 8:
                            _sectorPosition = "TopSector";
                            break;
                    }
                }


                return _sectorPosition;
            }
        }
    }
}
