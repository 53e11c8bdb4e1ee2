/*
 * Keeps one app-wide display unit for positions and converts centimetre values into it. Each call
 * to SwicthDisplayPositionUnit steps from centimetres to metres to feet and back to centimetres.
 * GetPositionInCurrentUnit scales x and y by the factor of the chosen unit.
 */
namespace BrasaZa.Location.Wpf
{
    public static class PositionDisplayUnitHelper
    {
        enum DisplayPositionUnit { Centimeter, Meter, Feet };

        public const string UnitMeter = "m";
        public const string UnitFeet = "ft";
        public const string UnitCentimeter = "cm";

        static DisplayPositionUnit _appliedDisplayPositionUnit = DisplayPositionUnit.Centimeter;
        /// <summary>
        /// Stays null until the first switch, since only SwicthDisplayPositionUnit sets it, even
        /// though the unit starts as centimetres.
        /// </summary>
        public static string DisplayUnit { get; private set; }

        public static void SwicthDisplayPositionUnit()
        {
            switch (_appliedDisplayPositionUnit)
            {
                case DisplayPositionUnit.Centimeter:
                    _appliedDisplayPositionUnit = DisplayPositionUnit.Meter;
                    DisplayUnit = PositionDisplayUnitHelper.UnitMeter;
                    break;
                case DisplayPositionUnit.Meter:
                    _appliedDisplayPositionUnit = DisplayPositionUnit.Feet;
                    DisplayUnit = PositionDisplayUnitHelper.UnitFeet;
                    break;
                case DisplayPositionUnit.Feet:
                    _appliedDisplayPositionUnit = DisplayPositionUnit.Centimeter;
                    DisplayUnit = PositionDisplayUnitHelper.UnitCentimeter;
                    break;
                default:
                    _appliedDisplayPositionUnit = DisplayPositionUnit.Centimeter;
                    DisplayUnit = PositionDisplayUnitHelper.UnitCentimeter;
                    break;
            }
        }

        /// <summary>
        /// Input values are taken as centimetres and are left unchanged in that unit. Example: 250
        /// becomes 2.5 in metres and about 8.2 in feet (250 × 0.0328084).
        /// </summary>
        public static void GetPositionInCurrentUnit(ref double x, ref double y)
        {
            switch (_appliedDisplayPositionUnit)
            {
                case DisplayPositionUnit.Centimeter:
                    break;
                case DisplayPositionUnit.Meter:
                    x = x * 0.01f;
                    y = y * 0.01f;
                    break;
                case DisplayPositionUnit.Feet:
                    x = x * 0.0328084f;
                    y = y * 0.0328084f;
                    break;
            }
        }

    }
}
