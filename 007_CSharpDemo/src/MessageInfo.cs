/*
 * Turns file-system filter messages into rows of a WinForms ListView, decides which rows to keep,
 * and labels each kept row with what happened to the file. Callers pass messages to AddMessage,
 * which adds them to a locked queue and signals an AutoResetEvent. A worker thread started by the
 * constructor drains that queue and formats each message with GetFilterMessage. The rows are then
 * handed to AddItemToList, which marshals them onto the UI thread. A pre-rename message stores its
 * destination path, and whether that path existed, in a dictionary keyed by FsContext; later
 * set-information messages on the same FsContext read that entry, or consume it.
 */
using System;
using System.Collections.Concurrent;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using SimpleService;
using System.Drawing;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Linq;
using EaseFilter.CommonObjects;
using EaseFilter.FilterControl;

namespace CSharpDemo
{
    /// <summary>
    /// Owns the message queue, the worker thread and the rename bookkeeping for one ListView;
    /// Dispose stops the worker.
    /// </summary>
    class MessageInfo : IDisposable
    {
        /// <summary>
        /// The grid that InitListView fills with 26 columns; every row built by GetFilterMessage
        /// follows that column order.
        /// </summary>
        ListView listView_Message;
        //to post the messages asynchronously.
        readonly Queue<FilterAPI.MessageSendData> messageQueue = new Queue<FilterAPI.MessageSendData>();
        /// <summary>
        /// AddMessage sets this event after each enqueue, and the worker waits on it only when it
        /// finds the queue empty.
        /// </summary>
        AutoResetEvent processMessagesAutoEvent = new AutoResetEvent(false);

        //message process thread
        Thread messageThread = null;
        /// <summary>
        /// The worker sets this to true when it starts, and Dispose sets it to false to end the
        /// loop.
        /// </summary>
        private bool startedProcess = false;

        string fileOpenDesiredAccessStr1 = string.Empty;
        string fileOpenDesiredAccessStr2 = string.Empty;

        /// <summary>
        /// Filled by AddMessage on the calling thread and read or removed by GetFilterMessage on
        /// the worker thread, hence the concurrent dictionary. The key is FsContext in uppercase
        /// hex, so a pending rename is matched to later messages on the same stream context. A
        /// second pre-rename on the same FsContext, before the first entry is removed, keeps the
        /// older entry.
        /// </summary>
        private ConcurrentDictionary<string, RenameDestinationInfo> _preRenameFileDestinationExistance = new ConcurrentDictionary<string, RenameDestinationInfo>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// The minimum read-style access mask: a pre-create counts as a plain open only when every
        /// one of these bits is present in its DesiredAccess, while extra bits are allowed.
        /// </summary>
        WinData.DisiredAccess fileOpen = WinData.DisiredAccess.READ_DATA | WinData.DisiredAccess.FILE_READ_EA | WinData.DisiredAccess.FILE_READ_ATTRIBUTES | WinData.DisiredAccess.READ_CONTROL | WinData.DisiredAccess.SYNCHRONIZE;
        /// <summary>
        /// Used here only to build fileOpenDesiredAccessStr2 in the constructor.
        /// </summary>
        WinData.DisiredAccess fileOpen2 = WinData.DisiredAccess.READ_DATA | WinData.DisiredAccess.FILE_READ_EA | WinData.DisiredAccess.FILE_READ_ATTRIBUTES | WinData.DisiredAccess.FILE_WRITE_ATTRIBUTES | WinData.DisiredAccess.READ_CONTROL | WinData.DisiredAccess.SYNCHRONIZE;
        /// <summary>
        /// createOption, createOption2 and createOption3 are the exact option sets, after
        /// FormatCreateOptions2 has normalised them, that let a pre-create open trigger the open
        /// delay in AddMessage.
        /// </summary>
        WinData.CreateOptions createOption = WinData.CreateOptions.FILE_SYNCHRONOUS_IO_NONALERT | WinData.CreateOptions.FILE_NON_DIRECTORY_FILE;
        WinData.CreateOptions createOption2 = WinData.CreateOptions.FILE_SYNCHRONOUS_IO_NONALERT | WinData.CreateOptions.FILE_NON_DIRECTORY_FILE | WinData.CreateOptions.FILE_OPEN_NO_RECALL;
        WinData.CreateOptions createOption3 = WinData.CreateOptions.FILE_SYNCHRONOUS_IO_NONALERT | WinData.CreateOptions.FILE_NON_DIRECTORY_FILE | (WinData.CreateOptions)131072;

        //FormatDemo
        ConcurrentDictionary<string, bool> _fakeFileExistanceName_to_isFaked = new ConcurrentDictionary<string, bool>(StringComparer.OrdinalIgnoreCase);


        /// <summary>
        /// Holds the rename target taken from a pre-rename data buffer, and whether that target was
        /// already on disk when the pre-rename message arrived.
        /// </summary>
        public class RenameDestinationInfo
        {
            public string Path { get; set; }
            public bool Exists { get; set; }
            public RenameDestinationInfo(string path, bool exists)
            {
                this.Path = path;
                this.Exists = exists;
            }
        }


        /// <summary>
        /// Formats the two access masks, seeds the name dictionary with two fixed paths mapped to
        /// false, builds the columns, and starts the worker thread at once. The thread is created
        /// as a foreground thread, the .NET default, and runs until Dispose ends it.
        /// </summary>
        public MessageInfo(ListView lvMessage)
        {
            // FormatDesiredAccess lists each access flag whose bits are all set, so these strings
            // are lists of flag names separated by semicolons.
            this.fileOpenDesiredAccessStr1 = FormatDesiredAccess((uint)fileOpen);
            this.fileOpenDesiredAccessStr2 = FormatDesiredAccess((uint)fileOpen2);

            //FormatDemo
            _fakeFileExistanceName_to_isFaked.TryAdd(@"c:\test\dennisdoesnotexist.docx", false);
            _fakeFileExistanceName_to_isFaked.TryAdd(@"c:\test\dennisdoesnotexist.txt", false);
            listView_Message = lvMessage;
            InitListView();

            // The worker needs listView_Message and the queue to be set up first, which is why it
            // starts after InitListView.
            messageThread = new Thread(ProcessMessage);
            messageThread.Start();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Clearing startedProcess and then setting the event lets a worker blocked in WaitOne wake
        /// up, see the flag and leave its loop; Abort then ends the thread in any case. The
        /// finalizer runs the same steps.
        /// </summary>
        private void Dispose(bool disposing)
        {
            startedProcess = false;
            // Without this Set, a worker waiting on an empty queue would stay blocked.
            processMessagesAutoEvent.Set();
            messageThread.Abort();

            disposed = true;
        }

        /// <summary>
        /// Runs the same shutdown as Dispose when the object is collected without being disposed.
        /// </summary>
        ~MessageInfo()
        {
            Dispose(false);
        }

        /// <summary>
        /// Clears pending messages and all rows and columns, then rebuilds the 26 columns.
        /// GetFilterMessage fills its log array by position, so adding, removing or reordering a
        /// column here must be matched there.
        /// </summary>
        public void InitListView()
        {
            messageQueue.Clear();
            listView_Message.Clear();
            // Index 8, "Event", is the column that GetFilterMessage fills with its classification
            // text (distIdx).
            listView_Message.Columns.Add("#", 40, HorizontalAlignment.Left);
            listView_Message.Columns.Add("Time", 70, HorizontalAlignment.Left);
            listView_Message.Columns.Add("UserName", 150, HorizontalAlignment.Left);
            listView_Message.Columns.Add("ProcessName", 70, HorizontalAlignment.Left);
            listView_Message.Columns.Add("ProcessId", 40, HorizontalAlignment.Left);
            listView_Message.Columns.Add("ThreadId", 40, HorizontalAlignment.Left);
            listView_Message.Columns.Add("FileObject", 40, HorizontalAlignment.Left);
            listView_Message.Columns.Add("FsContext", 40, HorizontalAlignment.Left);

            listView_Message.Columns.Add("Event", 50, HorizontalAlignment.Left);
            listView_Message.Columns.Add("MessageType", 150, HorizontalAlignment.Left);
            listView_Message.Columns.Add("FileName", 350, HorizontalAlignment.Left);
            // These width-1 columns start almost hidden, but AddItemToList resizes every column to
            // its content after each batch, so the width only holds until the first rows arrive.
            listView_Message.Columns.Add("FileSize", 1, HorizontalAlignment.Left);
            listView_Message.Columns.Add("FileAttributes", 1, HorizontalAlignment.Left);
            listView_Message.Columns.Add("CreationTime", 1, HorizontalAlignment.Left);
            listView_Message.Columns.Add("LastWriteTime", 1, HorizontalAlignment.Left);
            listView_Message.Columns.Add("DesiredAccess", 200, HorizontalAlignment.Left);
            listView_Message.Columns.Add("Disposition", 120, HorizontalAlignment.Left);
            listView_Message.Columns.Add("ShareAccess", 150, HorizontalAlignment.Left);

            listView_Message.Columns.Add("CreateOptions", 200, HorizontalAlignment.Left);
            listView_Message.Columns.Add("Create Result", 100, HorizontalAlignment.Left);
            listView_Message.Columns.Add("Status", 100, HorizontalAlignment.Left);
            listView_Message.Columns.Add("InfoClass", 100, HorizontalAlignment.Left);
            listView_Message.Columns.Add("Offset", 70, HorizontalAlignment.Left);
            listView_Message.Columns.Add("ReadOrWriteLength", 50, HorizontalAlignment.Left);
            listView_Message.Columns.Add("DataBufferLength", 50, HorizontalAlignment.Left);
            listView_Message.Columns.Add("DataBuffer", 100, HorizontalAlignment.Left);

        }
        
        /// <summary>
        /// The worker loop: it blocks while the queue is empty, copies everything queued into
        /// messageList under the lock, and formats it outside the lock. This way AddMessage is
        /// never held up by UI work. Because the UI update uses Invoke, the loop also waits for
        /// each batch to be drawn before draining again.
        /// </summary>
        private void ProcessMessage()
        {

            FilterAPI.MessageSendData message = new FilterAPI.MessageSendData();
            List<FilterAPI.MessageSendData> messageList = new List<FilterAPI.MessageSendData>();
            startedProcess = true;

            while (startedProcess)
            {
                // An AutoResetEvent stays signalled if Set is called while nobody is waiting. A
                // message queued after the last drain therefore either makes Count nonzero here or
                // leaves the event set, so WaitOne returns straight away.
                if (messageQueue.Count == 0)    // Only ever signalled when queue is empty
                    processMessagesAutoEvent.WaitOne();

                // AddMessage enqueues under this same lock, so the drain sees a consistent queue.
                lock (messageQueue)
                {
                    messageList.Clear();
                    while (messageQueue.Count > 0)
                    {
                        message = messageQueue.Dequeue();
                        messageList.Add(message);
                    }
                }
                // When the wake-up came from Dispose and the queue is empty, the list is empty and
                // DisplayFilterMessage returns at once.
                DisplayFilterMessage(messageList);
            }
        }

        /// <summary>
        ///     Thread-safe way to add a ListViewItem to the messages panel
        /// </summary>
        /// <param name="itemList">List view items</param>
        public void AddItemToList(ListViewItem[] itemList)
        {
            // An empty batch returns here, before any Invoke, so a batch that filtering emptied
            // costs no UI-thread round trip.
            if (itemList.Length < 1)
                return;
            // Called from the worker thread, this re-enters the method on the UI thread through
            // the synchronous Invoke, so the worker waits until the rows are added.
            if (listView_Message.InvokeRequired)
            {
                listView_Message.Invoke((MethodInvoker)delegate {
                    AddItemToList(itemList);
                });
                return;
            }
            // Adds the batch, scrolls to the newest row, and resizes all columns to fit their
            // content.
            listView_Message.Items.AddRange(itemList);
            listView_Message.EnsureVisible((listView_Message.Items.Count - 1));
            listView_Message.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
        }

        /// <summary>
        /// Maps each message to a row, drops the nulls GetFilterMessage returns for filtered
        /// messages, and adds the rest as one batch. Any exception is logged through EventMessage,
        /// and the batch is not shown.
        /// </summary>
        private void DisplayFilterMessage(List<FilterAPI.MessageSendData> messageList)
        {
            try
            {
                if (messageList.Count == 0)
                {
                    return;
                }

                List<ListViewItem> itemList = new List<ListViewItem>();

                // Messages are formatted in queue order, which is the order AddMessage received
                // them.
                for (int i = 0; i < messageList.Count; i++)
                {
                    FilterAPI.MessageSendData messageSend = messageList[i];
                    ListViewItem item = GetFilterMessage(messageSend);
                    if (item != null)
                    {
                        itemList.Add(item);
                    }
                }

                // Adding the rows as one array means one Invoke and one column resize per batch
                // instead of per message.
                this.AddItemToList(itemList.ToArray());
            }
            catch (Exception ex)
            {
                EventMessage.LogErrorMessage(ex.Message);
            }
        }

        /// <summary>
        /// Builds one row and decides its colours and its Event text. It returns null for a
        /// directory when FilterDemo.ShowDirs is false, and for any row not marked as a file
        /// activity (isOpenFile) when FilterDemo.ShowAll is false. For renames and deletes it first
        /// looks up the destination that AddMessage stored for the same FsContext.
        /// </summary>
        private ListViewItem GetFilterMessage(FilterAPI.MessageSendData messageSend)
        {
            //FormatDemo
            bool needToRemove = false;
            bool exists = false;
            string destination = ""; 
            RenameDestinationInfo info = null;
            // A post-rename consumes the stored entry with TryRemove, so each recorded destination
            // is used once. A post-delete or pre-rename only reads it with TryGetValue and leaves
            // it for the post-rename.
            if (messageSend.MessageType == (uint)FilterAPI.MessageType.POST_SET_INFORMATION && messageSend.InfoClass == (uint) WinData.FileInfomationClass.FileRenameInformation)
            {
                Trace.WriteLine("_preRenameFileDestinationExistance REMOVE=" + messageSend.FileObject.ToString("X"));
                // After this step, needToRemove means that a stored entry was found, and exists
                // and destination hold what AddMessage saw at pre-rename time.
                needToRemove = this._preRenameFileDestinationExistance.TryRemove(messageSend.FsContext.ToString("X"), out info);
                if (needToRemove)
                {
                    exists = info.Exists;
                    destination = info.Path;
                }
                Trace.WriteLine("_preRenameFileDestinationExistance count=" + this._preRenameFileDestinationExistance.Count);
            }
            else if (messageSend.MessageType == (uint)FilterAPI.MessageType.POST_SET_INFORMATION && messageSend.InfoClass == (uint)WinData.FileInfomationClass.FileDispositionInformation
                || messageSend.MessageType == (uint)FilterAPI.MessageType.PRE_SET_INFORMATION && messageSend.InfoClass == (uint)WinData.FileInfomationClass.FileRenameInformation )

            {
                needToRemove = this._preRenameFileDestinationExistance.TryGetValue(messageSend.FsContext.ToString("X"), out info);
            }
            if (needToRemove)
            {
                exists = info.Exists;
                destination = info.Path;
            }

            // The directory filter runs after the dictionary lookup, so a hidden directory's
            // post-rename still removes its stored entry.
            if ((!FilterDemo.ShowDirs) && (messageSend.FileAttributes & (uint)FileAttributes.Directory) != 0)
            {
                return null;
            }

            // Stays false unless a branch below classifies the message as an open, create, write,
            // delete or rename; with ShowAll off, such rows are dropped at the end.
            bool isOpenFile = false;
            ListViewItem Logitem = new ListViewItem();
            try
            {
                string userName = String.Empty;
                string userSid = String.Empty;
                // Passes the address of the first byte of the message's Sid array to the SID
                // conversion; the user name returned goes into the UserName column.
                IntPtr source = Marshal.UnsafeAddrOfPinnedArrayElement(messageSend.Sid, 0);
                ConvertSidToUserNameAndStringSid(source, out userName, out userSid);

                string processName = String.Empty;
                try
                {
                    // GetProcessById throws if the process has already exited. The exception text
                    // then appears in the ProcessName column instead of a name.
                    processName = Process.GetProcessById((int)messageSend.ProcessId).ProcessName;
                }
                catch (Exception ex)
                {

                    EventMessage.LogErrorMessage("Convert process id to process name failed." + ex.Message);
                    processName = ex.Message;
                }

                string desiredAccessStr = FormatDesiredAccess(messageSend.DesiredAccess) ?? String.Empty;

                // The array length comes from the live column count, so the 26 positions filled
                // below line up with the headers made in InitListView.
                string[] log = new string[listView_Message.Columns.Count];
                int index = 0;
                log[index++] = messageSend.MessageId.ToString();
                log[index++] = FormatDateTime(messageSend.TransactionTime);
                log[index++] = userName;
                log[index++] = processName;
                log[index++] = (messageSend.ProcessId).ToString();
                log[index++] = (messageSend.ThreadId).ToString();
                log[index++] = messageSend.FileObject.ToString("X");
                log[index++] = messageSend.FsContext.ToString("X");
                // Position 8 (Event) starts as "?" and keeps that text unless a classification
                // branch below overwrites the matching subitem.
                int distIdx = index; log[distIdx] = "?"; index++;
                log[index++] = ((FilterAPI.MessageType)messageSend.MessageType).ToString();
                log[index++] = messageSend.FileName;
                log[index++] = messageSend.FileSize.ToString();
                log[index++] = ((FileAttributes)messageSend.FileAttributes).ToString();
                log[index++] = FormatDateTime(messageSend.CreationTime);
                log[index++] = FormatDateTime(messageSend.LastWriteTime);

                // The five create-only columns (DesiredAccess, Disposition, ShareAccess,
                // CreateOptions, Create Result) are always written, as blanks for other message
                // types, so that the later columns keep their positions.
                if ((messageSend.MessageType == (uint)FilterAPI.MessageType.PRE_CREATE)
                    || (messageSend.MessageType == (uint)FilterAPI.MessageType.POST_CREATE))
                {
                    log[index++] = desiredAccessStr;
                    log[index++] = ((WinData.Disposition)messageSend.Disposition).ToString();
                    log[index++] = ((WinData.ShareAccess)messageSend.SharedAccess).ToString();
                    log[index++] = FormatCreateOptions(messageSend.CreateOptions);
                    // Create Result is filled only for a successful post-create, the only case
                    // where CreateStatus is shown.
                    if (messageSend.Status == (uint)NtStatus.Status.Success
                        && (messageSend.MessageType == (uint)FilterAPI.MessageType.POST_CREATE))
                    {
                        log[index++] = ((WinData.CreateStatus)messageSend.CreateStatus).ToString();

                    }
                    else
                    {
                        log[index++] = String.Empty;
                    }

                }
                else
                {
                    log[index++] = String.Empty;
                    log[index++] = String.Empty;
                    log[index++] = String.Empty;
                    log[index++] = String.Empty;
                    log[index++] = String.Empty;
                }

                // Positions 20 to 25: status, info class, offset, length, buffer length and the
                // decoded data buffer.
                log[index++] = FormatStatus(messageSend.Status);
                log[index++] = FormatInfoClass((FilterAPI.MessageType)messageSend.MessageType, messageSend.InfoClass);
                log[index++] = messageSend.Offset.ToString();
                log[index++] = messageSend.Length.ToString();
                log[index++] = messageSend.DataBufferLength.ToString();
                string renameDestination = string.Empty;
                bool dataIsValid = true;
                // Decodes the buffer for display. dataIsValid is later used to reject a post-set
                // whose basic-information last write time is negative.
                log[index++] = FormatDataBuffer((FilterAPI.MessageType)messageSend.MessageType,
                    (WinData.FileInfomationClass)messageSend.InfoClass,
                    messageSend.DataBufferLength, messageSend.DataBuffer, out renameDestination, out dataIsValid);

                // Builds the row from the 26 strings with image index 0, so the classification
                // below changes it through SubItems[distIdx].
                Logitem = new ListViewItem(log, 0);

                // Colours follow the NTSTATUS severity bits. For example, 0xC0000022 is above
                // 0xC0000000 and gets red on grey, and 0x80000005 gets yellow on grey. Only a
                // status of exactly 0 reaches the classification branches.
                if (messageSend.Status > 0xC0000000u)
                {
                    Logitem.BackColor = Color.LightGray;
                    Logitem.ForeColor = Color.Red;
                }
                else if (messageSend.Status > 0x80000000u)
                {
                    Logitem.BackColor = Color.LightGray;
                    Logitem.ForeColor = Color.Yellow;
                }
                else if (messageSend.Status == 0) // Not and error
                {
                    // pre-create
                    if (messageSend.MessageType == (uint)FilterAPI.MessageType.PRE_CREATE)
                    {
                        // Treats a pre-create as a plain open when the share access is nonzero,
                        // every bit of fileOpen is requested, and the disposition is FILE_OPEN or
                        // FILE_OPEN_IF. Unlike the delay test in AddMessage, this test does not
                        // compare create options.
                        if ((messageSend.SharedAccess != 0 && this.fileOpen == (WinData.DisiredAccess)(messageSend.DesiredAccess & (uint)this.fileOpen))
                            && ((uint)WinData.Disposition.FILE_OPEN == messageSend.Disposition
                                || WinData.Disposition.FILE_OPEN_IF == (WinData.Disposition)messageSend.Disposition))
                        {
                            FormatCreateOptions2(messageSend.CreateOptions);

                            if (!String.IsNullOrEmpty(messageSend.FileName))
                            {     // will open, and set accordingly
                                Logitem.BackColor = Color.Orange;
                                Logitem.ForeColor = Color.Black;
                                // "OPENED" SUBITEM "ON MESSAGE"
                                Logitem.SubItems[distIdx].Text = "OPENED(R)";
                                // The 0x2 access bit is what turns the label from "OPENED(R)" into
                                // "OPENED(R+W)".
                                if ((2u & messageSend.DesiredAccess) == 2)
                                {
                                    Logitem.SubItems[distIdx].Text = "OPENED(R+W)";
                                }
                                isOpenFile = true;
                            }
                        }
                    }

                    // post-create
                    else if (messageSend.MessageType == (uint)FilterAPI.MessageType.POST_CREATE)
                    {
                        // The Event label follows CreateStatus: 2 gives "NEW" on green, 3 gives
                        // "EDITED" on yellow, and other values leave "?" with isOpenFile false.
                        if (messageSend.CreateStatus == 2) // CreateStatus = 2 (New File)
                        {
                            Logitem.BackColor = Color.Green;
                            Logitem.ForeColor = Color.White;
                            //"NEW" SUBITEM "ON MESSAGE'
                            Logitem.SubItems[distIdx].Text = "NEW";
                            isOpenFile = true;
                        }
                        else if (messageSend.CreateStatus == 3) //CreateStatus: 3  (Existing File Opened)
                        {
                            Logitem.BackColor = Color.Yellow;
                            Logitem.ForeColor = Color.Black;

                            Logitem.SubItems[distIdx].Text = "EDITED";
                            isOpenFile = true;
                        }
                    }

                    // post-write
                    else if (messageSend.MessageType == (uint)FilterAPI.MessageType.POST_CACHE_WRITE
                        || messageSend.MessageType == (uint)FilterAPI.MessageType.POST_FASTIO_WRITE
                        || messageSend.MessageType == (uint)FilterAPI.MessageType.POST_NOCACHE_WRITE
                        || messageSend.MessageType == (uint)FilterAPI.MessageType.POST_PAGING_IO_WRITE)
                    {
                        // Any successful post-write through the cache, fast I/O, non-cached or
                        // paging path is shown the same way, as "EDITED".
                        Logitem.BackColor = Color.Yellow;
                        Logitem.ForeColor = Color.Black;
                        //set custom message on SUBITEM
                        Logitem.SubItems[distIdx].Text = "EDITED";
                        isOpenFile = true;
                    }

                    // pre-set-information
                    else if (messageSend.MessageType == (uint)FilterAPI.MessageType.PRE_SET_INFORMATION)
                    {
                        // A pre-rename row shows "EXISTS=True" or "EXISTS=False" when AddMessage
                        // stored a destination for this FsContext, and "FAILURE" otherwise. In
                        // both cases isOpenFile stays false, so these rows appear only with
                        // ShowAll.
                        if (messageSend.InfoClass == (uint)WinData.FileInfomationClass.FileRenameInformation)
                        {
                            // AddMessage stores an entry only for a successful pre-rename whose
                            // buffer decodes to a non-empty path, so a pre-rename that failed or
                            // had no target ends up in the FAILURE branch.
                            if (needToRemove && !String.IsNullOrEmpty(destination))
                            {
                                Logitem.BackColor = Color.Red;
                                Logitem.ForeColor = Color.White;
                                isOpenFile = false;
                                Logitem.SubItems[distIdx].Text = "EXISTS=" + exists.ToString();
                            }
                            else
                            {
                                Logitem.SubItems[distIdx].Text = "FAILURE";
                            }
                        }
                    }

                    // post-set-information: delete or rename
                    // directory as-well as files are passed to rename
                    else if (messageSend.MessageType == (uint)FilterAPI.MessageType.POST_SET_INFORMATION)
                    {
                        // Marking a file for deletion by Windows Explorer is done with the Set Information message
                        // with the info class FileDispositionInformation. 
                        if (messageSend.InfoClass == (uint)WinData.FileInfomationClass.FileDispositionInformation)
                        {
                            // A delete on a FsContext whose stored rename points into a
                            // $Recycle.bin path keeps the default colours and isOpenFile false.
                            // Any other delete is shown as "DELETED" on black.
                            if (needToRemove && destination.IndexOf("$Recycle.bin", StringComparison.InvariantCultureIgnoreCase) >= 0)
                            {
                                // ignore the recycle bin... we are not interested
                            }
                            else
                            {
                                Logitem.BackColor = Color.Black;
                                Logitem.ForeColor = Color.White;
                                Logitem.SubItems[distIdx].Text = "DELETED";
                                isOpenFile = true;
                            }

                        }
                        else if (messageSend.InfoClass == (uint)WinData.FileInfomationClass.FileRenameInformation)
                        {
                            // A post-rename starts as maroon. With no stored entry it becomes red
                            // "FAILURE"; otherwise the label depends on which of FileName and the
                            // stored destination FilterDemo.IsFolderMonitored accepts.
                            Logitem.BackColor = Color.Maroon;
                            Logitem.ForeColor = Color.White;
                            isOpenFile = true;
                            // With no stored entry, either AddMessage never recorded this rename
                            // or an earlier post-rename on the same FsContext already removed it.
                            if (!needToRemove)
                            {
                                Logitem.SubItems[distIdx].Text = "FAILURE";
                                Logitem.BackColor = Color.Red;
                            }
                            else
                            {
                                // FileName from the post message is checked first. If
                                // IsFolderMonitored rejects it, the row reads "DEST=NEW" or
                                // "DEST=DEL&NEW (EDIT)" depending on whether the stored target
                                // already existed.
                                string renameDest = messageSend.FileName;
                                if (!FilterDemo.IsFolderMonitored(renameDest))
                                {
                                    if (exists)
                                    {
                                        Logitem.SubItems[distIdx].Text = "DEST=DEL&NEW (EDIT)";
                                        Logitem.BackColor = Color.Yellow;
                                        Logitem.ForeColor = Color.Black;
                                    }
                                    else
                                    {
                                        Logitem.SubItems[distIdx].Text = "DEST=NEW";
                                        Logitem.BackColor = Color.Green;
                                    }

                                    // A FileName inside $Recycle.bin adds "(RECYC)" to the label;
                                    // for example, "DEST=NEW" becomes "DEST=NEW(RECYC)".
                                    if (renameDest.IndexOf("$Recycle.bin", StringComparison.InvariantCultureIgnoreCase) >= 0)
                                    {
                                        Logitem.SubItems[distIdx].Text = Logitem.SubItems[distIdx].Text + "(RECYC)";
                                    }
                                }

                                // source is monitored
                                else if (!FilterDemo.IsFolderMonitored(destination))
                                {
                                    // and...the destination is NOT folder monitored
                                    if (destination.IndexOf("$Recycle.bin", StringComparison.InvariantCultureIgnoreCase) >= 0)   
                                    {
                                        // and destination is recycle
                                        Logitem.SubItems[distIdx].Text = "TARG=DEL(RECYC)";
                                        Logitem.BackColor = Color.Black;
                                        Logitem.ForeColor = Color.White;
                                    }
                                    else // and destination is not recycle
                                    {
                                        Logitem.SubItems[distIdx].Text = "TARG=DEL";
                                        Logitem.BackColor = Color.Black;
                                        Logitem.ForeColor = Color.White;
                                    }
                                }
                                // and...the destination IS folder monitored
                                else
                                {
                                    // Both paths are monitored here. Comparing their directories
                                    // tells a rename in place from a move between monitored
                                    // folders.
                                    string rdir = System.IO.Path.GetDirectoryName(renameDest);
                                    string bdir = System.IO.Path.GetDirectoryName(destination);
                                    // Example: FileName c:\a\x.txt and stored destination
                                    // c:\a\y.txt that did not exist give "RENAME", while the same
                                    // pair with y.txt already present gives "TARG=DEL DEST=NEW".
                                    // Equal full paths give "NO-OP".
                                    if (rdir.Equals(bdir, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        if (renameDest.Equals(destination, StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            Logitem.SubItems[distIdx].Text = "NO-OP";
                                        }
                                        else // rename operation
                                        {
                                            if (exists)
                                            {
                                                Logitem.SubItems[distIdx].Text = "TARG=DEL DEST=NEW";
                                                Logitem.BackColor = Color.Green;
                                            }
                                            else
                                            {
                                                Logitem.SubItems[distIdx].Text = "RENAME";
                                            }
                                        }
                                    }
                                    else // another folder monitored
                                    {
                                        // Moving into a different monitored folder gives "TARG=DEL
                                        // DEST=NEW" when the target was absent, and "TARG=DEL
                                        // DEST=DEL&NEW (EDIT)" when it already existed.
                                        if (!exists)
                                        {
                                            Logitem.SubItems[distIdx].Text = "TARG=DEL DEST=NEW";
                                            Logitem.BackColor = Color.Green;
                                        }
                                        else
                                        {
                                            Logitem.SubItems[distIdx].Text = "TARG=DEL DEST=DEL&NEW (EDIT)";
                                            Logitem.BackColor = Color.Yellow;
                                            Logitem.ForeColor = Color.Black;
                                       }
                                    }
                                }
                            }

                        }
                        else if (dataIsValid) // last write is not absolutely necessary to be folder-monitored also!
                        {
                            // Any other successful post-set-information counts as an edit, unless
                            // FormatDataBuffer flagged the data invalid. For example, a
                            // basic-information buffer with a negative last write time is not
                            // marked "EDITED".
                            Logitem.BackColor = Color.Yellow;
                            Logitem.ForeColor = Color.Black;
                            Logitem.SubItems[distIdx].Text = "EDITED"; 
                            isOpenFile = true;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                EventMessage.LogErrorMessage("Add callback message failed." + ex.Message);
            }
            // When ShowAll is off, only rows with a classification are returned; a row that threw
            // during formatting also has isOpenFile false and is dropped.
            if ((!FilterDemo.ShowAll) && (!isOpenFile))
            {
                Logitem = null;
            }
            return Logitem;
        }

        /// <summary>
        /// Entry point for each filter message; it runs on the caller's thread. It records
        /// pre-rename destinations before queuing, queues every message that passes the process
        /// filter, wakes the worker, and can then block the caller for the configured open delay.
        /// </summary>
        public void AddMessage(FilterAPI.MessageSendData messageSend)
        {
            // Messages from the process id in FilterDemo.FilterOutSystemId are dropped before
            // queuing; a value of 0 or less turns this filter off.
            if (FilterDemo.FilterOutSystemId > 0 && messageSend.ProcessId == FilterDemo.FilterOutSystemId)
            {
                return;
            }

            bool addToQueue = true;
            bool needToDelay = false;

            try
            {
                // Only a successful pre-rename is recorded, because the later post-set and delete
                // messages look up the destination and existence captured at this point.
                if (messageSend.MessageType == (uint)FilterAPI.MessageType.PRE_SET_INFORMATION)
                {
                    if (messageSend.InfoClass == (uint)WinData.FileInfomationClass.FileRenameInformation
                        && messageSend.Status == (uint)NtStatus.Status.Success )
                    {
                        string destination = string.Empty;
                        bool ret = true;

                        // FormatDataBuffer is used here only to pull the destination path out of
                        // the UTF-16 rename buffer; the display string is discarded.
                        this.FormatDataBuffer((FilterAPI.MessageType)messageSend.MessageType,
                            (WinData.FileInfomationClass)messageSend.InfoClass,
                            messageSend.DataBufferLength, messageSend.DataBuffer, out destination, out ret);

                        if (!String.IsNullOrEmpty(destination))
                        {
                            
                            try
                            {
                                bool exists = false;
                                // Existence is checked with Directory.Exists for directories and
                                // File.Exists for entries with the archive attribute. An entry
                                // with neither attribute is recorded as not existing, whatever is
                                // on disk.
                                if ((messageSend.FileAttributes & (uint)FileAttributes.Directory) != 0)
                                {
                                    exists = Directory.Exists(destination);
                                }
                                else if ((messageSend.FileAttributes & (uint)FileAttributes.Archive) != 0)
                                {
                                    exists = File.Exists(destination);
                                }
                                if (exists)
                                { 
                                    Trace.WriteLine("PRE RENAME Desitnation exists: " + destination + " " + messageSend.FsContext.ToString("X"));
                                }
                                else
                                { 
                                    Trace.WriteLine("PRE RENAME Desitnation DOES NOT exist: " + destination + " " + messageSend.FsContext.ToString("X"));
                                }

                                // TryAdd fails if an entry for this FsContext is still pending.
                                // The failure is only traced, and the older entry stays in place.
                                if (!this._preRenameFileDestinationExistance.TryAdd(messageSend.FsContext.ToString("X"), new RenameDestinationInfo(destination, exists)))
                                {
                                    Trace.WriteLine("PRE_SET => !!!!!!!!!!!!!!!!!!!!! ERROR IN PRE RENAME DETECTION - key already in dictionary=" + messageSend.FileObject.ToString("X"));
                                }
                                else
                                {
                                    Trace.WriteLine("PRE_SET => ADD to dictionary=" + messageSend.FileObject.ToString("X"));
                                }
                            }
                            catch
                            { 
                            
                            }


                        }
                    }
                }
                else if (messageSend.MessageType == (uint)FilterAPI.MessageType.PRE_CREATE)
                {
                    // Normalises the raw options to the defined flags so that they can be compared
                    // for equality with createOption, createOption2 and createOption3.
                    var createOption = FormatCreateOptions2(messageSend.CreateOptions);

                    // The delay applies only to a successful pre-create that requests every
                    // fileOpen bit, uses FILE_OPEN or FILE_OPEN_IF, has nonzero share access,
                    // matches one of the three option sets exactly, and names a file.
                    if ((this.fileOpen == (WinData.DisiredAccess)(messageSend.DesiredAccess & (uint)this.fileOpen)
                        && messageSend.Status == (uint)NtStatus.Status.Success))
                    {
                        if ((uint)WinData.Disposition.FILE_OPEN == messageSend.Disposition
                            || WinData.Disposition.FILE_OPEN_IF == (WinData.Disposition)messageSend.Disposition)
                        {
                            if (messageSend.SharedAccess != 0)
                            {

                                Trace.WriteLine("messageSend.Disposition=" + ((WinData.Disposition)messageSend.Disposition).ToString());

                                if (createOption == this.createOption || createOption == this.createOption2 || createOption == this.createOption3)
                                {
                                    if (!String.IsNullOrEmpty(messageSend.FileName))
                                    {
                                        needToDelay = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                Console.WriteLine("ERROR");
            }

            // Every message that got past the process filter is queued, including one whose
            // pre-processing above threw.
            if (addToQueue)
            {
                lock (messageQueue)
                {
                    messageQueue.Enqueue(messageSend);
                }
            }

            // Setting the event after releasing the lock wakes the worker, which then finds the
            // new message when it takes the lock.
            processMessagesAutoEvent.Set();

            // The sleep runs after the message is queued, so the worker can display it while the
            // caller is held. For example, DelaySecsOnOpen = 3 blocks this thread for 3000 ms.
            if (needToDelay && FilterDemo.DelaySecsOnOpen > 0)
            {
                System.Threading.Thread.Sleep(FilterDemo.DelaySecsOnOpen*1000);
            }
        }


        //Converts a SID (pSID) to a SID string and/or account name.
        private bool ConvertSidToUserNameAndStringSid(IntPtr sidBuffer, out string userName, out string userSid)
        {
            // Returns false only when an exception is thrown. A failed string conversion just logs
            // the Win32 error and leaves both outputs empty.
            bool result = true;
            IntPtr sid = IntPtr.Zero;
            string sidString = string.Empty;
            userName = String.Empty;
            userSid = String.Empty;

            try
            {
                // ConvertSidToStringSid allocates the string it returns, which is why the finally
                // block frees sid with LocalFree whenever it is non-zero.
                if (FilterAPI.ConvertSidToStringSid(sidBuffer, out sid))
                {
                    SecurityIdentifier si = new SecurityIdentifier(Marshal.PtrToStringAuto(sid));
                    // Translate throws for a SID with no account mapping; the catch then puts the
                    // exception text into userName, so it shows in the UserName column.
                    IdentityReference ir = (IdentityReference)si.Translate(typeof(NTAccount));
                    userName = ir.Value;
                    userSid = si.ToString();
                }
                else
                {
                    EventMessage.LogErrorMessage("Convert sid to sid string failed, error code:"
                        + Marshal.GetLastWin32Error());
                }
            }
            catch (Exception ex)
            {
                string msg = string.Format("Convert sid to user name got exception:{0}", ex.Message);
                EventMessage.LogErrorMessage(msg);
                userName = msg;
                result = false;
            }
            finally
            {
                if (sid != IntPtr.Zero)
                {
                    FilterAPI.LocalFree(sid);
                }
            }

            return result;
        }

        /// <summary>
        /// Lists the name of every DisiredAccess member whose bits are all present in the mask,
        /// each followed by "; ". A member defined as 0 would match any input, and an input with no
        /// matching member gives an empty string.
        /// </summary>
        private string FormatDesiredAccess(UInt32 desiredAccess)
        {
            string strDebug = String.Empty;

            foreach (WinData.DisiredAccess disiredAccess in Enum.GetValues(typeof(WinData.DisiredAccess)))
            {
                if (((UInt32)disiredAccess) == (((UInt32)disiredAccess) & desiredAccess))
                {
                    strDebug = strDebug + disiredAccess.ToString() + "; ";
                }
            }

            return strDebug;
        }

        /// <summary>
        /// Builds an enum value from only the defined CreateOptions members whose bits are all
        /// present. Bits outside every member are dropped, so equality tests against the
        /// createOption fields ignore undefined bits.
        /// </summary>
        internal static WinData.CreateOptions FormatCreateOptions2(UInt32 createOptions)
        {
            WinData.CreateOptions rc = (WinData.CreateOptions)0;
            foreach (WinData.CreateOptions opt in Enum.GetValues(typeof(WinData.CreateOptions)))
            {
                if (((UInt32)opt) == (((UInt32)opt) & createOptions))
                {
                    rc |= opt;
                }
            }
            return rc;
        }

        /// <summary>
        /// Same matching as FormatCreateOptions2, but it returns the member names joined by "; ".
        /// When nothing matches, it falls back to the raw value in hex, so 0x1234 would give
        /// "(0x)1234" if no member fits.
        /// </summary>
        private string FormatCreateOptions(UInt32 createOptions)
        {
            string strDebug = String.Empty;

            foreach (WinData.CreateOptions opt in Enum.GetValues(typeof(WinData.CreateOptions)))
            {
                if (((UInt32)opt) == (((UInt32)opt) & createOptions))
                {
                    strDebug = strDebug + opt.ToString() + "; ";
                }
            }
            if (String.IsNullOrEmpty(strDebug))
            {
                strDebug = "(0x)" + createOptions.ToString("X");
            }

            return strDebug;


        }

        /// <summary>
        /// Treats the value as a Windows FILETIME and converts it to local time with FromFileTime.
        /// Zero is shown as "0", and a value that cannot be converted is logged, with its exception
        /// text returned as the cell.
        /// </summary>
        private string FormatDateTime(Int64 lDateTime)
        {
            try
            {
                if (lDateTime == 0)
                {
                    return "0";
                }
                // The pattern uses a 12-hour clock with microseconds and AM/PM, for example
                // "03/04/2021 02:05:09.123456 PM".
                DateTime dt = System.DateTime.FromFileTime(lDateTime);
                return dt.ToString("MM/dd/yyyy hh:mm:ss.ffffff tt");
            }
            catch (Exception ex)
            {
                EventMessage.LogErrorMessage("FormatDateTime :" + lDateTime.ToString() + " failed." + ex.Message);
                return ex.Message;
            }
        }

        /// <summary>
        /// Decodes the data buffer for query-information and set-information messages only; every
        /// other message type returns an empty string. For rename buffers it also returns the
        /// decoded target path. isValid turns false only for a basic-information buffer with a
        /// negative last write time. A buffer too short for the expected read throws, and the
        /// exception text becomes the result.
        /// </summary>
        private string FormatDataBuffer(FilterAPI.MessageType messageType, WinData.FileInfomationClass infoClass, uint dataLength,
            byte[] data, out string renameDestination, out bool isValid)
        {
            string strDebug = String.Empty;
            renameDestination = string.Empty;
            isValid = true;
            try
            {
                switch (messageType)
                {
                    case FilterAPI.MessageType.PRE_QUERY_INFORMATION:
                    case FilterAPI.MessageType.POST_QUERY_INFORMATION:
                    case FilterAPI.MessageType.PRE_SET_INFORMATION:
                    case FilterAPI.MessageType.POST_SET_INFORMATION:
                        switch (infoClass)
                        {
                            case WinData.FileInfomationClass.FileRenameInformation:
                                // The whole buffer is decoded as UTF-16, and trailing NUL
                                // characters are trimmed, so any zero padding after the name is
                                // removed.
                                renameDestination = Encoding.Unicode.GetString(data);
                                renameDestination = renameDestination.TrimEnd('\0');
                                strDebug = "Destination name:" + renameDestination;
                                break;
                            case WinData.FileInfomationClass.FileDispositionInformation:
                                strDebug = "Delete file.";
                                break;
                            case WinData.FileInfomationClass.FileEndOfFileInformation:
                                // Reads the first 8 bytes as the new end-of-file position.
                                Int64 fileSize = BitConverter.ToInt64(data, 0);
                                strDebug = "Change file size to:" + fileSize.ToString();
                                break;

                            case WinData.FileInfomationClass.FileBasicInformation:
                                WinData.FileBasicInformation basicInfo;
                                basicInfo = new WinData.FileBasicInformation();
                                // The byte array is pinned so that PtrToStructure can copy a
                                // FileBasicInformation from its address; the handle is released
                                // right after the copy.
                                GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
                                basicInfo = (WinData.FileBasicInformation)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(WinData.FileBasicInformation));
                                handle.Free();

                                // A negative last write time clears isValid, and GetFilterMessage
                                // then skips the "EDITED" label for that post-set.
                                if (basicInfo.LastWriteTime < 0)
                                {
                                    //last write time can't be minus
                                    isValid = false;
                                }

                                strDebug = "creation time:" + FormatDateTime(basicInfo.CreationTime) + "  ";
                                strDebug = strDebug + "last access time:" + FormatDateTime(basicInfo.LastAccessTime) + "   ";
                                strDebug = strDebug + "last write time:" + FormatDateTime(basicInfo.LastWriteTime) + "   ";
                                strDebug = strDebug + "file attributes:" + ((FileAttributes)basicInfo.FileAttributes).ToString();
                                break;
                            case WinData.FileInfomationClass.FileStandardInformation:
                                WinData.FileStandardInformation standardInfo;
                                standardInfo = new WinData.FileStandardInformation();
                                GCHandle handle1 = GCHandle.Alloc(data, GCHandleType.Pinned);
                                standardInfo = (WinData.FileStandardInformation)Marshal.PtrToStructure(handle1.AddrOfPinnedObject(), typeof(WinData.FileStandardInformation));
                                handle1.Free();

                                strDebug = "File size:" + standardInfo.EndOfFile.ToString() + "   ";
                                strDebug = strDebug + "Allocation size:" + standardInfo.AllocationSize.ToString() + "   ";
                                strDebug = strDebug + "IsDirectory:" + standardInfo.Directory.ToString();
                                break;
                            case WinData.FileInfomationClass.FileNetworkOpenInformation:
                                WinData.FileNetworkInformation networkInfo;
                                networkInfo = new WinData.FileNetworkInformation();
                                GCHandle handle3 = GCHandle.Alloc(data, GCHandleType.Pinned);
                                networkInfo = (WinData.FileNetworkInformation)Marshal.PtrToStructure(handle3.AddrOfPinnedObject(), typeof(WinData.FileNetworkInformation));
                                handle3.Free();

                                strDebug = "creation time:" + FormatDateTime(networkInfo.CreationTime) + "   ";
                                strDebug = strDebug + "last access time:" + FormatDateTime(networkInfo.LastAccessTime) + "   ";
                                strDebug = strDebug + "last write time:" + FormatDateTime(networkInfo.LastWriteTime) + "   ";
                                strDebug = strDebug + "file size:" + networkInfo.FileSize.ToString() + "   ";
                                strDebug = strDebug + "file attributes:" + ((FileAttributes)networkInfo.FileAttributes).ToString();
                                break;
                            case WinData.FileInfomationClass.FileInternalInformation:
                                // Reads the first 8 bytes as the file id and shows it in hex.
                                long fileId = BitConverter.ToInt64(data, 0);
                                strDebug = "FileId: (0x)" + fileId.ToString("X");
                                break;
                            default:
                                break;
                        }

                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                EventMessage.LogErrorMessage("Format data failed." + ex.Message);
                strDebug = ex.Message;
            }

            return strDebug;
        }

        /// <summary>
        /// Looks up the status among the NtStatus.Status members and shows "Name(0xHEX)". If
        /// several members share a value, the last one in enumeration order wins. A value with no
        /// member shows only "(0xHEX)".
        /// </summary>
        private string FormatStatus(uint status)
        {
            string strDebug = String.Empty;
            foreach (NtStatus.Status tempstatus in Enum.GetValues(typeof(NtStatus.Status)))
            {
                if (status == (uint)tempstatus)
                {
                    strDebug = tempstatus.ToString() + "(0x" + status.ToString("X") + ")";
                }
            }

            if (String.IsNullOrEmpty(strDebug))
            {
                strDebug = "(0x" + status.ToString("X") + ")";
            }
            return strDebug;

        }

        /// <summary>
        /// Security query and set messages carry SecurityInformation flags in the info class field,
        /// so they are formatted with that enum; other types use FileInfomationClass, and 0 gives
        /// an empty cell.
        /// </summary>
        private string FormatInfoClass(FilterAPI.MessageType messageType, UInt32 infoClass)
        {
            string strDebug = String.Empty;

            if (FilterAPI.MessageType.PRE_QUERY_SECURITY == messageType ||
                FilterAPI.MessageType.PRE_SET_SECURITY == messageType ||
                FilterAPI.MessageType.POST_QUERY_SECURITY == messageType ||
                FilterAPI.MessageType.POST_SET_SECURITY == messageType)
            {
                strDebug = ((WinData.SecurityInformation)infoClass).ToString();
            }
            else if (infoClass > 0)
            {
                // An info class that FileInfomationClass does not define is shown as its decimal
                // number, because that is what enum ToString returns for an undefined value.
                strDebug = ((WinData.FileInfomationClass)infoClass).ToString();
            }
            else
            {
                strDebug = String.Empty;
            }

            return strDebug;
        }

        /// <summary>
        /// Set to true by Dispose(bool).
        /// </summary>
        private bool disposed = false;
    }

}
