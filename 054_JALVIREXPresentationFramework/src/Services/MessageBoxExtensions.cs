/*
 * Converts the framework's MessageButton, MessageIcon and MessageResult values into their
 * DevExpress.Mvvm counterparts, and converts a DevExpress MessageResult back. Each conversion is
 * an extension method built on a switch that assigns the matching value and returns it after the
 * switch. Every switch has a default branch that throws ArgumentException with a message from
 * ExceptionMessages, so an unlisted value never passes through silently.
 */
using JALVIREX.PresentationFramework.Common;
using System;

namespace JALVIREX.PresentationFramework.Services
{
    internal static class MessageBoxExtensions
    {
        /// <summary>
        /// Maps OK, OKCancel, YesNoCancel and YesNo to the DevExpress values of the same name; any
        /// other value, for instance an integer cast to MessageButton, reaches the default branch
        /// and throws.
        /// </summary>
        public static DevExpress.Mvvm.MessageButton ToDevExMessageButton(this MessageButton button)
        {
            DevExpress.Mvvm.MessageButton enumValue;

            switch (button)
            {
                case MessageButton.OK:
                    enumValue = DevExpress.Mvvm.MessageButton.OK;
                    break;

                case MessageButton.OKCancel:
                    enumValue = DevExpress.Mvvm.MessageButton.OKCancel;
                    break;

                case MessageButton.YesNoCancel:
                    enumValue = DevExpress.Mvvm.MessageButton.YesNoCancel;
                    break;

                case MessageButton.YesNo:
                    enumValue = DevExpress.Mvvm.MessageButton.YesNo;
                    break;

                default:
                    throw new ArgumentException(ExceptionMessages.UnidentifiedTypeMessageButton);
            }
            return enumValue;
        }

        /// <summary>
        /// Icons are translated case by case rather than by numeric value, so the two enums need
        /// not share underlying numbers.
        /// </summary>
        public static DevExpress.Mvvm.MessageIcon ToDevExMessageIcon(this MessageIcon icon)
        {
            DevExpress.Mvvm.MessageIcon enumValue;

            switch (icon)
            {
                case MessageIcon.None:
                    enumValue = DevExpress.Mvvm.MessageIcon.None;
                    break;

                case MessageIcon.Error:
                    enumValue = DevExpress.Mvvm.MessageIcon.Error;
                    break;

                case MessageIcon.Question:
                    enumValue = DevExpress.Mvvm.MessageIcon.Question;
                    break;

                // This is the only pair whose names differ: Exclamation becomes DevExpress
                // Warning, so ToDevExMessageIcon(MessageIcon.Exclamation) returns
                // DevExpress.Mvvm.MessageIcon.Warning.
                case MessageIcon.Exclamation:
                    enumValue = DevExpress.Mvvm.MessageIcon.Warning;
                    break;

                case MessageIcon.Information:
                    enumValue = DevExpress.Mvvm.MessageIcon.Information;
                    break;

                default:
                    throw new ArgumentException(ExceptionMessages.UnidentifiedTypeMessageIcon);
            }
            return enumValue;
        }

        /// <summary>
        /// Converts the result chosen by default; None, OK, Cancel, Yes and No map by name and
        /// anything else throws.
        /// </summary>
        public static DevExpress.Mvvm.MessageResult ToDevExMessageResult(this MessageResult defaultResult)
        {
            DevExpress.Mvvm.MessageResult enumValue;

            switch (defaultResult)
            {
                case MessageResult.None:
                    enumValue = DevExpress.Mvvm.MessageResult.None;
                    break;

                case MessageResult.OK:
                    enumValue = DevExpress.Mvvm.MessageResult.OK;
                    break;

                case MessageResult.Cancel:
                    enumValue = DevExpress.Mvvm.MessageResult.Cancel;
                    break;

                case MessageResult.Yes:
                    enumValue = DevExpress.Mvvm.MessageResult.Yes;
                    break;

                case MessageResult.No:
                    enumValue = DevExpress.Mvvm.MessageResult.No;
                    break;

                default:
                    throw new ArgumentException(ExceptionMessages.UnidentifiedTypeMessageResult);
            }
            return enumValue;
        }

        /// <summary>
        /// Inverse of ToDevExMessageResult over the same five values, so converting a result there
        /// and back gives the starting value; any other DevExpress result throws.
        /// </summary>
        public static MessageResult ToMessageResult(this DevExpress.Mvvm.MessageResult result)
        {
            MessageResult Message;

            switch (result)
            {
                case DevExpress.Mvvm.MessageResult.None:
                    Message = MessageResult.None;
                    break;

                case DevExpress.Mvvm.MessageResult.OK:
                    Message = MessageResult.OK;
                    break;

                case DevExpress.Mvvm.MessageResult.Cancel:
                    Message = MessageResult.Cancel;
                    break;

                case DevExpress.Mvvm.MessageResult.Yes:
                    Message = MessageResult.Yes;
                    break;

                case DevExpress.Mvvm.MessageResult.No:
                    Message = MessageResult.No;
                    break;

                // Uses the same message as the forward mapping, so the exception text alone does
                // not tell which direction failed.
                default:
                    throw new ArgumentException(ExceptionMessages.UnidentifiedTypeMessageResult);
            }
            return Message;
        }

    }
}
