using System;
using System.IO;
using nsoftware.core;
using nsoftware.core.j2cs;

namespace nsoftware.core
{
	/**
	 * 
	 * This class extends CoreStream for reading from a file. It takes file name as input parameter.
	 * When the file name holds '?' characters, the numbered files are read one after another.
	 * 
	 */
    internal class NetcodeFileInputStream : CoreStream
    {
        /// <summary>
        /// The underlying data stream for read and write operations.
        /// </summary>
        private CoreStream stream;
        /// <summary>
        /// The file name that is passed in as a constructor parameter.
        /// </summary>
        private string filename = "";
        /// <summary>
        /// Whether there are more files to be uploaded if the wildcard is present in the file name.
        /// </summary>
        private bool moreFiles = false;

        /// <summary>
        /// The total number of times there was an attempt to create a new file.
        /// </summary>
        private int fileCnt = 0;

        public NetcodeFileInputStream(String filename)
        {
            this.filename = filename;
            GetNewStream(filename);
        }
        private void GetNewStream(String filename)
        {
            try
            {
                if (stream != null) stream.Close();
            }
            catch (IOException e)
            {
                throw new CoreException(304, "Error closing file \"" + filename + "\".");
            }

            // As in the writer, a '?' at index 0 does not count as a pattern; there is no size
            // check here, and any later '?' run enables chaining.
            if (filename.IndexOf("?", StringComparison.Ordinal) > 0)
            {
                moreFiles = true;

                int pos = filename.IndexOf("?", StringComparison.Ordinal);
                int len = 0;
                for (int i = pos; i < filename.Length; i++)
                {
                    if (filename[i] == '?')
                    {
                        len++;
                    }
                    else
                    {
                        break;
                    }
                }

                // The counter is padded to the '?' run the same way as the writer, so
                // "data???.bin" reads data000.bin, data001.bin and so on.
                string cntstr = (fileCnt).ToString();
                while (len > cntstr.Length)
                {
                    cntstr = "0" + cntstr;
                }

                filename = Converter.GetSubstring(filename, 0, pos) + cntstr + Converter.GetSubstring(filename, pos + len);

                fileCnt++;
            }

            bool exists = new JavaFile(filename).Exists();

            // Without a wildcard in the file name, a missing file is an error.
            if ((fileCnt == 0) &&  (!exists))
            {
                throw new CoreException(4, "File \"" + filename + "\" does not exist.");
            }

            try
            {
                stream = new BufferedInputStream(new FileInputStream(filename));
            }
            catch (IOException e)
            {
                // When expanding a wildcard, a file that cannot be opened ends the sequence of files.
                if (fileCnt > 0)
                {
                    stream = null;
                    moreFiles = false;
                    fileCnt--;
                }
                else
                    throw new CoreException(4, "Cannot open file \"" + filename + "\" for reading.");
            }
        }

        public override int Read()
        {
            // Moves to the next part only when the current one reports nothing available, so the
            // parts read as one continuous stream.
            if ((moreFiles) && (Available() == 0))
                GetNewStream(filename);

            if (stream == null)
                return -1;
            else
                return stream.Read();
        }
        public override int Read(byte[] b)
        {

            return Read(b, 0, b.Length);
        }

        public override int Read(byte[] b, int off, int len)
        {

            if (b == null)
            {
                throw new NullReferenceException();
            }
            else if ((off < 0) || (off > b.Length) || (len < 0) || ((off + len) > b.Length) || ((off + len) < 0))
            {
                throw new Exception();
            }
            if (len == 0)
            {
                return 0;
            }

            // The first byte is read outside the loop so an immediate end of data returns -1
            // rather than 0.
            int c = Read();

            if (c == -1)
            {
                return -1;
            }
            b[off] = (byte)c;
            int i = 1;
            try
            {
                for (; i < len; i++)
                {
                    c = Read();
                    if (c == -1)
                    {
                        break;
                    }
                    if (b != null)
                    {
                        b[off + i] = (byte)c;
                    }
                }
            }
            catch (System.IO.IOException e) { }

            // Returns the bytes actually stored, which can be fewer than len when data ends
            // mid-buffer.
            return i;
        }

        public override long Skip(long n)
        {
            return stream.Skip(n);
        }

        public override int Available()
        {
            // Calls stream.Available() before checking for null, so after the sequence has ended
            // this line depends on moreFiles already being false.
            if ((moreFiles) && (stream.Available() == 0))
                GetNewStream(filename);

            if (stream == null)
                return 0;
            else
                return stream.Available();
        }

        public override void Close()
        {
            if (stream != null) stream.Close();
        }

        public override Boolean MarkSupported()
        {
            return stream.MarkSupported();
        }

        /// <summary>
        /// After the open of a missing part, this equals the number of numbered files read.
        /// </summary>
        public int GetFileCnt()
        {
            return fileCnt;
        }
    }
}
