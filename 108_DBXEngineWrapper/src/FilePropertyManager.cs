/*
 * Reads a drawing through NativeModule to report its file type and its properties, and writes
 * property values back. Reading keeps drawing-level properties but drops block properties unless a
 * filter selects them, and it converts each stored text value to a typed value. Updating compares
 * invariant-culture text, changes only the values that differ, then saves the drawing once.
 */
using Common.ManagedUtils;
using Common.ManagedUtils.PropertyUtil;
using DBXEngine;
using DBXEngineWrapper;
using JALVIREX.AddIns.Contracts;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

#nullable disable
namespace DBXEngineWrapper
{
  /// <summary>
  /// Implements IFilePropertyManager on the engine: reads and writes drawing properties, block
  /// attributes only for the blocks named in the filters.
  /// </summary>
  public sealed class FilePropertyManager : IFilePropertyManager
  {
    /// <summary>
    /// Parses the engine's file-type text ignoring case, and text that names no DwgFileType member
    /// gives Unrecognized.
    /// </summary>
    public DwgFileType GetFileType(string fileName) =>
      Enum.TryParse(NativeModule.ReadDrawing(fileName).FileType, true, out DwgFileType type) ? type : DwgFileType.Unrecognized;

    public IFilePropertyData[] GetFileProperties(string fileName, IBlockFilter[] blockConfig, FilePropertiesSet filePropertiesSet)
    {
      DwgDrawing drawing = NativeModule.ReadDrawing(fileName);
      // A property is kept when its set id is not a block in the drawing, or when some filter GUID
      // equals it ignoring case. A null filter array acts as empty, so every block property is
      // dropped. The property id serves as both id and name.
      return drawing.Properties
        .Where(p => !drawing.Blocks.Contains(p.SetId) || (blockConfig ?? new IBlockFilter[0]).Any(b => string.Equals(b.GUID, p.SetId, StringComparison.OrdinalIgnoreCase)))
        .Select(p => (IFilePropertyData)new FilePropertyData(p.SetId, p.Id, p.Id, (DataTypeEnum)Enum.Parse(typeof(DataTypeEnum), p.DataType), ToValue(p)))
        .ToArray();
    }

    public IUpdatedFileProperty[] UpdateFileProperties(string fileName, IFilePropertyData[] properties, IBlockFilter[] blockConfig, FilePropertiesSet filePropertiesSet)
    {
      DwgDrawing drawing = NativeModule.ReadDrawing(fileName);
      var results = new List<IUpdatedFileProperty>();
      foreach (IFilePropertyData property in properties)
      {
        DwgProperty target = drawing.Properties.FirstOrDefault(p => p.SetId == property.PropertySetId && p.Id == property.PropertyId);
        PropertyUpdateStatus status;
        string message = string.Empty;
        // A value of 1.5 becomes "1.5" and matches a stored "1.5", which gives NoUpdateNeeded.
        string value = Convert.ToString(property.PropertyValue, CultureInfo.InvariantCulture);
        if (target == null)
        {
          status = PropertyUpdateStatus.Failed;
          message = "The property does not exist in the drawing.";
        }
        else if (target.Value == value)
          status = PropertyUpdateStatus.NoUpdateNeeded;
        else
        {
          target.Value = value;
          status = PropertyUpdateStatus.Updated;
        }
        // The data type is mapped by numeric value, so the two enums must keep matching numbers.
        // The caller's value is echoed back, not the text that was written.
        results.Add(new UpdatedFileProperty(property.PropertySetId, property.PropertyId, (Common.ManagedUtils.PropertyUtil.PropertyDataType)(int)property.DataType, status, message, property.PropertyValue));
      }
      drawing.Save(fileName);
      return results.ToArray();
    }

    /// <summary>
    /// Parses by DataType with the invariant culture, so Numeric "2.50" gives 2.5. Malformed text
    /// throws, and any other type stays a string.
    /// </summary>
    private static object ToValue(DwgProperty p)
    {
      switch (p.DataType)
      {
        case "Bool": return bool.Parse(p.Value);
        case "Numeric": return double.Parse(p.Value, CultureInfo.InvariantCulture);
        case "DateTime": return DateTime.Parse(p.Value, CultureInfo.InvariantCulture);
        default: return p.Value;
      }
    }
  }
}
