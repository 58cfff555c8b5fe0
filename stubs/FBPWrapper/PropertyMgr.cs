// Stand-in for FBPWrapper.PropertyMgr. The stand-in keeps an Inventor file's properties as text
// lines "PROP <setId>|<id>|<name>|<dataType>|<value>" (other lines are kept as they are).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Common.ManagedUtils.PropertyUtil;
using FBPWrapper.Contracts;
using JALVIREX.AddIns.Contracts;

namespace FBPWrapper
{
    public sealed class PropertyMgr : IPropertyMgr
    {
        private string _fileName;
        private bool _readWrite;
        private List<string> _lines;

        public OpenFileResult OpenFile(string fileName, bool readWrite)
        {
            if (!File.Exists(fileName))
                return OpenFileResult.InvalidFile;
            if (readWrite && new FileInfo(fileName).IsReadOnly)
                return OpenFileResult.AccessDenied;
            _fileName = fileName;
            _readWrite = readWrite;
            _lines = File.ReadAllLines(fileName).ToList();
            return OpenFileResult.Success;
        }

        private IEnumerable<string[]> Props() =>
            _lines.Where(l => l.StartsWith("PROP ", StringComparison.Ordinal)).Select(l => l.Substring(5).Split('|'));

        public string[] GetPropertySetIds() => Props().Select(f => f[0]).Distinct().ToArray();

        public IEnumerable<IFilePropertyData> GetFilePropertiesFromPropertySet(string propertySetId) =>
            Props().Where(f => string.Equals(f[0], propertySetId, StringComparison.OrdinalIgnoreCase))
                .Select(f => (IFilePropertyData)new FilePropertyData(f[0], f[1], f[2], (DataTypeEnum)Enum.Parse(typeof(DataTypeEnum), f[3]), f[4]))
                .ToList();

        /// <summary>
        /// Writes one property, found by id or by name (the sets read by name are written by name); with
        /// mustExist it fails when the file has no such property. A found property keeps its id and name.
        /// </summary>
        public bool WriteBack(IFilePropertyData property, bool mustExist)
        {
            if (_lines == null || !_readWrite)
                return false;
            string value = "|" + property.DataType + "|" + Convert.ToString(property.PropertyValue, CultureInfo.InvariantCulture);
            int index = _lines.FindIndex(l => l.StartsWith("PROP " + property.PropertySetId + "|", StringComparison.OrdinalIgnoreCase) &&
                l.Split('|').Skip(1).Take(2).Contains(property.PropertyId));
            if (index < 0 && mustExist)
                return false;
            if (index < 0)
                _lines.Add("PROP " + string.Join("|", property.PropertySetId, property.PropertyId, property.PropertyName) + value);
            else
                _lines[index] = string.Join("|", _lines[index].Split('|').Take(3)) + value;
            File.WriteAllLines(_fileName, _lines);
            return true;
        }

        public void Close()
        {
            _fileName = null;
            _lines = null;
        }
    }
}
