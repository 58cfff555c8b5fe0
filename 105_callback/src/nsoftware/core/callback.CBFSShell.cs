/*
 * Defines an abstract cloneable base for Constant-derived types and a growable byte buffer.
 * CustomByteBuffer holds bytes in an array and uses writeIndex to mark where the valid content
 * ends. Appends, deletes, replaces and searches all work up to that end, and ExtendBufferToFit
 * grows the array when more room is needed. Static helpers search and compare raw arrays. The
 * instance overloads forward to those helpers, passing the internal array and writeIndex as the
 * bound. String input and output use the encoding field, except ToString.
 */
using System;

namespace nsoftware.core{

internal abstract class CTypeBase : Constant, ICloneable {

  /// <summary>
  /// Makes a shallow memberwise copy, so reference-typed fields are shared with the clone.
  /// </summary>
  public virtual object Clone() {
    return MemberwiseClone();
  }

  public override bool Equals(object obj) {
    return base.Equals(obj);
  }

  public override int GetHashCode() {
    return base.GetHashCode();
  }

  /// <summary>
  /// Returns null unless a subclass overrides it.
  /// </summary>
  public virtual string GetCharset() {
    return null;
  }

  /// <summary>
  /// Does nothing here; subclasses that need copying must override it.
  /// </summary>
  public virtual void CopyFrom(CTypeBase cb) {
  }

  protected CTypeBase() {
  }

}

internal class CustomByteBuffer {

  private byte[] buffer;
  private int readIndex;
  private int writeIndex;
  private int preferredSize;
  /// <summary>
  /// Starts as the platform default encoding's web name. Set(string), Append(string), SubString and
  /// GetString all use it.
  /// </summary>
  private string encoding = Converter.GetDefaultEncoding().WebName;
  /// <summary>
  /// When true, each reallocation in ExtendBufferToFit is followed by a forced garbage collection.
  /// </summary>
  private bool forceGC = false;

  public void SetForceGC(bool fgc) {
    forceGC = fgc;
  }

  internal CustomByteBuffer() : this(256) {}

  internal CustomByteBuffer(string str) : this(Converter.GetPlatformBytes(str)) {}

  internal CustomByteBuffer(byte[] data) : this(data, 0, data.Length) {}

  /// <summary>
  /// Starts with a 256-byte array; Set then copies the data in, or replaces the array if the data
  /// is 256 bytes or longer.
  /// </summary>
  internal CustomByteBuffer(byte[] data, int offset, int length) : this(256) {
    Set(data, offset, length);
  }

  internal CustomByteBuffer(int preferredSize) {
    buffer = new byte[preferredSize];
    this.preferredSize = preferredSize;
  }

  internal CustomByteBuffer SetEncoding(string encoding) {
    this.encoding = encoding;
    return this;
  }

  /// <summary>
  /// Discards the content but reallocates only when the array size differs from preferredSize;
  /// otherwise the old bytes stay in place past writeIndex.
  /// </summary>
  internal void Reset() {
    writeIndex = 0;
    if (buffer.Length != preferredSize) buffer = new byte[preferredSize];
  }

  /// <summary>
  /// Unlike Reset, keeps the current array whatever its size.
  /// </summary>
  internal void ResetPosition() {
    writeIndex = 0;
  }

  internal void SetPreferredSize(int size) {
    preferredSize = size;
    Reset();
  }

  /// <summary>
  /// Copies in place only when the array is strictly longer than length. Otherwise the array is
  /// replaced by Converter.GetNormalizedCopy, so any reference from GetRefBuffer stops matching.
  /// </summary>
  internal CustomByteBuffer Set(byte[] buffer, int offset, int length) {
    if (this.buffer.Length > length) {
      nsoftware.core.j2cs.JavaSystem.Arraycopy(buffer, offset, this.buffer, 0, length);
    } else {
      this.buffer = Converter.GetNormalizedCopy(buffer, offset, length);
    }
    writeIndex = length;
    return this;
  }

  internal CustomByteBuffer Set(byte[] buffer, int length) {
    return Set(buffer, 0, length);
  }

  internal CustomByteBuffer Set(byte[] buffer) {
    return Set(buffer, buffer.Length);
  }

  internal CustomByteBuffer Set(string str) {
    return Set(Converter.GetBytes(str, encoding));
  }

  /// <summary>
  /// An empty buffer takes the data through Set, which may swap the array instead of growing it.
  /// </summary>
  internal CustomByteBuffer SetOrAppend(byte[] buffer) {
    return writeIndex == 0 ? Set(buffer) : Append(buffer);
  }

  internal CustomByteBuffer SetOrAppend(byte[] buffer, int offset, int length) {
    return writeIndex == 0 ? Set(buffer, offset, length) : Append(buffer, offset, length);
  }

  internal CustomByteBuffer Append(CustomByteBuffer customByteBuffer) {
    Append(customByteBuffer.GetBytes());
    return this;
  }

  internal CustomByteBuffer Append(string value) {
    return Append(Converter.GetBytes(value, encoding));
  }

  internal CustomByteBuffer Append(byte[] bytes) {
    return Append(bytes, 0, bytes.Length);
  }

  /// <summary>
  /// The third argument is an end index, not a count: count is end - start. A null array is
  /// ignored.
  /// </summary>
  internal CustomByteBuffer Append(byte[] bytes, int start, int end) {
    if (bytes != null) {
      int count = end - start;
      ExtendBufferToFit(count);
      nsoftware.core.j2cs.JavaSystem.Arraycopy(bytes, start, buffer, writeIndex, count);
      writeIndex += count;
    }
    return this;
  }

  internal CustomByteBuffer Append(int i) {
    return Append(Converter.GetBytes(i));
  }

  internal CustomByteBuffer Append(int i, int length) {
    return Append(Converter.IntToBytes(i, length));
  }

  internal CustomByteBuffer Append(long l) {
    return Append(Converter.LongToBytes(l, 8));
  }

  internal CustomByteBuffer AppendByte(byte b) {
    ExtendBufferToFit(1);
    buffer[writeIndex++] = b;
    return this;
  }

  /// <summary>
  /// Removes [start, end) by shifting the tail left. For example, Delete(2,5) with writeIndex 8
  /// moves bytes 5..7 to 2..4 and leaves writeIndex at 5. Out-of-range or empty ranges do nothing.
  /// </summary>
  internal CustomByteBuffer Delete(int start, int end) {
    if (0 <= start && start < end && end <= writeIndex) {
      nsoftware.core.j2cs.JavaSystem.Arraycopy(buffer, end, buffer, start, writeIndex - end);
      writeIndex -= end - start;
    }
    return this;
  }

  internal CustomByteBuffer Delete(int start) {
    return Delete(start, writeIndex);
  }

  /// <summary>
  /// Replaces every match from start onward. Each search resumes after the inserted value, so a
  /// newValue that contains oldValue is not matched again. An empty oldValue finds nothing, and the
  /// buffer is left unchanged.
  /// </summary>
  internal CustomByteBuffer Replace(byte[] oldValue, byte[] newValue, int start) {
    if (0 <= start && start < writeIndex) {
      while (true) {
        int index = this.IndexOf(oldValue, start);
        if (index == -1) {
          break;
        }
        int oldEnd = index + oldValue.Length;
        int newEnd = index + newValue.Length;
        int delta = newEnd - oldEnd;
        // A negative delta, when the replacement is shorter, needs no growth. The tail is then
        // shifted left instead of right.
        ExtendBufferToFit(delta);
        nsoftware.core.j2cs.JavaSystem.Arraycopy(buffer, oldEnd, buffer, newEnd, writeIndex - oldEnd);
        nsoftware.core.j2cs.JavaSystem.Arraycopy(newValue, 0, buffer, index, newValue.Length);
        start = index + newValue.Length;
        writeIndex += delta;
      }
    }
    return this;
  }

  internal CustomByteBuffer Replace(byte[] oldValue, byte[] newValue) {
    return Replace(oldValue, newValue, 0);
  }

  /// <summary>
  /// Grows to required plus a quarter. For example, writeIndex 250 plus 20 extra bytes gives
  /// required 270 and a new array of 337. Only the first writeIndex bytes are copied.
  /// </summary>
  private void ExtendBufferToFit(int extraBytes) {
    int required = writeIndex + extraBytes;
    if (buffer.Length < required) {
      byte[] newBuffer = new byte[required + required / 4];
      nsoftware.core.j2cs.JavaSystem.Arraycopy(buffer, 0, newBuffer, 0, writeIndex);
      buffer = newBuffer;
      if (forceGC) GC.Collect();
    }
  }

  public bool StartsWith(byte[] mark) {
    if (writeIndex < mark.Length) return false;
    for (int i = 0; i < mark.Length; i++) if (buffer[i] != mark[i]) return false;
    return true;
  }

  internal static bool StartsWith(byte[] buff, byte[] mark) {
    if (buff.Length < mark.Length) return false;
    for (int i = 0; i < mark.Length; i++) if (buff[i] != mark[i]) return false;
    return true;
  }

  internal static bool EndsWith(byte[] buff, byte[] mark) {
    if (buff.Length < mark.Length) return false;
    for (int i = 1; i <= mark.Length; i++) {
      if (buff[buff.Length - i] != mark[mark.Length - i]) {
        return false;
      }
    }
    return true;
  }

  internal static int IndexOf(byte[] buffer, byte[] mark, int start) {
    return IndexOf(buffer, mark, start, buffer.Length);
  }

  /// <summary>
  /// Scans with end as an exclusive bound; limit is the last start position at which the whole mark
  /// fits. With end 10 and a 3-byte mark, pos runs up to 7. An empty mark returns -1.
  /// </summary>
  internal static int IndexOf(byte[] buffer, byte[] mark, int start, int end) {
    int limit = end - mark.Length + 1;
    if (mark.Length == 0 || limit < 0) return -1;
    byte first = mark[0];
    for (int pos = start; pos < limit; pos++) {
      if (buffer[pos] == first) {
        int k = 1;
        for (; k < mark.Length; k++) if (buffer[pos + k] != mark[k]) {
          break;
        }
        if (k == mark.Length) return pos;
      }
    }
    return -1;
  }

  internal static int IndexOf(byte[] buffer, byte[] mark) {
    return IndexOf(buffer, mark, 0, buffer.Length);
  }

  internal int IndexOf(byte[] mark, int start) {
    return IndexOf(buffer, mark, start, writeIndex);
  }

  internal int IndexOf(byte[] mark, int start, int end) {
    return IndexOf(buffer, mark, start, end);
  }

  internal int IndexOf(byte[] mark) {
    return IndexOf(buffer, mark, 0, writeIndex);
  }

  /// <summary>
  /// Here start is the last byte index the match may cover and end is an exclusive lower bound.
  /// With start 9 and a 3-byte mark, pos runs from 7 down to end + 1.
  /// </summary>
  internal static int LastIndexOf(byte[] buffer, byte[] mark, int start, int end) {
    start -= mark.Length - 1;
    if (start < 0) {
      return -1;
    }
    byte first = mark[0];
    for (int pos = start; pos > end; pos--) {
      if (buffer[pos] == first) {
        int k = 1;
        for (; k < mark.Length; k++) if (buffer[pos + k] != mark[k]) {
          break;
        }
        if (k == mark.Length) return pos;
      }
    }
    return -1;
  }

  internal static int LastIndexOf(byte[] buffer, byte[] mark) {
    return LastIndexOf(buffer, mark, buffer.Length - 1, -1);
  }

  /// <summary>
  /// Searches the whole array, not just up to writeIndex, when end lies beyond it.
  /// </summary>
  internal int LastIndexOf(byte[] mark, int end) {
    return LastIndexOf(buffer, mark, end, -1);
  }

  internal int LastIndexOf(byte[] mark) {
    return LastIndexOf(buffer, mark, writeIndex - 1, -1);
  }

  /// <summary>
  /// Writes big-endian: 258 is stored as bytes 0, 0, 1, 2 starting at index. It does not extend the
  /// buffer or move writeIndex.
  /// </summary>
  internal void SetInt(int index, int value) {
    buffer[index + 3] = (byte)(value & 255);
    buffer[index + 2] = (byte)(value >> 8 & 255);
    buffer[index + 1] = (byte)(value >> 16 & 255);
    buffer[index] = (byte)(value >> 24 & 255);
  }

  /// <summary>
  /// Reads the same big-endian layout that SetInt writes.
  /// </summary>
  internal int GetInt(int index) {
    long result = buffer[index] & 255;
    result = result << 8 | buffer[index + 1] & 255;
    result = result << 8 | buffer[index + 2] & 255;
    result = result << 8 | buffer[index + 3] & 255;
    return (int)result;
  }

  internal byte GetByte(int index) {
    return buffer[index];
  }

  /// <summary>
  /// Returns a copy trimmed to writeIndex, so later writes do not affect it.
  /// </summary>
  internal byte[] GetBytes() {
    byte[] result = new byte[writeIndex];
    nsoftware.core.j2cs.JavaSystem.Arraycopy(buffer, 0, result, 0, writeIndex);
    return result;
  }

  internal byte[] GetBytes(int start, int end) {
    byte[] result = new byte[end - start];
    nsoftware.core.j2cs.JavaSystem.Arraycopy(buffer, start, result, 0, end - start);
    return result;
  }

  internal byte[] GetBytes(int start) {
    return GetBytes(start, writeIndex);
  }

  internal int GetLength() {
    return writeIndex;
  }

  /// <summary>
  /// Returns the live array. It may be longer than GetLength, and bytes past writeIndex are
  /// leftovers.
  /// </summary>
  internal byte[] GetRefBuffer() {
    return buffer;
  }

  /// <summary>
  /// Returns false if either array is null, even when both are null.
  /// </summary>
  internal static bool AreEqual(byte[] b1, byte[] b2) {
    if (b1 == null || b2 == null || b1.Length != b2.Length) return false;
    for (int i = 0; i < b1.Length; i++) {
      if (b1[i] != b2[i]) return false;
    }
    return true;
  }

  /// <summary>
  /// Clamps negative offsets to 0. Returns false when either range would run past its array.
  /// </summary>
  internal static bool AreEqual(byte[] b1, int offset1, byte[] b2, int offset2, int length) {
    if (b1 == null || b2 == null) {
      return false;
    }
    if (offset1 < 0) {
      offset1 = 0;
    }
    if (offset2 < 0) {
      offset2 = 0;
    }
    if (b1.Length - offset1 < length || b2.Length - offset2 < length) {
      return false;
    }
    for (int i = 0; i < length; i++) {
      if (b1[offset1 + i] != b2[offset2 + i]) {
        return false;
      }
    }
    return true;
  }

  /// <summary>
  /// Returns the position of the first element of values whose bytes equal value, or -1.
  /// </summary>
  internal static int IndexOf(byte[] value, byte[][] values) {
    for (int i = 0; i < values.Length; i++) {
      if (AreEqual(value, values[i])) {
        return i;
      }
    }
    return -1;
  }

  /// <summary>
  /// Decodes with the platform conversion and ignores the encoding field, unlike GetString.
  /// </summary>
  public string ToString() {
    return Converter.GetPlatformString(buffer, 0, writeIndex);
  }

  /// <summary>
  /// endIndex is exclusive; it is turned into a length for the decode.
  /// </summary>
  public string SubString(int startIndex, int endIndex) {
    return Converter.GetString(buffer, startIndex, endIndex - startIndex, encoding);
  }

  public string GetString() {
    return Converter.GetString(buffer, 0, writeIndex, encoding);
  }

}

}
