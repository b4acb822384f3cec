// Stand-in for Infragistics WPF (Infragistics.Windows): not the product. Lengths in device units
// and type helpers.
using System;

namespace Infragistics.Windows
{
    public enum DeviceUnitType
    {
        DeviceIndependentUnit,
        Pixel,
        Point,
        Inch,
        Centimeter,
    }

    /// <summary>A length in a given unit.</summary>
    public struct DeviceUnitLength
    {
        public DeviceUnitLength(double value, DeviceUnitType unitType)
        {
            Value = value;
            UnitType = unitType;
        }

        public double Value { get; }
        public DeviceUnitType UnitType { get; }

        /// <summary>The length in points (1/72 inch).</summary>
        public double ToPoints()
        {
            switch (UnitType)
            {
                case DeviceUnitType.Point:
                    return Value;
                case DeviceUnitType.Inch:
                    return Value * 72d;
                case DeviceUnitType.Centimeter:
                    return Value * 72d / 2.54d;
                default:
                    return Value * 72d / 96d;
            }
        }
    }

    public static class Utilities
    {
        /// <summary>Whether the type (or its nullable underlying type) is a number type.</summary>
        public static bool IsNumericType(Type type)
        {
            if (type == null)
            {
                return false;
            }
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsEnum)
            {
                return false;
            }
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }
    }
}
