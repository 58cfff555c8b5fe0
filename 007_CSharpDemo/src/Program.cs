using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CSharpDemo.Service;
using EaseFilter.FilterControl;
using SimpleService;

namespace CSharpDemo
{
    /// <summary>
    /// The demo's start: a window listing the filter driver's messages for the folders named on the command line
    /// (the filter runs while the window is open), and the display message service passing the messages it is sent
    /// to the same list.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            FilterDemo.MonitoredFolders.AddRange(args.Select(Path.GetFullPath));
            using (var form = new Form { Text = "CSharpDemo: " + string.Join(", ", FilterDemo.MonitoredFolders), Width = 1000, Height = 600 })
            {
                var list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
                form.Controls.Add(list);
                var messages = new MessageInfo(list);
                DisplayMessageServiceHost.Initialize(m => messages.AddMessage(ToMessageSendData(m)));
                form.Load += async (s, e) =>
                {
                    try
                    {
                        await DisplayMessageServiceHost.Instance.StartServiceAsync(new ServiceConfiguration(ServiceConfiguration.ServiceBinding.NamedPipes, null, null));
                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine("The display message service is not hosted: " + ex.Message);
                    }
                };

                FilterAPI.InstallDriver();
                FilterAPI.ResetConfigData();
                foreach (var folder in FilterDemo.MonitoredFolders)
                {
                    FilterAPI.AddFileFilterRule(Path.Combine(folder, "*"));
                }

                FilterAPI.StartFilter(messages.AddMessage);
                Application.Run(form);
                FilterAPI.StopFilter();
                messages.Dispose();
                DisplayMessageServiceHost.Dispose();
            }
        }

        private static FilterAPI.MessageSendData ToMessageSendData(DisplayMessage m) => new FilterAPI.MessageSendData
        {
            MessageId = m.MessageId, FileObject = m.FileObject, FsContext = m.FsContext, MessageType = m.MessageType,
            ProcessId = m.ProcessId, ThreadId = m.ThreadId, Offset = m.Offset, Length = m.Length, FileSize = m.FileSize,
            TransactionTime = m.TransactionTime, CreationTime = m.CreationTime, LastAccessTime = m.LastAccessTime,
            LastWriteTime = m.LastWriteTime, FileAttributes = m.FileAttributes, DesiredAccess = m.DesiredAccess,
            Disposition = m.Disposition, SharedAccess = m.SharedAccess, CreateOptions = m.CreateOptions,
            CreateStatus = m.CreateStatus, InfoClass = m.InfoClass, Status = m.Status, FileName = m.FileName,
            Sid = m.Sid, DataBufferLength = m.DataBufferLength, DataBuffer = m.DataBuffer,
        };
    }
}
