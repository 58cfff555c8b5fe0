/*
 * Picks the translation workflow handler for a translation type from the handlers given at
 * construction. It compares the requested type with each handler's SupportedTranslationType,
 * ignoring case.
 */
namespace Melvitia.Derivative.Workflows
{
    using Melvitia.Derivative.Workflows.Handlers;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Factory for creating the appropriate translation workflow handler based on translation type.
    /// </summary>

    public sealed class TranslationWorkflowFactory : ITranslationWorkflowFactory
    {
        private readonly IEnumerable<ITranslationWorkflowHandler> _handlers;

        public TranslationWorkflowFactory(IEnumerable<ITranslationWorkflowHandler> handlers)
        {
            _handlers = handlers;
        }

        public ITranslationWorkflowHandler? GetHandler(string? translationType)
        {
            // Null, empty or whitespace types get no handler at all rather than matching anything.
            if (string.IsNullOrWhiteSpace(translationType))
            {
                return null;
            }

            // The first match in enumeration order wins, so with two handlers for the same type
            // the earlier one is used. Null handlers and handlers with a blank supported type are
            // skipped.
            return _handlers.FirstOrDefault(handler =>
                IsValidHandler(handler) && IsMatchingTranslationType(handler.SupportedTranslationType, translationType));
        }

        private static bool IsValidHandler(ITranslationWorkflowHandler? handler)
        {
            return handler != null && !string.IsNullOrWhiteSpace(handler.SupportedTranslationType);
        }

        private static bool IsMatchingTranslationType(string? supportedType, string? requestedType)
        {
            return string.Equals(supportedType, requestedType, StringComparison.OrdinalIgnoreCase);
        }
    }

}
