/*
 * Shared plumbing for item commands that act on an A360 permalink. WipExtensibleCommandBase
 * narrows the host's CommandContext to a WipProviderCommandContext. GoToAndCopyLinkBase then picks
 * an item id from the selection or the current folder and passes it to the subclass, which builds
 * the link with PermalinkUriForItem. Utils supplies the URL-safe Base64 encoding used in that
 * link.
 */
using System;
using System.Linq;
using System.Text;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource.ExtensibleCommands;

namespace Melvitia.Connector.Forge.Common.Commands
{
    public abstract class GoToAndCopyLinkBase : WipExtensibleCommandBase
    {
        protected GoToAndCopyLinkBase(string id, string displayname)
            : base(id, displayname, null, onItem: true, onWhitespace: false)
        { }

        internal override CommandResult ExecuteCommand(WipProviderCommandContext wipCommandContext)
        {
            var itemId = ItemIdFromContext(wipCommandContext);
            if (itemId == null)
            {
                return new CommandResult(CommandResult.CommandStatus.Failure);
            }
            return ExecuteCommand(wipCommandContext, itemId);
        }

        internal abstract CommandResult ExecuteCommand(WipProviderCommandContext wipCommandContext, string itemId);

        internal static Uri PermalinkUriForItem(Uri a360Uri, string itemId)
        {
            // Example: item id "a" is UTF-8 encoded, Base64 gives "YQ==", and trimming the padding
            // leaves "YQ"; '+' and '/' become '-' and '_'.
            var encodedUrn = Utils.UrlSafeBase64(itemId);
            // The base URI is joined as text, so it must end with '/' for data/permalink/ to form
            // its own path segment.
            return new Uri(a360Uri.ToString() + "data/permalink/" + encodedUrn);
        }

        /// <summary>
        /// Prefers the first selected item's LineageUrn state value, then that item's Id. With no
        /// selection it uses the current folder's Id, and it returns null only when there is
        /// neither a selection nor a folder.
        /// </summary>
        internal static string ItemIdFromContext(WipProviderCommandContext context)
        {
            string itemId = string.Empty;

            if (context.SelectedItems != null && context.SelectedItems.Any())
            {
                var firstItem = context.SelectedItems.First();
                itemId = firstItem.GetSingleStateValue("LineageUrn");
                if (string.IsNullOrEmpty(itemId))
                {
                    itemId = firstItem.Id;
                }
            }
            else if (context.CurrentFolder != null)
            {
                itemId = context.CurrentFolder.Id;
            }
            else
            {
                return null;
            }

            return itemId;
        }

        public override bool IsAvailable(CommandContext context)
        {
            var selectedItems = context?.SelectedItems;

            if (selectedItems == null)
            {
                return false;
            }

            // Only a selection of exactly one item makes the command available; an empty or
            // multiple selection does not.
            if (selectedItems.Count() != 1)
            {
                return false;
            }

            return true;
        }
    }

    public abstract class WipExtensibleCommandBase : ExtensibleCommand
    {
        internal abstract CommandResult ExecuteCommand(WipProviderCommandContext context);

        protected WipExtensibleCommandBase(
            string id,
            string displayName,
            byte[] image,
            bool onItem,
            bool onWhitespace)
            : base(id, displayName)
        {
            Image = image;
            OnItem = onItem;
            OnWhiteSpace = onWhitespace;
        }

        public override CommandResult ExecuteCommand(CommandContext context)
        {
            if (!(context is WipProviderCommandContext wipContext))
            {
                // Any context that is not a WipProviderCommandContext, including null, raises
                // ArgumentNullException.
                throw new ArgumentNullException(nameof(context));
            }
            return ExecuteCommand(wipContext);
        }
    }

    internal static class Utils
    {
        private static readonly char[] padding = { '=' };

        public static string UrlSafeBase64(string urn)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(urn))
                .TrimEnd(padding).Replace('+', '-').Replace('/', '_');
        }
    }
}
