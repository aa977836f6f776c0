// Stand-in for Microsoft.VisualBasic.CompilerServices (Conversions, Operators, DesignerGeneratedAttribute): the VB
// conversion rules DalveRex relies on ("0" is False, any other number is True, numbers round half to even).
using System;
using System.Globalization;

namespace Microsoft.VisualBasic.CompilerServices
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class DesignerGeneratedAttribute : Attribute
    {
    }

    public static class Conversions
    {
        public static string ToString(int Value)
        {
            return Value.ToString(CultureInfo.CurrentCulture);
        }

        public static string ToString(double Value)
        {
            return Value.ToString("R", CultureInfo.CurrentCulture);
        }

        public static string ToString(DateTime Value)
        {
            if (Value.TimeOfDay.Ticks == 0)
            {
                return Value.ToString("d", CultureInfo.CurrentCulture);
            }
            if (Value.Date == DateTime.MinValue.Date)
            {
                return Value.ToString("T", CultureInfo.CurrentCulture);
            }
            return Value.ToString("G", CultureInfo.CurrentCulture);
        }

        public static double ToDouble(string Value)
        {
            if (Value == null)
            {
                return 0;
            }
            string s = Value.Trim();
            if (s.StartsWith("&H", StringComparison.OrdinalIgnoreCase))
            {
                return Convert.ToInt64(s.Substring(2), 16);
            }
            double result;
            if (double.TryParse(s, NumberStyles.Any, CultureInfo.CurrentCulture, out result))
            {
                return result;
            }
            throw new InvalidCastException("Conversion from string \"" + Value + "\" to type 'Double' is not valid.");
        }

        public static bool ToBoolean(string Value)
        {
            if (Value == null)
            {
                return false;
            }
            bool b;
            if (bool.TryParse(Value.Trim(), out b))
            {
                return b;
            }
            try
            {
                return ToDouble(Value) != 0;
            }
            catch (InvalidCastException)
            {
                throw new InvalidCastException("Conversion from string \"" + Value + "\" to type 'Boolean' is not valid.");
            }
        }

        public static int ToInteger(string Value)
        {
            return checked((int)Math.Round(ToDouble(Value), MidpointRounding.ToEven));
        }

        public static ushort ToUShort(string Value)
        {
            return checked((ushort)Math.Round(ToDouble(Value), MidpointRounding.ToEven));
        }
    }

    public static class Operators
    {
        public static int CompareString(string Left, string Right, bool TextCompare)
        {
            int c = TextCompare
                ? string.Compare(Left ?? "", Right ?? "", CultureInfo.CurrentCulture, CompareOptions.IgnoreCase | CompareOptions.IgnoreKanaType | CompareOptions.IgnoreWidth)
                : string.CompareOrdinal(Left ?? "", Right ?? "");
            return c < 0 ? -1 : (c > 0 ? 1 : 0);
        }
    }
}
