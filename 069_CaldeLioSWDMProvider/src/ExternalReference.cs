/*
 * Describes one external reference of a document: its path, stored path, status and virtual flag,
 * plus a derived key. The constructor requires a non-empty reference and computes RefId from that
 * reference's file name.
 */
using System;

using CaldeLio.SWDMProvider.Enums;

namespace CaldeLio.SWDMProvider
{
	public class ExternalReference
	{
            public string Reference { get; private set; }
	    public string StoredPath { get; private set; }
	    public ReferenceStatus Status { get; private set; }
	    public bool IsVirtual { get; private set; }
            public string RefId { get; private set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="ExternalReference" /> class.
            /// </summary>
            /// <param name="reference">The reference.</param>
            /// <param name="storedPath">The stored path.</param>
            /// <param name="status">The status.</param>
            /// <param name="isVirtual">if set to <c>true</c> [is virtual].</param>
            /// <exception cref="System.ArgumentException">reference;reference</exception>
            public ExternalReference(string reference, string storedPath,
                ReferenceStatus status, bool isVirtual)
            {
                Init(reference, storedPath, status, isVirtual);
            }

            private void Init(string reference, string storedPath,
                ReferenceStatus status, bool isVirtual)
            {
                // Only the reference is validated; storedPath may be null or empty.
                if (String.IsNullOrEmpty(reference))
                {
                    throw new System.ArgumentException("reference");
                }

                this.Reference = reference;
                this.StoredPath = storedPath;
                this.Status = status;
                this.IsVirtual = isVirtual;
                // The key is the file name alone, upper-cased without regard to culture. For
                // example, C:\Parts\bolt.sldprt gives BOLT.SLDPRT, so the same file stored in
                // different folders produces the same RefId.
                this.RefId = System.IO.Path.GetFileName(reference).ToUpperInvariant();
            }
	}
}
