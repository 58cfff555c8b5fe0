using System;
using System.Text;
using System.IO;
using nsoftware.core;
using nsoftware.core.j2cs;

namespace nsoftware.core
{
	/**
	 * 
	 * This class extends CoreStream for writing to a file. It takes file name, file size, and overwrite flag as input parameters.
	 * When a file size is given and the file name holds '?' characters, the output is split into numbered files of that size.
	 * 
	 */
    internal class NetcodeFileOutputStream : CoreStream
    {
        /// <summary>
        /// The underlying data source for read and write operations.
        /// </summary>
        internal CoreStream stream = null;
        /// <summary>
        /// This will tell the NetcodeFileOutputStream whether or not to overwrite an existing file, in case it exist.
        /// </summary>
        private bool overwrite = false;
        /// <summary>
        /// The file name that is passed in as a constructor parameter.
        /// </summary>
        private string filename = "";
        /// <summary>
        /// The size of the file that is being downloaded.
        /// </summary>
        private long filesize = 0L;
        /// <summary>
        /// The total bytes written into the file.
        /// </summary>
        private long bytecount = 0L;
        /// <summary>
        /// The total number of times there was an attempt to create a new file.
        /// </summary>
        private int fileCnt = 0;

        /// <summary>
        /// Opens the first output file at once, so a name collision or creation failure surfaces
        /// from the constructor rather than from the first write.
        /// </summary>
        public NetcodeFileOutputStream(String filename, long filesize, bool overwrite)
        {
            this.filesize = filesize;
            this.filename = filename;
            this.overwrite = overwrite;
            GetNewStream(filename);
        }
        private void GetNewStream(String filename)
        {
            try
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
            catch (IOException e)
            {
                throw new CoreException(304, "Error closing file \"" + filename + "\".");
            }
            // The byte count is per file, so each new part starts again at zero.
            bytecount = 0;

            // Splitting needs both a positive size and a '?' after the first character; a '?' at
            // index 0 gives IndexOf 0 and is treated as a plain name.
            if ((filesize > 0) && (filename.IndexOf("?", StringComparison.Ordinal) > 0))
            {
                int pos = filename.IndexOf("?", StringComparison.Ordinal);
                int len = 0;
                // Only the first run of consecutive '?' sets the number width; any later '?' stays
                // literal in the name.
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

                string cntstr = (fileCnt).ToString();
                // Left-pads the counter to the run length, e.g. "data???.bin" with fileCnt 7 gives
                // "data007.bin"; a counter longer than the run is kept whole, so 1000 gives
                // "data1000.bin".
                while (len > cntstr.Length)
                {
                    cntstr = "0" + cntstr;
                }

                // The parameter is rebuilt here, while the field still holds the pattern, so every
                // later call expands the same template.
                filename = Converter.GetSubstring(filename, 0, pos) + cntstr + Converter.GetSubstring(filename, pos + len);

                fileCnt++;

            }

            // The existence check runs for each part, so with overwrite off the stream stops with
            // error 8 at the first part that already exists.
            bool exists = new JavaFile(filename).Exists();

            if (!overwrite && exists)
            {
                throw new CoreException(8, "File \"" + filename + "\" exists and Overwrite is set to false.");
            }
            try
            {
                stream = new BufferedOutputStream(new FileOutputStream(filename));
            }
            catch (IOException e)
            {
                throw new CoreException(3, "Cannot create file \"" + filename + "\".");
            }
        }

        public override void Write(String s)
        {
            Write(Converter.GetDefaultEncoding().GetBytes(s));
        }
        public override void Write(long i)
        {
            Write((int)i);
        }
        public override void Write(char c)
        {
            Write((int)c);
        }
        public override void Write(byte[] b)
        {
            Write(b, 0, b.Length);
        }
        public override void Write(byte[] b, int off, int len)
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
                return;
            }

            while (len > 0)
            {
                int lentoread = len;

                if ((filesize > 0L) && (filename.IndexOf("?", StringComparison.Ordinal) > 0))
                {
                    // Caps each chunk at the room left in the current part, e.g. size 100, 70
                    // written, 50 pending gives 30 now and 20 in the next part.
                    lentoread = (int)Math.Min(len, filesize - bytecount);
                }

                stream.Write(b, off, lentoread);
                off += lentoread;
                len -= lentoread;

                bytecount += lentoread;
                // Switches as soon as a part is full, so a write ending exactly on the limit
                // already opens the next, possibly empty, part.
                if ((filesize > 0L) && (bytecount >= filesize) && (filename.IndexOf("?", StringComparison.Ordinal) > 0))
                {
                    GetNewStream(filename);
                }
            }
        }
        public override void Flush()
        {
            stream.Flush();
        }
        public override void Close()
        {
            stream.Close();
        }
        public override void Write(int val)
        {
            // The single-byte path switches before writing rather than after, so a full part is
            // only replaced once another byte arrives.
            if ((filesize > 0L) && (bytecount >= filesize) && (filename.IndexOf("?", StringComparison.Ordinal) > 0))
            {
                GetNewStream(filename);
            }
            try
            {
                stream.Write(val);
            }
            catch (IOException e)
            {
                throw new CoreException(3, "Cannot create file \"" + filename + "\".");
            }
            bytecount++;
        }

        public int GetFileCnt()
        {
            return fileCnt;
        }
    }
}
