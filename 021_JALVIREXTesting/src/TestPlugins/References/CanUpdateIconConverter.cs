/*
 * Turns a boolean-like binding value into an icon. A value whose text parses as true gives the
 * edit icon, false gives the no-edit icon, and anything else, including null, gives null.
 * Converting back is not supported.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using JALVIREX.PresentationFramework.Utils;

namespace JALVIREX.Testing.TestPlugins.References
{
    public class CanUpdateIconConverter : IValueConverter
    {
        #region Convert

        public Object Convert(object value, Type targetType,
                        object parameter, CultureInfo culture)
        {

            bool flag = false;
            // Parsing works on the ToString text, so both a bool and the string "False" convert;
            // text such as "1" fails and yields null.
            if (value != null && bool.TryParse(value.ToString(), out flag))
            {
                if (flag)
                {
                    return ImageManager.EditIcon;
                }
                else
                {
                    return ImageManager.NoEditIcon;
                }
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType,
                        object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
