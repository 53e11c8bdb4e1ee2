/*
 * Keeps unique and total tag-read counts, overall and per polarization, and exposes one pair
 * through the Active properties. Only the Active properties raise change notifications, so
 * ChooseActiveReads must run after any count or scheme change before bindings see the new numbers.
 * ProcessAddedTagState counts one read and then reselects; Clear resets everything.
 */
using Prism.Mvvm;
using BrasaZa.WamMapper.Wpf.Enums;

namespace BrasaZa.WamMapper.Wpf.UIComponents
{
    public class DynamicLabel : BindableBase
    {


        private int _activeUniqueTagReads;

        public int ActiveUniqueTagReads
        {
            get => _activeUniqueTagReads;
            set => SetProperty(ref _activeUniqueTagReads, value);
        }

        private int _activeTotalTagReads;

        public int ActiveTotalTagReads
        {
            get => _activeTotalTagReads;
            set => SetProperty(ref _activeTotalTagReads, value);
        }

        /// <summary>
        /// Plain auto-properties with no change notification; they reach the UI only through the
        /// Active pair.
        /// </summary>
        public int UniqueTagReads { get; set; }
        public int UniqueHorizontalTagReads { get; set; }
        public int UniqueVerticalTagReads { get; set; }

        public int TotalTagReads { get; set; }
        public int TotalHorizontalTagReads { get; set; }
        public int TotalVerticalTagReads { get; set; }
        public ColorScheme ColorSchemeState { get; set; }
        public HeatMapScheme HeatMapSchemeState { get; set; }

        public void Clear()
        {
            UniqueTagReads = 0;
            UniqueHorizontalTagReads = 0;
            UniqueVerticalTagReads = 0;

            TotalTagReads = 0;
            TotalHorizontalTagReads = 0;
            TotalVerticalTagReads = 0;

            // Resetting through the setters notifies bindings, unlike the plain counters above.
            ActiveUniqueTagReads = 0;
            ActiveTotalTagReads = 0;
        }

        /// <summary>
        /// Whether the tag is unique is decided by the caller; here it only chooses which unique
        /// counters grow.
        /// </summary>
        public void ProcessAddedTagState(bool uniqueTagFound, bool doubleTagged, Polarization polarization)
        {
            if(polarization == Polarization.Horizontal)
            { 
                if(uniqueTagFound)
                {
                    UniqueHorizontalTagReads++;
                    UniqueTagReads++;
                }
                TotalHorizontalTagReads++;
            }
            else if(polarization == Polarization.Vertical)
            {
                if(uniqueTagFound)
                {
                    UniqueVerticalTagReads++;
                    UniqueTagReads++;
                }
                TotalVerticalTagReads++;
            }
            
            // The overall total grows for every call, whatever the polarization.
            TotalTagReads++;


            // When not double-tagged, the vertical counts are overwritten with the horizontal
            // ones. For example, horizontal unique 3 and vertical unique 1 leave both at 3, so the
            // VerticalOnly view mirrors horizontal.
            if(!doubleTagged)
            {
                UniqueVerticalTagReads = UniqueHorizontalTagReads;
                TotalVerticalTagReads = TotalHorizontalTagReads;
            }

            ChooseActiveReads();
        }

        /// <summary>
        /// Heat-map mode with HorizontalOnly or VerticalOnly shows that polarization. Every other
        /// combination, including BothPolarizations or a non-heat scheme, shows the overall counts.
        /// </summary>
        public void ChooseActiveReads()
        {
            if (ColorSchemeState == ColorScheme.HeatMap && 
                HeatMapSchemeState == HeatMapScheme.HorizontalOnly)
            {
                ActiveUniqueTagReads = UniqueHorizontalTagReads;
                ActiveTotalTagReads = TotalHorizontalTagReads;
            }
            else if(ColorSchemeState == ColorScheme.HeatMap &&
                HeatMapSchemeState == HeatMapScheme.VerticalOnly)
            {
                ActiveUniqueTagReads = UniqueVerticalTagReads;
                ActiveTotalTagReads = TotalVerticalTagReads;
            }
            else
            {
                ActiveUniqueTagReads = UniqueTagReads;
                ActiveTotalTagReads = TotalTagReads;
            }
        }
    }
}
