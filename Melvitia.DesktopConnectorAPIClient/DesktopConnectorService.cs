using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Autodesk.Common.Windows.ServiceModel;
using Autodesk.DesktopConnector.API;
using Autodesk.DesktopConnector.API.Contracts;
using Melvitia.DesktopConnectorAPIClient.V7;

namespace Melvitia.DesktopConnectorAPIClient
{
    /// <summary>
    /// One WCF channel to version 7 of the API; communication errors and faults become <see cref="ApiException"/>.
    /// </summary>
    internal sealed class DesktopConnectorService : IDesktopConnectorService
    {
        private readonly ChannelFactory<IDesktopConnectorServiceV7> _factory;
        private readonly IDesktopConnectorServiceV7 _channel;

        public DesktopConnectorService(IWcfServiceBindingDetails bindingDetails)
        {
            _factory = new ChannelFactory<IDesktopConnectorServiceV7>(bindingDetails.CreateBinding(), new EndpointAddress(bindingDetails.EndpointAddress));
            _channel = _factory.CreateChannel();
        }

        public IItemId? GetCloudItemId(string path)
        {
            var items = Call(() => _channel.GetItemsByWorkspacePaths(new ExecutionContext(), new[] { path }));
            return items?.FirstOrDefault()?.Item?.Id;
        }

        public IEnumerable<ICommand> GetDropCommands(IItemId container, IEnumerable<string> filePaths)
        {
            var commands = Call(() => _channel.GetDropCommands(new ExecutionContext(), new ClipboardDataObject(filePaths), ToItemId(container)));
            return commands ?? Array.Empty<Command>();
        }

        public void ExecuteDropCommandWithMoveEffect(ICommand command, IItemId container, IEnumerable<string> filePaths, bool moveFiles)
        {
            var v7Command = command as Command ?? throw new ArgumentException("The command was not handed out by this API.", nameof(command));
            Call(() => _channel.ExecuteDropCommandWithMoveEffect(new ExecutionContext(), v7Command, new ClipboardDataObject(filePaths), ToItemId(container), moveFiles));
        }

        public void Dispose()
        {
            // A faulted channel can't be closed, only aborted.
            try
            {
                ((IClientChannel)_channel).Close();
                _factory.Close();
            }
            catch (Exception ex) when (ex is CommunicationException || ex is TimeoutException)
            {
                ((IClientChannel)_channel).Abort();
                _factory.Abort();
            }
        }

        private static ItemId ToItemId(IItemId id) =>
            id as ItemId ?? throw new ArgumentException("The item id was not handed out by this API.", nameof(id));

        private static T Call<T>(Func<T> call)
        {
            try
            {
                return call();
            }
            catch (Exception ex) when (ex is CommunicationException || ex is TimeoutException)
            {
                throw new ApiException(ex.Message, ex);
            }
        }
    }
}
