using System;
using System.Runtime.InteropServices;

namespace callback.ShellBoost.Core.Utilities
{
    class Resource : IDisposable
    {
        public ushort LangId { get; }

        public string Name { get; }

        public string Type { get; }

        public ushort TypeInteger
        {
            get
            {
                // Type "#6" gives 6; a string type gives 0, which makes TypePtr marshal the string
                // instead.
                return Type.StartsWith("#") ?
                    ushort.Parse(Type.Substring(1)) :
                    (ushort)0;
            }
        }

        public ushort NameInteger
        {
            get
            {
                return Name.StartsWith("#") ?
                    ushort.Parse(Name.Substring(1)) :
                    (ushort)0;
            }
        }

        internal IntPtr NamePtr
        {
            get
            {
                ushort value = NameInteger;
                // Ids 1 and up are passed as integer pseudo-pointers; 0 means a string name, which
                // is allocated once and kept until FreePtrs.
                if (value != 0)
                {
                    return new IntPtr(value);
                }
                else if (_namePtr == IntPtr.Zero)
                {
                    _namePtr = Marshal.StringToHGlobalUni(Name);
                }
                return _namePtr;
            }
        }

        internal IntPtr TypePtr
        {
            get
            {
                ushort value = TypeInteger;
                if (value != 0)
                {
                    return new IntPtr(value);
                }
                else if (_typePtr == IntPtr.Zero)
                {
                    _typePtr = Marshal.StringToHGlobalUni(Type);
                }
                return _typePtr;
            }
        }

        internal void FreePtrs()
        {
            if (_namePtr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_namePtr);
                _namePtr = IntPtr.Zero;
            }
            if (_typePtr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_typePtr);
                _typePtr = IntPtr.Zero;
            }
        }
        public string TypeName
        {
            get
            {
                var resourceType = ResourceType;
                if (resourceType == ResourceType.RT_NAMED)
                    return Type;

                return resourceType.ToString();
            }
        }
        public ResourceType ResourceType => GetResourceType(Type);

        [CLSCompliant(false)]
        public byte[] Data
        {
            get
            {
                // Loaded lazily; once data is set it is never reloaded from the file.
                if (_dataLoaded)
                    return _data;

                _data = LoadData();
                _dataLoaded = true;
                return _data;
            }
            set
            {
                // Setting bytes equal to the current ones does not mark the resource changed, so
                // Commit skips it.
                if (Equals(_data, value))
                    return;

                _data = value;
                _dataChanged = true;
                _dataLoaded = true;
            }
        }

        static bool Equals(byte[] left, byte[] right)
        {
            if (left == null)
                return right == null;

            // Reference equality is a shortcut; the loop below compares the contents byte by byte.
            if (left.Equals(right))
                return true;

            if (right == null)
                return false;

            if (left.Length != right.Length)
                return false;

            for (int i = 0; i < left.Length; i++)
            {
                if (left[i] != right[i])
                    return false;
            }

            return true;
        }

        byte[] _data;
        bool _dataLoaded;
        internal bool _dataChanged;

        public override string ToString() => TypeName + ":" + Name + ":" + LangId;

        protected virtual byte[] LoadData() => _file.LoadData(this);

        internal ResourceFile _file;

        IntPtr _namePtr;
        IntPtr _typePtr;
        
        public static ResourceType GetResourceType(string type)
        {
            if (type == null)
                throw new ArgumentNullException(nameof(type));
            // "#6" is converted to its ResourceType value; any other name, or a number that will
            // not convert, gives RT_NAMED.
            if (type.Length > 0 && type.StartsWith("#"))
                return Conversions.ChangeType(type.Substring(1), ResourceType.RT_NAMED);
            return ResourceType.RT_NAMED;
        }

        internal Resource(ResourceFile file, string type, string name, ushort langId)
        {
            _file = file;
            Type = type;
            Name = name;
            LangId = langId;
        }

        public virtual void Dispose() => FreePtrs();
    }
}
