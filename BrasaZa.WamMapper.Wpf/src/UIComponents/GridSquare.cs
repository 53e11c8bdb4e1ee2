/*
 * One map cell. Public fields hold read counts, the EPCs found and the double-tag flag, while the
 * heat and detection properties notify bindings. Clean resets a square between runs and
 * UpdateTagCounts counts each read. ComputeHeatColor divides the counts by the caller's grid-wide
 * maxima, giving heat from 0 to 1 for squares at or below those maxima.
 */
using Prism.Mvvm;
using System.Collections.Generic;
using BrasaZa.Infrastructure;
using BrasaZa.WamMapper.Wpf.UIComponents.Enums;

namespace BrasaZa.WamMapper.Wpf.UIComponents
{
    public class GridSquare : BindableBase
    {
        /// <summary>
        /// When true, detection passes through HalfDetected first and vertical heat is not copied
        /// from horizontal.
        /// </summary>
        public bool DoubleTagged;
        public TagType TagType;
        public HashSet<Epc> FoundEpcs;
        public Dictionary<Epc, Polarization> TagPolarizations;
        public int TotalTagReads;
        public int VerticalTagReads;
        public int HorizontalTagReads;

        private double _totalHeat;
        private double _horizontalHeat;
        private double _verticalHeat;


        public GridSquare(Detection detectionState)
        {
            DetectionStatus = detectionState;
            FoundEpcs = new HashSet<Epc>();
            TagPolarizations = new Dictionary<Epc, Polarization>();
        }



        public double TotalHeat
        {
            get => _totalHeat;
            set => SetProperty(ref _totalHeat, value);
        }

        public double HorizontalHeat
        {
            get => _horizontalHeat;
            set => SetProperty(ref _horizontalHeat, value);
        }

        public double VerticalHeat
        {
            get => _verticalHeat;
            set => SetProperty(ref _verticalHeat, value);
        }

        private Detection _detectionStatus;
        public Detection DetectionStatus
        {
            get => _detectionStatus;

            set => SetProperty(ref _detectionStatus, value);
        }

        /// <summary>
        /// OutsideMap squares keep their state. Other squares return to Undetected with zero counts
        /// and heat; FoundEpcs is emptied but TagPolarizations is left as is.
        /// </summary>
        public void Clean()
        {
            if (DetectionStatus != Detection.OutsideMap)
            {
                HorizontalTagReads = VerticalTagReads = TotalTagReads = 0;
                HorizontalHeat = VerticalHeat = TotalHeat = 0;
                DetectionStatus = Detection.Undetected;
                FoundEpcs.Clear();
            }
        }

        /// <summary>
        /// An Undetected double-tagged square moves to HalfDetected on the first call and to
        /// FullyDetected on the next. Every other case, single-tagged or already half detected,
        /// goes straight to FullyDetected.
        /// </summary>
        public void UpdateDetectStatus()
        {
            if (DetectionStatus == Detection.Undetected &&
                DoubleTagged == true)
            {
                DetectionStatus = Detection.HalfDetected;
            }
            else
            {
                DetectionStatus = Detection.FullyDetected;
            }
        }

        public void UpdateTagCounts(Polarization polarization)
        {
            if(polarization == Polarization.Horizontal)
            {
                HorizontalTagReads++;
            }
            else
            {
                VerticalTagReads++;
            }
            TotalTagReads++;
        }

        /// <summary>
        /// The maximum reads among all squares is passed in, so 5 reads against a maximum of 20
        /// give heat 0.25. maxTotalTagReads is expected above zero, because the first division has
        /// no guard and doubles give NaN or infinity rather than throwing.
        /// </summary>
        public void ComputeHeatColor(int maxTotalTagReads, int maxHorizontalTagReads, int maxVerticalTagReads)
        {
            TotalHeat = (double)TotalTagReads / maxTotalTagReads;
            // With no horizontal reads, HorizontalHeat keeps its previous value, which is zero
            // after Clean.
            if (HorizontalTagReads > 0 && maxHorizontalTagReads > 0)
            {
                HorizontalHeat = (double)HorizontalTagReads / maxHorizontalTagReads;
            }
            if (VerticalTagReads > 0 && maxVerticalTagReads > 0)
            {
                VerticalHeat = (double)VerticalTagReads / maxVerticalTagReads;
            } else
            {
                // A single-tagged square without vertical reads copies HorizontalHeat, matching
                // DynamicLabel's mirroring of vertical counts.
                if(DoubleTagged == false)
                {
                    VerticalHeat = HorizontalHeat;
                }
            }


        }
    }
}
