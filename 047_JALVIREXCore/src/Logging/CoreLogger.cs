/*
 * Adapts the add-in ILogger interface to the shared rolling log, filling in a category and
 * subcategory when the caller leaves them blank. Every call first checks whether rolling logging
 * is enabled. LogMessageBegin stores each begun message by id, so LogMessageEnd can retrieve it,
 * remove it and pass it back to the rolling log to close it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using JALVIREX.Logger.Logging;

namespace JALVIREX.Core.Logging
{
    internal sealed class CoreLogger : JALVIREX.AddIns.Contracts.ILogger
    {
        /// <summary>
        /// The category used for messages that carry a Framework property; _categoryEnum is the
        /// default otherwise.
        /// </summary>
        private readonly Category _callingCategoryEnum;
        private readonly Category _categoryEnum;
        private readonly string _subcategory;

        public bool IsEnabled => JALVIREX.Logger.JalvirexRollingLog.Instance.RollingLogConfiguration.Enabled;

        private readonly ConcurrentDictionary<Guid, LogMessage> _loggedMessages = new ConcurrentDictionary<Guid, LogMessage>();

        public CoreLogger(Category callingCategory, Category category, string subcategory)
        {
            _callingCategoryEnum = callingCategory;
            _categoryEnum = category;
            _subcategory = subcategory;
        }

        public void LogMessage(string category, string subCategory, string message, TraceEventType eventType, int priorityId, DateTime? startTimeUtc, IDictionary<string, object> properties, string memberName, string sourceFilePath, int sourceLineNumber)
        {
            if (!IsEnabled)
            {
                return;
            }

            GetStandardLogInformation(category, subCategory, properties, out category, out subCategory);

            JALVIREX.Logger.JalvirexRollingLog.Instance.LogMessage(message, category, subCategory, eventType, properties, memberName, sourceFilePath, sourceLineNumber);
        }

        public Guid LogMessageBegin(string category, string subCategory, string message, TraceEventType eventType, int priorityId, DateTime? startTimeUtc, IDictionary<string, object> properties, bool allowChildMessages, string memberName, string sourceFilePath, int sourceLineNumber)
        {
            if (!IsEnabled)
            {
                // When logging is disabled, Guid.Empty is returned and nothing is stored.
                return Guid.Empty;
            }

            GetStandardLogInformation(category, subCategory, properties, out category, out subCategory);

            var msg = JALVIREX.Logger.JalvirexRollingLog.Instance.LogMessageBegin(message, category, subCategory, eventType, properties,
                memberName, sourceFilePath, sourceLineNumber);

            // Held until LogMessageEnd removes it, so a begun message that is never ended stays in
            // this dictionary.
            _loggedMessages.TryAdd(msg.Id, msg);

            return msg.Id;
        }

        public void LogMessageEnd(Guid id, string message, TraceEventType? eventType, DateTime? endTimeUtc, IDictionary<string, object> properties)
        {
            LogMessage beganMessage;
            _loggedMessages.TryRemove(id, out beganMessage);
            JALVIREX.Logger.JalvirexRollingLog.Instance.LogMessageEnd(beganMessage, message, new EventType(eventType.Value), properties,
                endTimeUtc);
        }

        #region Private methods

        /// <summary>
        /// Example: a blank category with properties containing the key Framework gives the calling
        /// category's name; a blank category without it gives the default category; a non-blank
        /// category is kept. A blank subcategory becomes the constructor's subcategory.
        /// </summary>
        private void GetStandardLogInformation(string categoryIn, string subCategoryIn, IDictionary<string, object> properties, out string category, out string subCategory)
        {
            category = categoryIn;
            if (string.IsNullOrWhiteSpace(category))
            {
                category = _categoryEnum.ToString();
                if (properties != null)
                {
                    if (properties.ContainsKey("Framework")) //if the log msg came from the core sdk, set the category as the framework
                    {
                        category = _callingCategoryEnum.ToString();
                    }
                }
            }

            subCategory = subCategoryIn;
            if (string.IsNullOrWhiteSpace(subCategory))
            {
                subCategory = _subcategory;
            }


        }

        #endregion
    }
}
