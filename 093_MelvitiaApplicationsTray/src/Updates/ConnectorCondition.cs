/*
 * Marks an update version rule as depending on connectors, and hands the actual check to one
 * static handler function. ConditionHandler must be assigned before any instance is built or
 * evaluated. ConnectorTypes holds the raw list that the handler interprets.
 */
using System;
using System.Xml.Serialization;
using Autodesk.Common.Logging;
using Melvitia.Common.Utilities;
using Melvitia.Server.Core.Utils;
using static Melvitia.Server.Core.Utils.Logging;

namespace Melvitia.Applications.Tray.Updates
{
    [Serializable]
    public sealed class ConnectorCondition : VersionRuleCondition
    {
        public static Func<ConnectorCondition, bool> ConditionHandler { get; set; }

        /// <summary>
        /// XmlSerializer calls this constructor while reading a rule's Conditions, so an unset
        /// handler makes deserialization itself fail.
        /// </summary>
        public ConnectorCondition()
        {
            ValidateConditionHandler();
        }

        [XmlAttribute]
        public string ConnectorTypes { get; set; }

        public override bool IsConditionSatisfied()
        {
            // Checked again because the static handler can be cleared after an instance was built.
            ValidateConditionHandler();

            return ConditionHandler(this);
        }

        private static void ValidateConditionHandler()
        {
            if (ConditionHandler == null)
            {
                var message = "Can not construct ConnectorCondition because handler was not configured";

                Logger?.Log(LogType.Error, Tags.Updater, null, message);

                throw new InvalidOperationException(message);
            }
        }

        public override string ToString()
        {
            return "ConnectorCondition: " + ConnectorTypes;
        }
    }
}
