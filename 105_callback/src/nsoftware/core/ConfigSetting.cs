/*
 * Parses one configuration string of the form name[key]=value into a property name, an optional
 * bracketed key and a value; text without '=' becomes a query for the property. Cnx.Do_Config
 * matches the property by name, ignoring case, and reads the value through typed getters that
 * throw CoreException on unparsable text.
 */
using System;
using System.Globalization;
using nsoftware.core.j2cs;

namespace nsoftware.core
{
	class ConfigSetting
	{
		
		public ConfigSetting(String configString) : this(configString, false)
		{
		}
		
		
		
		private String property = "";
		
		private String value = "";
		
		private bool isQuery = false;
		
		/// <summary>
		/// Stays -1 until GetArrayIndex parses a numeric key.
		/// </summary>
		private int arrayIndex = - 1;
		
		private String key = "";
		
		public ConfigSetting(String configString, bool escape)
		{
			// Null or empty input leaves an empty property and value with isQuery false.
			if (configString == null || configString.Length == 0)
			{
			}
			else
			{
				int eq = configString.IndexOf("=", StringComparison.Ordinal);
				if (eq == - 1)
				{
					isQuery = true;
					property = configString.Trim();
				}
				else
				{
					property = Converter.GetSubstring(configString, 0, eq).Trim();
					// For "name=" with nothing after '=', the value stays empty.
					if (eq < configString.Length - 1)
					{
						value = Converter.GetSubstring(configString, eq + 1).Trim();
					}
					// A leading quote is dropped, and a trailing one too if present, so "\"a b\""
					// yields a b; the outer trim happened before, so spaces inside the quotes
					// survive.
					if (value.StartsWith("\"", StringComparison.Ordinal))
					{
						int valueLength = value.Length;
						if (value[valueLength - 1] == '"')
						{
							valueLength--;
						}
						value = Converter.GetSubstring(value, 1, valueLength);
						// With escape on, \r, \n and \t become control characters and any other
						// escaped character stands for itself, so \\ gives one backslash; a
						// backslash as the last character is kept as is.
						if (escape)
						{
							ByteBuffer replaced = new ByteBuffer();
							for (int i = 0; i < value.Length; i++)
							{
								if (value[i] == '\\' && i + 1 < value.Length)
								{
									i++;
									if (value[i] == 'r')
									{
										replaced.Append('\r');
									}
									else if (value[i] == 'n')
									{
										replaced.Append('\n');
									}
									else if (value[i] == 't')
									{
										replaced.Append('\t');
									}
									else
									{
										replaced.Append(value[i]);
									}
								}
								else
								{
									replaced.Append(value[i]);
								}
							}
							value = replaced.ToString();
						}
					}
				}
				// Bracket handling: "Items[3]=x" gives property Items and key 3; text after ']' is
				// joined back, so "A[k]B" gives property AB; without ']' everything after '['
				// becomes the key.
				eq = property.IndexOf("[", StringComparison.Ordinal);
				if (eq != - 1)
				{
					int end = property.IndexOf("]", eq, StringComparison.Ordinal);
					if (end < 0)
					{
						end = property.Length;
					}
					if (end != eq)
					{
						key = Converter.GetSubstring(property, eq + 1, end).Trim();
					}
					property = Converter.GetSubstring(property, 0, eq) + ((end == property.Length)?"":Converter.GetSubstring(property, end + 1));
				}
			}
		}
		
		
		public int GetArrayIndex()
		{
			// Parses lazily and caches a success; a non-numeric or empty key leaves -1 and is
			// parsed again on every call.
			if (arrayIndex < 0)
			{
				try
				{
					arrayIndex = Int32.Parse(key);
				}
				catch (System.Exception)
				{
				}
			}
			return arrayIndex;
		}
		
		public String GetKey()
		{
			return key;
		}
		
		public bool IsQuery()
		{
			return isQuery;
		}
		
		public bool Matches(String property)
		{
			return Converter.GetEqualsIgnoreCase(this.property, property);
		}
		
		public String GetProperty()
		{
			return property;
		}
		
		public String GetValue()
		{
			return value;
		}
		
		public String GetValueAsString()
		{
			return value;
		}
		
		public bool GetValueAsBoolean()
		{
			// Accepts 1/yes/true and 0/no/false after lowercasing and trimming; anything else,
			// including an empty value, throws.
			String val = value.ToLower(CultureInfo.InvariantCulture).Trim();
			if (val.Equals("1") || val.Equals("yes") || val.Equals("true"))
			{
				return true;
			}
			else if (val.Equals("0") || val.Equals("no") || val.Equals("false"))
			{
				return false;
			}
			throw new CoreException(Cnx.MYERR_INVALID_ARGUMENT_TODO, "Error parsing boolean value \"" + property + "\": [" + value + "]");
		}
		
		public int GetValueAsInteger()
		{
			String val = value.ToLower(CultureInfo.InvariantCulture).Trim();
			if (val.Equals("1") || val.Equals("yes") || val.Equals("true"))
			{
				return 1;
			}
			else if (val.Equals("0") || val.Equals("no") || val.Equals("false"))
			{
				return 0;
			}
			// After the word forms, a 0x prefix sends the remaining text to
			// Converter.ToIntFromHex, otherwise Int32.Parse reads it as decimal; any failure
			// becomes a CoreException naming the property and the raw value.
			try
			{
				if (val.StartsWith("0x", StringComparison.Ordinal))
				{
					return (int) Converter.ToIntFromHex(Converter.GetSubstring(val, 2));
				}
				return Int32.Parse(val);
			}
			catch (System.Exception)
			{
				throw new CoreException(Cnx.MYERR_INVALID_ARGUMENT_TODO, "Error parsing integer value \"" + property + "\": [" + value + "]");
			}
		}

        /// <summary>
        /// Unlike GetValueAsInteger, the yes/no/true/false words are not accepted here.
        /// </summary>
        public long GetValueAsLong()
        {
            String val = value.ToLower(CultureInfo.InvariantCulture).Trim();
            try
            {
                if (val.StartsWith("0x", StringComparison.Ordinal))
                {
                    return Converter.ToLongFromHex(Converter.GetSubstring(val, 2));
                }
                return Int64.Parse(val);
            }
            catch (System.Exception)
            {
                throw new CoreException(Cnx.MYERR_INVALID_ARGUMENT_TODO, "Error parsing long value \"" + property + "\": [" + value + "]");
            }
        }
    }
}
