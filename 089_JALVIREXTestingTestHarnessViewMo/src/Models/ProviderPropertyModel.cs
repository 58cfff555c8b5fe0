using Autodesk.PresentationCore;
using JALVIREX.Service.Contracts;

namespace JALVIREX.Testing.TestHarness.Models
{
    /// <summary>
    /// One provider input property as the harness edits it: a configured property (read-only ones
    /// can't be edited, none can be deleted) or one the user added.
    /// </summary>
    public class ProviderPropertyModel : NotifyPropertyChangedAbstractBase
    {
        private string m_Name;
        private string m_Value;
        private bool m_Changed;

        public ProviderPropertyModel(ProviderPropertyConfig config)
            : this(config.Name, config.Value, config.ReadOnly)
        {
            Id = config.Id;
            DefaultValue = config.DefaultValue;
        }

        public ProviderPropertyModel(string name, string value, bool readOnly)
        {
            m_Name = name;
            m_Value = value;
            ReadOnly = readOnly;
        }

        public byte[] Id { get; }

        public string DefaultValue { get; }

        public bool ReadOnly { get; }

        public bool AllowEditName { get; set; }

        public bool CanDelete { get; set; }

        public string Name
        {
            get { return m_Name; }
            set { ChangeProperty("Name", ref m_Name, ref value); }
        }

        public string Value
        {
            get { return m_Value; }
            set { ChangeProperty("Value", ref m_Value, ref value); }
        }

        /// <summary>Set when the value was edited and not yet saved to the configuration.</summary>
        public bool Changed
        {
            get { return m_Changed; }
            set { ChangeProperty("Changed", ref m_Changed, ref value); }
        }
    }
}
