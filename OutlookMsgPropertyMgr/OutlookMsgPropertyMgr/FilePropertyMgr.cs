using System;
using System.Collections.Generic;
using System.IO;
using Common.ManagedUtils;
using Common.ManagedUtils.PropertyUtil;
using JALVIREX.AddIns.Contracts;
using MsgReader.Outlook;

namespace OutlookMsgPropertyMgr
{
    /// <summary>
    /// Reads a saved Outlook message (.msg) with the MsgReader package: subject, sender, recipients and
    /// the sent and received times, as shell properties.
    /// </summary>
    public sealed class FilePropertyMgr : IFilePropertyMgr
    {
        private const string SummaryPropertySetId = "{F29F85E0-4FF9-1068-AB91-08002B27B3D9}";
        private const string MessagePropertySetId = "{E3E0584C-B788-4A5A-BB20-7F5A44C9ACDD}";
        private const int SharingViolationHResult = unchecked((int)0x80070020);

        private readonly CommonManagedUtilsFactory _factory;

        public FilePropertyMgr(CommonManagedUtilsFactory factory)
        {
            _factory = factory ?? throw new ArgumentNullException(nameof(factory));
        }

        public ResultStatus GetFileProperties(string fileName, List<IFilePropertyData> properties)
        {
            if (!File.Exists(fileName))
                return ResultStatus.FileNotFound;
            try
            {
                using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (var message = new Storage.Message(stream))
                {
                    Add(properties, SummaryPropertySetId, "3", "Subject", DataTypeEnum.String, message.Subject);
                    Add(properties, MessagePropertySetId, "13", "From", DataTypeEnum.String, message.Sender?.DisplayName);
                    Add(properties, MessagePropertySetId, "16", "To", DataTypeEnum.String, message.GetEmailRecipients(RecipientType.To, false, false));
                    Add(properties, MessagePropertySetId, "19", "Date sent", DataTypeEnum.DateTime, message.SentOn);
                    Add(properties, MessagePropertySetId, "20", "Date received", DataTypeEnum.DateTime, message.ReceivedOn);
                }
                return ResultStatus.Success;
            }
            catch (FileNotFoundException)
            {
                return ResultStatus.FileNotFound;
            }
            catch (UnauthorizedAccessException)
            {
                return ResultStatus.AccessDenied;
            }
            catch (IOException ex) when (ex.HResult == SharingViolationHResult)
            {
                return ResultStatus.SharingViolation;
            }
            catch (Exception)
            {
                return ResultStatus.Failed;
            }
        }

        private void Add(List<IFilePropertyData> properties, string propertySetId, string propertyId, string name, DataTypeEnum dataType, object value)
        {
            if (value == null || value is string text && text.Length == 0)
                return;
            properties.Add(_factory.CreateFilePropertyData(propertySetId, propertyId, name, dataType, value));
        }
    }
}
