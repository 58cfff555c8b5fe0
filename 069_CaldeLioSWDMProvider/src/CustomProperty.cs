using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Globalization;
using CaldeLio.SWDMProvider.Enums;
using CaldeLio.SWDMProvider.Helpers;
using SolidWorks.Interop.swdocumentmgr;

namespace CaldeLio.SWDMProvider
{
    /// <summary>
    /// Позволяет получать информацию из пользовательских свойств документа (объект содержит имя, тип, значение)
    /// </summary>
    public class CustomProperty
    {
        /// <summary>
        /// Имя пользовательского свойства
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Тип значения пользовательского свойства
        /// </summary>
        public CustomInfoType Type { get; private set; }

        /// <summary>
        /// Значение пользовательского свойства
        /// </summary>
        public object Value { get; private set; }

        /// <summary>
        /// Строковое значение пользовательского свойства
        /// </summary>
        public string StringValue
        {
            get
            {
                string sResult = null;
                // Dates are written with invariant formatting so the text can be read back by the
                // invariant fallback in ParseDateFromString.
                if (Type == CustomInfoType.Date)
                {
                    sResult = Convert.ToString((dynamic)Value, CultureInfo.InvariantCulture.DateTimeFormat);
                }
                else if (Type == CustomInfoType.Number)
                {
                    // Numbers use the invariant decimal point, matching the invariant parse in
                    // ParseNumberFromString; a value of 2.5 always becomes "2.5", never "2,5".
                    sResult = Convert.ToString((dynamic)Value, CultureInfo.InvariantCulture.NumberFormat);
                }
                else
                {
                    // Text and YesOrNo values go through the dynamic overload; a null Value yields
                    // an empty string, so an empty property survives the round trip back to null.
                    sResult = Convert.ToString((dynamic)Value);
                }
                return sResult;
            }
        }
        /// <summary>
        /// Связанное свойство, при наличии
        /// </summary>
        public string LinkValue { get; private set; }

        /// <summary>
        /// Создает объект CustomProperty без заполнения его свойств
        /// </summary>
        public CustomProperty()
        {
        }

        /// <summary>
        /// Создает и заполняет свойства объекта пользовательского свойства
        /// </summary>
        /// <param name="name">Имя свойства</param>
        /// <param name="type">Тип значения свойства</param>
        /// <param name="value">Строковое значение свойства</param>
        public CustomProperty(string name, CustomInfoType type, string value)
        {
            Init(name, type, value);
        }

        private void Init(string name, CustomInfoType type, string value)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException(string.Format("'name'[{0}] is incorrect", dumpStr(name)));
            }
            Name = name;
            Type = type;
            // An unparsable date or number throws FormatException from here, and the object is
            // then left with Name and Type set but Value unchanged.
            Value = CastStringValue(type, value);
        }

        /// <summary>
        /// Заполняет значения свойств объекта CustomProperty значениями пользовательского свойства.
        /// Пользовательское свойство получается из внешнего источника.
        /// </summary>
        /// <param name="name">Имя свойства</param>
        /// <param name="type">Тип значения свойства</param>
        /// <param name="value">Строковое значение свойства</param>
        /// <param name="linkValue">Связанное свойство, при наличии</param>
        /// <returns>true, если свойства заполнены успешно, иначе - false</returns>
        internal bool ConvertToProperties(string name, SwDmCustomInfoType type, string value, string linkValue)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException(string.Format("'name'[{0}] is incorrect", dumpStr(name)));
            }

            Name = name;
            // The cast is by underlying integer value, so CustomInfoType must keep the same
            // numbers as SwDmCustomInfoType.
            Type = EnumToConverter<CustomInfoType>.Convert(type);
            // LinkValue is stored as given and is never parsed or checked.
            Value = CastStringValue(Type, value);
            LinkValue = linkValue;
            return true;
        }

        /// <summary>
        /// Устаналивает значение пользовательского свойства по значениям свойств объекта CustomProperty
        /// </summary>
        /// <param name="type">Тип свойства</param>
        /// <param name="value">Строковое значение свойства</param>
        internal void ConvertFromProperties(out SwDmCustomInfoType type, out string value)
        {
            // Maps back by integer value; Unknown (0) is passed on as 0.
            type = EnumToConverter<SwDmCustomInfoType>.Convert(Type);
            value = StringValue;
        }

        private static object CastStringValue(CustomInfoType type, string value)
        {
            object result = null;
            switch (type)
            {
                case CustomInfoType.Date:
                    result = ParseDateFromString(value);
                    break;
                case CustomInfoType.Number:
                    result = ParseNumberFromString(value);
                    break;
                case CustomInfoType.Text:
                    result = value;
                    break;
                case CustomInfoType.YesOrNo:
                    result = ParseBoolFromString(value);
                    break;
                default:
                    // Any type outside the four known ones yields a null Value, which StringValue
                    // later turns into an empty string.
                    result = null;
                    break;
            }
            return result;
        }

        private static DateTime? ParseDateFromString(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            var format = GetSystemDateFormat();
            CultureInfo culture = format.Item1;
            string dateFormat = format.Item2;
            DateTime resultDateTime;
            // The user's short date pattern is tried first, then any invariant form, so text
            // written by StringValue is still accepted on another locale.
            if (!DateTime.TryParseExact(value, dateFormat, culture.DateTimeFormat, DateTimeStyles.None, out resultDateTime))
            {
                if (!DateTime.TryParse(value, CultureInfo.InvariantCulture.DateTimeFormat, DateTimeStyles.None, out resultDateTime))
                {
                    throw new FormatException("String \"" + value + "\" was not recognized as a valid DateTime.");
                }
            }
            return resultDateTime;
        }

        private static double? ParseNumberFromString(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            int intResult;
            // Whole numbers take the integer path first; for example "42" becomes 42.0, while
            // "1e3" or "2.5" fall through to the invariant double parse.
            if (int.TryParse(value, out intResult))
            {
                return (double)intResult;
            }
            double result;
            // The invariant form with a decimal point and exponent is tried first; other text is
            // then read with the user's regional number format, so "2,5" on a comma-decimal
            // locale parses as 2.5 and "1,000" on a point-decimal locale parses as 1000.
            if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out result)
                && !double.TryParse(value, NumberStyles.Any, CultureInfo.GetCultureInfo((int)GetUserDefaultLCID()).NumberFormat, out result))
            {
                throw new FormatException("String \"" + value + "\" was not recognized as a valid Number.");
            }
            return result;
        }

        private static PropertyYesNoValue? ParseBoolFromString(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            // Matching ignores case; "Yes" and "true" give Yes, and any other non-empty text, such
            // as "1", gives No.
            if (value.Equals("yes", StringComparison.OrdinalIgnoreCase))
            {
                return PropertyYesNoValue.Yes;
            }
            else if (value.Equals("no", StringComparison.OrdinalIgnoreCase))
            {
                return PropertyYesNoValue.No;
            }
            else if (value.Equals("true", StringComparison.OrdinalIgnoreCase))
            {
                return PropertyYesNoValue.Yes;
            }
            else
            {
                return PropertyYesNoValue.No;
            }

        }

         private const uint LOCALE_SSHORTDATE = 0x1F;

        [DllImport("kernel32")]
        private static extern uint GetUserDefaultLCID();

        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern int GetLocaleInfoEx(string lpLocaleName, uint LCType, StringBuilder lpLCData, int cchData);


        private static Tuple<CultureInfo, string> GetSystemDateFormat()
        {
            // The culture comes from the Windows user LCID, not from the thread culture, so it
            // follows the user's regional settings.
            var Culture = System.Globalization.CultureInfo.GetCultureInfo((int)GetUserDefaultLCID());
            var buffer = new StringBuilder(500);
            // The buffer size of 500 is passed as the character limit; the return value is not
            // checked, so on failure the pattern is empty and only the invariant fallback can
            // succeed.
            GetLocaleInfoEx(Culture.Name, LOCALE_SSHORTDATE, buffer, 500);

            return new Tuple<CultureInfo, string>(Culture, buffer.ToString());
        }

        /// <summary>
        /// Used in error messages to tell a null name apart from an empty one.
        /// </summary>
        private static string dumpStr(string str)
        {
            return null == str ? "null" :  "'"+ str + "'";
        }
    }
}
