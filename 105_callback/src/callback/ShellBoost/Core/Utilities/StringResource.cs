using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace callback.ShellBoost.Core.Utilities
{
    /// <summary>
    /// A string table block holds 16 counted UTF-16 strings; block N covers ids (N-1)*16 through
    /// (N-1)*16+15.
    /// </summary>
    sealed class StringResource : Resource
    {

        public IReadOnlyDictionary<ushort, string> Strings
        {
            get
            {
                // Use to load data if required
                var _ = Data;
                // Reading Data first runs LoadData, which fills _strings.
                return _strings;
            }
        }

        readonly Dictionary<ushort, string> _strings = new Dictionary<ushort, string>();


        public bool SetValue(ushort id, string str)
        {
            // Use to load data if required
            var _ = Data;
            if (str == null)
            {
                if (!_strings.Remove(id))
                    return false;
            }
            else
            {
                // Only existing ids can be changed; an unknown id throws instead of adding a new
                // entry.
                if (!_strings.TryGetValue(id, out string oldValue))
                    throw new ArgumentException(null, nameof(id));
                if (oldValue == str)
                    return false;
                _strings[id] = str;
            }

            // The block is rebuilt in full, and setting Data marks it changed for Commit.
            WriteData();
            return true;
        }

        private void WriteData()
        {
            using (var stream = new MemoryStream())
            {
                var writer = new BinaryWriter(stream, Encoding.Unicode);
                for (int i = 0; i < 16; i++)
                {
                    // For block 7 and i=2, (7-1)<<4|2 gives id 98.
                    ushort id = (ushort)(NameInteger - 1 << 4 & 0xffff | i & 0xffff);

                    if (_strings.TryGetValue(id, out string value))
                    {
                        // Each entry is a character count followed by the characters with no
                        // terminator; an empty slot is written as count 0.
                        writer.Write((ushort)value.Length);
                        writer.Write(value.ToCharArray());
                    }
                    else
                    {
                        writer.Write((ushort)0);
                    }
                }
                Data = stream.ToArray();
            }
        }

        protected override byte[] LoadData()
        {
            var data = base.LoadData();
            if (data != null && data.Length > 0)
            {
                using (Stream stream = new MemoryStream(data))
                {
                    var reader = new BinaryReader(stream, Encoding.Unicode);
                    for (int i = 0; i < 16; i++)
                    {
                        // A block may end early; slots past the end are left out and come back as
                        // zero-length on write.
                        if (reader.BaseStream.Position == data.Length)
                            break;

                        ushort id = (ushort)(NameInteger - 1 << 4 & 0xffff | i & 0xffff);
                        int length = reader.ReadInt16();
                        if (length != 0)
                        {
                            var value = new string(reader.ReadChars(length));
                            _strings.Add(id, value);
                        }
                    }
                }
            }
            return data;
        }

        internal StringResource(ResourceFile file, string type, string name, ushort langId) : base(file, type, name, langId)
        {
        }
    }
}
