/*
 * Holds the location view's display, floor plan, keep-out and smoothing options, and tells
 * bindings about changes through PropertyChanged. Each notifying property writes its backing field
 * through SetProperty, which compares the old and new values, stores the new one, and then raises
 * the event with the property name that CallerMemberName fills in.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using BrasaZa.Configuration;
using BrasaZa.TagLogging;
using BrasaZa.Infrastructure;

namespace BrasaZa.Location.Wpf
{
    /// <summary>
    /// Display and smoothing options for the location view. Only properties set through SetProperty
    /// raise PropertyChanged. Those with plain auto setters never notify.
    /// </summary>
    public class LocationSettings : BrasaZa.Configuration.Settings, INotifyPropertyChanged
    {
        /// <summary>
        /// This field has no initializer, so it starts at the enum's zero value.
        /// </summary>
        private PointDisplayType _selectedPointDisplay;
        /// <summary>
        /// Default values are 200 for persistence, a 50 cm radius, and an intensity of 50 in the 0
        /// to 255 byte range.
        /// </summary>
        private uint _persistence = 200;
        private uint _radiusCentimeter = 50;
        private byte _intensity = 50;
        private bool _visibleReaders = true;
        private bool _visibleGridLines = true;
        /// <summary>
        /// These flags have no initializer, so every feature they gate starts switched off.
        /// </summary>
        private bool _enableMovementThreshold;
        private bool _enableSmoothMovement;
        private bool _enableTagOfInterestSummary;
        private bool _excludeLowConfidenceTags;
        private bool _enableFloorPlan;
        /// <summary>
        /// Starting as an empty string rather than null means that reading FloorPlanFile before it
        /// is set never returns null.
        /// </summary>
        private string _floorPlanFile = "";
        private double _floorPlanXCentimeter;
        private double _floorPlanYCentimeter;
        /// <summary>
        /// Floor plan size defaults to 0 here, while CustomFloorPlanData defaults to 800 cm.
        /// </summary>
        private uint _floorPlanWidthCentimeter;
        private uint _floorPlanHeightCentimeter;
        private uint _floorPlanRotationDegrees;
        /// <summary>
        /// The empty default loads without error in KeepOutAreas: splitting "" on '\n' yields one
        /// empty line, which is skipped, so the set has zero regions and is marked loaded.
        /// </summary>
        private string _keepOutAreas = "";
        private bool _isEnableKeepOutAreas;
        private bool _isVisibleKeepOutAreas;

        public PointDisplayType SelectedPointDisplay
        {
            get { return _selectedPointDisplay; }
            set { SetProperty(ref _selectedPointDisplay, value); }
        }

        public uint Persistence
        {
            get { return _persistence; }
            set { SetProperty(ref _persistence, value); }
        }

        public uint RadiusCentimeter
        {
            get { return _radiusCentimeter; }
            set { SetProperty(ref _radiusCentimeter, value); }
        }

        public byte Intensity
        {
            get { return _intensity; }
            set { SetProperty(ref _intensity, value); }
        }

        public bool EnableMovementThreshold
        {
            get { return _enableMovementThreshold; }
            set { SetProperty(ref _enableMovementThreshold, value); }
        }

        /// <summary>
        /// This pairs with EnableMovementThreshold, but a change to the threshold alone reaches no
        /// listener, so code that reads it must fetch it again itself.
        /// </summary>
        public uint MovementThresholdCentimeter { get; set; }

        public bool EnableSmoothMovement
        {
            get { return _enableSmoothMovement; }
            set { SetProperty(ref _enableSmoothMovement, value); }
        }

        /// <summary>
        /// This is stored in seconds, while LocationEPCInfo.DequeueComputedPosition takes
        /// milliseconds, so the value must be multiplied by 1000 before it is passed there. For
        /// example, 2 becomes 2000.
        /// </summary>
        public uint SmoothMovementTimeSeconds { get; set; }

        public bool VisibleReaders
        {
            get { return _visibleReaders; }
            set { SetProperty(ref _visibleReaders, value); }
        }

        public bool VisibleGridLines
        {
            get { return _visibleGridLines; }
            set { SetProperty(ref _visibleGridLines, value); }
        }

        public bool MaximizeWindow { get; set; }

        public bool BlackBackground { get; set; }

        public bool EnableTagOfInterestSummary
        {
            get { return _enableTagOfInterestSummary; }
            set { SetProperty(ref _enableTagOfInterestSummary, value); }
        }

        public bool ExcludeLowConfidenceTags
        {
            get { return _excludeLowConfidenceTags; }
            set { SetProperty(ref _excludeLowConfidenceTags, value); }
        }

        public uint ExcludeLowConfidencePercent { get; set; }

        public string StrayTagColor { get; set; }

        public bool EnableFloorPlan
        {
            get { return _enableFloorPlan; }
            set { SetProperty(ref _enableFloorPlan, value); }
        }

        public string FloorPlanFile
        {
            get { return _floorPlanFile; }
            set { SetProperty(ref _floorPlanFile, value); }
        }

        public double FloorPlanXCentimeter
        {
            get { return _floorPlanXCentimeter; }
            set { SetProperty(ref _floorPlanXCentimeter, value); }
        }

        public double FloorPlanYCentimeter
        {
            get { return _floorPlanYCentimeter; }
            set { SetProperty(ref _floorPlanYCentimeter, value); }
        }

        public uint FloorPlanWidthCentimeter
        {
            get { return _floorPlanWidthCentimeter; }
            set { SetProperty(ref _floorPlanWidthCentimeter, value); }
        }

        public uint FloorPlanHeightCentimeter
        {
            get { return _floorPlanHeightCentimeter; }
            set { SetProperty(ref _floorPlanHeightCentimeter, value); }
        }

        public uint FloorPlanRotationDegrees
        {
            get { return _floorPlanRotationDegrees; }
            set { SetProperty(ref _floorPlanRotationDegrees, value); }
        }

        public bool IsEnableKeepOutAreas
        {
            get { return _isEnableKeepOutAreas; }
            set { SetProperty(ref _isEnableKeepOutAreas, value); }
        }

        public bool IsVisibleKeepOutAreas
        {
            get { return _isVisibleKeepOutAreas; }
            set { SetProperty(ref _isVisibleKeepOutAreas, value); }
        }

        public string KeepOutAreas
        {
            get { return _keepOutAreas; }
            // Keeps the raw keep-out text in the line format that KeepOutAreas parses.
            set { SetProperty(ref _keepOutAreas, value); }
        }

        /// <summary>
        /// The event is raised only from OnPropertyChanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Setting an equal value returns false and raises no event, which avoids needless redraws
        /// in bindings.
        /// </summary>
        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] String propertyName = null)
        {
            // object.Equals compares strings by content and boxed numbers by value, and it treats
            // two nulls as equal. Double.Equals also counts NaN as equal to NaN, so setting a
            // coordinate to NaN twice raises the event once.
            if (object.Equals(storage, value)) return false;
            // The field is written before the event fires, so a handler that reads the property
            // sees the new value.
            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The null-conditional operator reads the delegate once, so having no subscribers does
            // nothing. A handler removed after that read can still be called once.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns a new instance on every get. Grid lines and readers are set to visible, which
        /// matches the field defaults.
        /// </summary>
        public static LocationSettings Placeholder
        {
            get
            {
                // The initializer sets both flags to true, which equals their field defaults.
                // SetProperty therefore returns false for each of them and raises no event, and a
                // new instance has no subscribers anyway.
                return new LocationSettings()
                {
                    VisibleGridLines = true,
                    VisibleReaders = true,
                };
            }
        }
    }
}
