// Stand-in for the reader SDK's antenna geometry helpers, written from the callers in this project. The geometry is the
// simulated reader's own: a spatial model (xArray, xSpan, M700) has its antennas in rings around its centre, ring 1 being
// the centre antennas (the centre sector, 1) and each further ring eight antennas, one in each of the sectors 2..9 going
// round; any other model has its ports 1..n and neither sectors nor rings.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Impinj.OctaneSdk
{
    public static class AntennaUtilities
    {
        private const int SectorsPerRing = 8;
        private const ushort FirstSector = 2;

        /// <summary>Opposite sectors one after the other, so consecutive antennas look in different directions.</summary>
        private static readonly ushort[] SectorOrder = { 2, 6, 3, 7, 4, 8, 5, 9 };

        /// <summary>Ports of each model.</summary>
        private static readonly Dictionary<ReaderModel, ushort> AntennaCounts = new Dictionary<ReaderModel, ushort>
        {
            { ReaderModel.SpeedwayR120, 1 },
            { ReaderModel.SpeedwayR220, 2 },
            { ReaderModel.SpeedwayR420, 4 },
            { ReaderModel.R700, 4 },
            { ReaderModel.XArray, 52 },
            { ReaderModel.XSpan, 13 },
            { ReaderModel.M700, 13 }
        };

        internal static ushort DefaultAntennaCount(ReaderModel model)
        {
            return AntennaCounts.TryGetValue(model, out ushort count) ? count : (ushort)4;
        }

        internal static bool IsSpatial(ReaderModel model)
        {
            return model == ReaderModel.XArray || model == ReaderModel.XSpan || model == ReaderModel.M700;
        }

        /// <summary>The antennas in the order that reads best: outer rings first, opposite sectors in turn.</summary>
        public static ReadOnlyCollection<ushort> GetOptimizedAntennaList(ReaderModel model)
        {
            ushort count = DefaultAntennaCount(model);
            if (!IsSpatial(model)) return Enumerable.Range(1, count).Select(id => (ushort)id).ToList().AsReadOnly();
            return Antennas(model)
                .OrderByDescending(a => a.Ring)
                .ThenBy(a => System.Array.IndexOf(SectorOrder, a.Sector))
                .ThenBy(a => a.Id)
                .Select(a => a.Id).ToList().AsReadOnly();
        }

        public static IEnumerable<ushort> GetAvailableSectors(ReaderModel model)
        {
            return IsSpatial(model) ? Enumerable.Range(1, SectorsPerRing + 1).Select(s => (ushort)s).ToList() : new List<ushort>();
        }

        public static IEnumerable<ushort> GetAntennaIdsBySector(ushort sector, ReaderModel model)
        {
            return Antennas(model).Where(a => a.Sector == sector).Select(a => a.Id).ToList();
        }

        public static IEnumerable<ushort> GetAntennaIdsByRing(IEnumerable<ushort> rings, ReaderModel model)
        {
            List<ushort> wanted = rings.ToList();
            return Antennas(model).Where(a => wanted.Contains(a.Ring)).Select(a => a.Id).ToList();
        }

        /// <summary>Each antenna of a spatial model with its ring and sector (both 1 for the centre ones).</summary>
        private static IEnumerable<(ushort Id, ushort Ring, ushort Sector)> Antennas(ReaderModel model)
        {
            if (!IsSpatial(model)) yield break;
            int count = DefaultAntennaCount(model);
            int centre = count % SectorsPerRing == 0 ? SectorsPerRing : count % SectorsPerRing;
            for (int id = 1; id <= count; id++)
            {
                if (id <= centre)
                {
                    yield return ((ushort)id, 1, 1);
                    continue;
                }
                int k = id - centre - 1;
                yield return ((ushort)id, (ushort)(2 + k / SectorsPerRing), (ushort)(FirstSector + k % SectorsPerRing));
            }
        }
    }
}
