/*
 * Runs a reference lookup for a file on behalf of a service caller, then turns the core result and
 * outcome into contract types. A caller-supplied token is registered with CancelOperationManager
 * before the lookup and unregistered afterwards, so a later CancelExecution call with that token
 * can stop the work. The returned Status is always set: completed, registration failed, cancelled,
 * or failed with the exception text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;

using JALVIREX.Core.Extensions.Currency;
using JALVIREX.Core.Extensions.CurrencyConverters;

using CurrencyConverter = JALVIREX.Core.Extensions.CurrencyConverter;
using OperationCancellationToken = JALVIREX.Core.Extensions.Currency.OperationCancellationToken;
using OperationCancellationResult = JALVIREX.Core.Extensions.Currency.OperationCancellationResult;

namespace JALVIREX.Core.Extensions.Services
{
    /// <summary>
    /// The <c>CancellableServiceManager</c> class
    /// </summary>
    public class CancellableServiceManager
    {
        public static Service.Contracts.GetReferencesResults ExecuteGetReferences(string file,
                                                                                   IDictionary<string, string> properties,
                                                                                   OperationCancellationToken cancellationToken,
                                                                                   bool goDeep,
                                                                                   FileRefsCurrencyConverter fileRefsCurncyCnvrtr)
        {

            // The converter is checked before any token is registered, so this throw leaves no
            // registration behind.
            if (fileRefsCurncyCnvrtr == null)
            {
                throw new ArgumentNullException("FileRefsCurrencyConverter");
            }

            OperationCurrencyConverter operCurncyCnvrtr = new OperationCurrencyConverter();
            Service.Contracts.GetReferencesResults retVal = new Service.Contracts.GetReferencesResults
            {
                FileName = file,
                Status = operCurncyCnvrtr.ToCancellationStatus(CancellationStatus.OperationCompleted)
            };

            // first, all cancellation checks
            CancellationToken cnclToken = CancellationToken.None;
            // Without a caller token the lookup runs with CancellationToken.None and cannot be
            // cancelled.
            if (cancellationToken != null)
            {
                // When registration fails, the method returns at once, without running the lookup
                // and without unregistering.
                if (!CancelOperationManager.Instance.TryRegisterToken(cancellationToken))
                {
                    retVal.Status = operCurncyCnvrtr.ToCancellationStatus(CancellationStatus.CancellationTokenRegistrationFailed);
                    return retVal;
                }

                cnclToken = cancellationToken.Token;
            }

            // now, we can work
            try
            {
                // Result blocks until the lookup finishes. Failures from the task arrive wrapped
                // in AggregateException, which is why the handler below exists.
                Core.FileReferences.GetReferencesResults items = FileOperationManager.Instance.References.GetReferences(file, properties, cnclToken, goDeep).Result;
                if (items != null)
                {
                    // The converted object replaces retVal, so Status is set again. When items is
                    // null, the initial result keeps the file name and the completed status.
                    retVal = fileRefsCurncyCnvrtr.ToGetReferencesResults(items);
                    retVal.Status = operCurncyCnvrtr.ToCancellationStatus(CancellationStatus.OperationCompleted);
                }
            }
            catch (OperationCanceledException)
            {
                retVal.Status = operCurncyCnvrtr.ToCancellationStatus(CancellationStatus.OperationCancelled);
            }
            catch (AggregateException ex)
            {
                // sometimes it's thrown as this
                ex.Handle((x) =>
                {
                    // Handle visits every inner exception and returns true for each, so none is
                    // rethrown. With several inner exceptions, the last one visited sets Status.
                    if (x is TaskCanceledException)
                    {
                        retVal.Status = operCurncyCnvrtr.ToCancellationStatus(CancellationStatus.OperationCancelled);
                    }
                    else
                    {
                        retVal.Status = operCurncyCnvrtr.ToCancellationStatus(new CancellationStatus(x.ToString(), StatusCode.Failed));
                    }
                    return true;
                });
            }
            catch (Exception ex)
            {
                retVal.Status = operCurncyCnvrtr.ToCancellationStatus(new CancellationStatus(ex.ToString(), StatusCode.Failed));
            }

            // Unregistering runs after every outcome that reaches this point, whether the lookup
            // completed, was cancelled or failed. Only the early return after a failed
            // registration skips it.
            CancellationTokenSource source;
            // be sure to clean ("un-register") the token, no matter what had happened
            CancelOperationManager.Instance.TryUnRegisterToken(cancellationToken, out source);

            return retVal;
        }

        /// <summary>
        /// Forwards the request to CancelOperationManager, which acts on whatever operation
        /// registered the same token through ExecuteGetReferences.
        /// </summary>
        public static OperationCancellationResult CancelExecution(OperationCancellationToken token)
        {
            return CancelOperationManager.Instance.CancelOperation(token);
        }
    }
}
