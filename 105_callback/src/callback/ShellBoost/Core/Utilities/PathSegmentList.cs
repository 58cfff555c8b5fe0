/*
 * Splits a path into its separator-delimited segments and classifies it as relative, rooted,
 * drive, UNC, long (\\?\) or device (\\.\), validating each ordinary segment as it goes. FullPath
 * and Parent are then derived lazily from the segment list. Parent walks up until it reaches a
 * root such as a drive, a UNC share or a device prefix, and Parents and ThisAndParents enumerate
 * that chain. Combine, StartWith, equality and hashing all work on segments through the instance's
 * StringComparer, which defaults to ordinal ignore-case.
 */
namespace callback.ShellBoost.Core.Utilities
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Runtime.ExceptionServices;
	using System.Text;

	public sealed class PathSegmentList : IEquatable<PathSegmentList>, IComparable, IComparable<PathSegmentList>
	{
		readonly List<string> _list = new List<string>();
		Lazy<string> _fullPath;
		readonly Lazy<PathSegmentList> _parent;

		public PathSegmentList(string path, StringComparer stringComparer = null)
			: this(path?.Split(Path.DirectorySeparatorChar), stringComparer) { }

		/// <summary>
		/// Segments are read in one pass: position-dependent branches recognise the prefix shapes,
		/// and every segment they do not consume must pass PathIsValidFileName. For example,
		/// \\server\share\dir splits into "", "", server, share, dir; the first empty segment marks
		/// the path absolute and the second makes it UNC, giving five segments. A null element
		/// throws.
		/// </summary>
		public PathSegmentList(IEnumerable<string> pathComponents, StringComparer stringComparer = null)
		{
			if (pathComponents == null) throw new ArgumentNullException(nameof(pathComponents));

			StringComparer = stringComparer ?? StringComparer.OrdinalIgnoreCase;

			var buffer = pathComponents.ToArray();

			for (var i = 0; i < buffer.Length; i++)
			{
				var item = buffer[i];

				if (item == null) throw new ArgumentException(null, nameof(pathComponents));

				// A leading empty segment means the path began with a separator, and a rooted
				// first segment such as C: marks a drive.
				if (_list.Count == 0)
				{
					if (item.Length == 0)
					{
						IsAbsolute = true;

						_list.Add(item);
						continue;
					}

					if (Path.IsPathRooted(item))
					{
						IsAbsolute = true;
						IsDrive = true;

						_list.Add(item);
						continue;
					}
				}
				else if (_list.Count == 1 && IsAbsolute)
				{
					// After a leading empty segment, a second empty one means \\ (UNC) and is
					// kept. After C: it is only the separator of C:\ and is dropped, leaving the
					// single segment C:.
					if (item.Length == 0)
					{
						// if absolute, check if it's local or unc
						if (_list[0].Length == 0 ||
							!(_list[0][_list[0].Length - 1] == Path.VolumeSeparatorChar))
						{
							IsUnc = true;
						}

						// only if it's not empty string (absolute path for non-drive) or builded string
						if ((_list[0].Length == 0) || (i != buffer.Length - 1))
						{
							_list.Add(item);
						}

						continue;
					}
				}
				else if (_list.Count == 2 && IsUnc)
				{
					// \\? sets IsLong, while \\. makes the path a device path instead of UNC.
					if (item == "?")
					{
						IsLong = true;

						_list.Add(item);
						continue;
					}
					else if (item == ".")
					{
						IsDevice = true;
						IsUnc = false;

						_list.Add(item);
						continue;
					}
				}
				else if (_list.Count == 3 && IsLong)
				{
					// A long path stays UNC only when the segment after ? is UNC, as in
					// \\?\UNC\server\share.
					if (!Conversions.EqualsIgnoreCase(item, "UNC"))
					{
						IsUnc = false;
					}
				}

				// A trailing empty segment from a final separator is skipped, so dir\ and dir give
				// the same segments.
				if (item.Length == 0 && i == buffer.Length - 1)
				{
					// last item
				}
				else
				{
					if (!IOUtilities.PathIsValidFileName(item)) throw new ArgumentException(null, nameof(pathComponents));

					_list.Add(item);
				}
			}

			// Building UNC
			if (IsUnc)
			{
				// Minimum counts: long UNC needs "", "", ?, UNC, server and share (6), and plain
				// UNC needs server and share (4). A lone \ splits into two empty segments, so
				// IsUnc is cleared again.
				if (IsLong)
				{
					if (_list.Count < 6) throw new ArgumentException(null, nameof(pathComponents));
				}
				else if (_list.Count == 2)
				{
					IsUnc = false;
				}
				else if (_list.Count < 4)
				{
					throw new ArgumentException(null, nameof(pathComponents));
				}
			}

			// Building Device
			if ((IsLong || IsDevice) && (_list.Count < 4)) throw new ArgumentException(null, nameof(pathComponents));

			ResetFullPath();

			_parent = new Lazy<PathSegmentList>(GetParent);
		}

		public static PathSegmentList Empty => _empty;
		/// <summary>
		/// An empty string parses to one empty segment, so Empty is absolute with a single segment.
		/// </summary>
		static readonly PathSegmentList _empty = new PathSegmentList(string.Empty);

		public bool IsAbsolute { get; }

		public bool IsRelative => !IsAbsolute;

		public bool IsUnc { get; }

		public bool IsLong { get; }

		public bool IsDevice { get; }

		public bool IsDrive { get; }

		public StringComparer StringComparer { get; }

		public IReadOnlyList<string> Segments => _list;

		public string Last => _list.LastOrDefault();

		public string FullPath => _fullPath.Value;

		void ResetFullPath() => _fullPath = new Lazy<string>(GetFullPath);

		/// <summary>
		/// Joins segments with the separator, except that a drive segment like C: gets no separator
		/// after it unless it stands alone. This gives C:\ for the root and C:\dir otherwise.
		/// </summary>
		string GetFullPath()
		{
			var sb = new StringBuilder();

			for (var i = 0; i < _list.Count; i++)
			{
				if ((i == 0) && _list[0].EndsWith(Path.VolumeSeparatorChar.ToString()))
				{
					sb.Append(_list[0]);

					if (_list.Count == 1)
					{
						sb.Append(Path.DirectorySeparatorChar);
					}
				}
				else
				{
					if (i > 0)
					{
						sb.Append(Path.DirectorySeparatorChar);
					}

					sb.Append(_list[i]);
				}
			}

			return sb.ToString();
		}

		public PathSegmentList Parent => _parent.Value;

		/// <summary>
		/// Returns null at each kind of root: long UNC share, UNC share, long or device prefix,
		/// single segment, and \. For \dir it returns \, because dropping the last segment would
		/// leave a single empty one.
		/// </summary>
		PathSegmentList GetParent()
		{
			if (IsLong && IsUnc && (_list.Count == 6)) return null; // long path
			if (IsUnc && (_list.Count == 4)) return null; // non long path
			if ((IsLong || IsDevice) && (_list.Count == 4)) return null; // device path
			if (_list.Count == 1) return null; // root path

			if (_list.Count == 2)
			{
				if (_list[0].Length == 0 && _list[1].Length == 0) return null; // no parent
				if (IsAbsolute && !IsDrive) return new PathSegmentList(@"\", StringComparer);
			}

			return new PathSegmentList(_list.Take(_list.Count - 1), StringComparer);
		}

		public IEnumerable<PathSegmentList> Parents
		{
			get
			{
				if (Parent != null)
				{
					yield return Parent;

					foreach (var parent in Parent.Parents)
					{
						yield return parent;
					}
				}
			}
		}

		public IEnumerable<PathSegmentList> ThisAndParents
		{
			get
			{
				yield return this;

				foreach (var parent in Parents)
				{
					yield return parent;
				}
			}
		}

		public PathSegmentList Clone() => Combine(null);

		/// <summary>
		/// Copies this path by re-parsing its segments, and an absolute other replaces it entirely.
		/// The root \ is stored as two empty segments, so one is removed before appending, giving
		/// \a instead of \\a. Appended segments are not re-validated, and the flags stay those of
		/// this path.
		/// </summary>
		public PathSegmentList Combine(PathSegmentList other)
		{
			var result = new PathSegmentList(Segments, StringComparer);

			if ((other == null) || (other._list.Count == 0))
			{
				return result;
			}

			if (other.IsAbsolute)
			{
				return other.Clone();
			}

			if (result._list.Count == 2 && result._list[0].Length == 0 && result._list[1].Length == 0)
			{
				result._list.RemoveAt(1);
			}

			result._list.AddRange(other._list);
			result.ResetFullPath();

			return result;
		}

		/// <summary>
		/// Compares the leading segments with this instance's comparer; on success childPath holds
		/// the remainder, so C:\a\b starting with C:\a gives b. An equal path returns orEquals and
		/// leaves childPath null.
		/// </summary>
		public bool StartWith(PathSegmentList value, bool orEquals, out PathSegmentList childPath)
		{
			childPath = null;

			if (value == null) return false;
			if (value._list.Count > _list.Count) return false;
			if (!(orEquals) && (value._list.Count == _list.Count)) return false;

			for (var i = 0; i < value._list.Count; i++)
			{
				if (StringComparer.Compare(_list[i], value._list[i]) != 0) return false;
			}

			if (value._list.Count == _list.Count)
			{
				return orEquals;
			}

			childPath = new PathSegmentList(_list.Skip(value._list.Count), StringComparer);
			return true;
		}

		public override string ToString() => FullPath;

		#region IComparable<PathSegmentList>
		int IComparable.CompareTo(object obj) => CompareTo(obj as PathSegmentList);

		/// <summary>
		/// Orders shallower paths first, then compares the last segment with string.CompareTo
		/// rather than with StringComparer.
		/// </summary>
		public int CompareTo(PathSegmentList other)
		{
			if (other == null) throw new ArgumentNullException(nameof(other));

			var hierarchyResult = _list.Count.CompareTo(other._list.Count);

			if (hierarchyResult != 0) return hierarchyResult;

			return Last.CompareTo(other.Last);
		}
		#endregion

		#region IEquatable<PathSegmentList>
		/// <summary>
		/// Hashes the joined path with the same comparer that Equals applies to each segment.
		/// </summary>
		public override int GetHashCode() => StringComparer.GetHashCode(FullPath);

		public override bool Equals(object obj) => Equals(obj as PathSegmentList);

		/// <summary>
		/// Uses this instance's comparer, so the other path's comparer plays no part.
		/// </summary>
		public bool Equals(PathSegmentList other)
		{
			if (other == null) return false;
			if (_list.Count != other._list.Count) return false;

			for (var i = 0; i < _list.Count; i++)
			{
				if (StringComparer.Compare(_list[i], other._list[i]) != 0) return false;
			}

			return true;
		}

		public static bool operator ==(PathSegmentList item1, PathSegmentList item2)
		{
			if (item1 is null) return item2 is null;

			return item1.Equals(item2);
		}

		public static bool operator !=(PathSegmentList item1, PathSegmentList item2)
		{
			if (item1 is null) return !(item2 is null);

			return !item1.Equals(item2);
		}
		#endregion
	}
}
