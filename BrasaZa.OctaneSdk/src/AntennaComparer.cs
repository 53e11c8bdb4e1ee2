/*
 * Sorts antenna configurations by where their port number sits in a caller-given list, so a sort
 * with this comparer follows that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Impinj.OctaneSdk;

namespace BrasaZa.OctaneSdk
{
    public class AntennaComparer : IComparer<AntennaConfig>
    {
        private readonly List<int> _antennaOrderList;

        public AntennaComparer(IEnumerable<int> antennaOrder)
        {
            _antennaOrderList = antennaOrder.ToList();
        }

        public int Compare(AntennaConfig x, AntennaConfig y)
        {
            int xIndex = GetIndexValue(x.PortNumber);
            int yIndex = GetIndexValue(y.PortNumber);

            return xIndex.CompareTo(yIndex);
        }

        private int GetIndexValue(int portNumber)
        {
            int listIndex = _antennaOrderList.IndexOf(portNumber);
            if (listIndex != -1)
            {
                return listIndex;
            }

            // Unlisted ports get int.MaxValue and sort last, tying with each other: with order
            // {3,1}, port 3 ranks 0, port 1 ranks 1, and ports 2 and 7 tie.
            return int.MaxValue;
        }
    }
}
