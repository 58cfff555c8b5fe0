/*
 * Holds a file's volume serial number, its 128-bit file ID split into two 64-bit halves, and an
 * optional placeholder identity, and converts them to and from one byte layout. The layout has
 * three little-endian UInt64 values, then an Int32 length, then that many placeholder identity
 * bytes, with a length of -1 and no bytes when the identity is absent.
 */
using System.IO;
using System.Linq;

namespace CloudFileApi {
	/// <summary>
	/// Retrieves the File Identifier for a given FileName.
	/// </summary>
	public class FileIdentity {

		/// <summary>
		/// The volume
		/// </summary>
		public ulong VolumeSerialNumber { get; }
		/// <summary>
		/// Low File Identification Number of the file
		/// </summary>
		public ulong FileIdLow { get; }
		/// <summary>
		/// High File Identification Number of the file
		/// </summary>
		public ulong FileIdHigh { get; }

		/// <summary>
		/// The Placeholder specific identity info
		/// </summary>
		public IPlaceholderIdentity PlaceholderIdentity { get; }

		/// <summary>
		/// Reads FileIdLow from the first 8 bytes and FileIdHigh from the next 8. An array shorter
		/// than 16 bytes makes BinaryReader throw EndOfStreamException.
		/// </summary>
		internal FileIdentity(ulong volumeSerialNumber, byte[] fileId, IPlaceholderIdentity placeholderIdentity) {
			VolumeSerialNumber = volumeSerialNumber;

			using(MemoryStream stream = new MemoryStream(fileId)) {
				using(BinaryReader reader = new BinaryReader(stream)) {
					FileIdLow = reader.ReadUInt64();
					FileIdHigh = reader.ReadUInt64();
				}
			}

			PlaceholderIdentity = placeholderIdentity;
		}

		internal FileIdentity(ulong volumeSerialNumber, ulong fileIdLow, ulong fileIdHigh, IPlaceholderIdentity placeholderIdentity) {
			VolumeSerialNumber = volumeSerialNumber;
			FileIdLow = fileIdLow;
			FileIdHigh = fileIdHigh;
			PlaceholderIdentity = placeholderIdentity;
		}

		/// <summary>
		/// Null data leaves every field at its default: zeros and no placeholder identity.
		/// </summary>
		internal FileIdentity(byte[] data) {
			if(data == null) {
				return;
			}

			using(MemoryStream stream = new MemoryStream(data)) {
				using(BinaryReader reader = new BinaryReader(stream)) {
					VolumeSerialNumber = reader.ReadUInt64();
					FileIdLow = reader.ReadUInt64();
					FileIdHigh = reader.ReadUInt64();
					int length = reader.ReadInt32();
					// A length of -1, written by Serialize, means there is no placeholder
					// identity. A length of 0 still creates one from an empty buffer.
					if(length >= 0) {
						byte[] identityBuffer = reader.ReadBytes(length);
						PlaceholderIdentity = new PlaceholderIdentity(identityBuffer);
					} else {
						PlaceholderIdentity = null;
					}
				}
			}

		}

		/// <summary>
		/// With a 4-byte placeholder identity the output is 8+8+8+4+4 = 32 bytes; without one it is
		/// 28 bytes.
		/// </summary>
		internal byte[] Serialize() {
			using(MemoryStream stream = new MemoryStream()) {
				using(BinaryWriter writer = new BinaryWriter(stream)) {
					writer.Write(VolumeSerialNumber);
					writer.Write(FileIdLow);
					writer.Write(FileIdHigh);
					if(PlaceholderIdentity != null) {
						byte[] data = PlaceholderIdentity.ToByteArray();
						writer.Write(data.Length);
						writer.Write(data);
					} else {
						writer.Write(-1);
					}
				}

				return stream.ToArray();
			}
		}
	}
}
