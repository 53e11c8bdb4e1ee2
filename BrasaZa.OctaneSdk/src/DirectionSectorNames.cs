using System.Collections.Generic;
using BrasaZa.Direction.Interfaces;
using BrasaZa.OctaneSdk.Interfaces;
using Prism.Mvvm;

namespace BrasaZa.OctaneSdk
{
    /// <summary>
    /// A configuration option for caching the display names of the directional ports.
    /// Useful for overriding default sectors labels for specialized reads -- for example, a door.
    /// </summary>
    internal class DirectionSectorNames : BindableBase, IResettableDirectionSectorNames
    {
        private string _left;
        private string _right;
        private string _top;
        private string _bottom;

        internal DirectionSectorNames(IEnumerable<ushort> enabledSectors)
        {
            ResetSectorText(enabledSectors);
        }

        /// <summary>
        /// Label for the sectors facing left (from the customer's perspective).
        /// </summary>
        public string Left
        {
            get { return _left; }
            set { SetProperty(ref _left, value); }
        }

        /// <summary>
        /// Label for the sectors facing right (from the customer's perspective).
        /// </summary>
        public string Right
        {
            get { return _right; }
            set { SetProperty(ref _right, value); }
        }

        /// <summary>
        /// Label for the sectors facing the direction the customer is walking
        /// </summary>
        public string Top
        {
            get { return _top; }
            set { SetProperty(ref _top, value); }
        }

        /// <summary>
        /// Label for the sectors facing the ground.
        /// </summary>
        public string Bottom
        {
            get { return _bottom; }
            set { SetProperty(ref _bottom, value); }
        }

        /// <summary>
        /// Clears all four labels first, so a sector missing from the new list leaves its label
        /// empty rather than keeping a stale value.
        /// </summary>
        public void ResetSectorText(IEnumerable<ushort> enabledSectors)
        {
            Left = Right = Top = Bottom = string.Empty;
            // Each label pairs two sector IDs: 2 or 9 is Left, 3 or 4 is Right, 5 or 6 is Bottom,
            // 7 or 8 is Top. When both IDs of a pair are enabled, the later one in the sequence
            // wins. Any other ID is ignored.
            foreach (var sector in enabledSectors)
            {
                switch (sector)
                {
                    case 2:
                    case 9: Left = sector.ToString();
                        break;
                    case 3:
                    case 4: Right = sector.ToString();
                        break;
                    case 5:
                    case 6: Bottom = sector.ToString();
                        break;
                    case 7:
                    case 8: Top = sector.ToString();
                        break;
                }
            }
        }
    }
}
