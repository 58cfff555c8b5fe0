/*
 * Logs unhandled service exceptions and turns them into typed SOAP faults. HandleError writes the
 * whole exception chain to the rolling log. ProvideFault replaces the outgoing fault with a
 * FaultException<ServiceException> built from the exception.
 */
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using JALVIREX.Service.Contracts;
using JALVIREX.Logger;
using System;
using System.Text;

namespace JALVIREX.WcfService
{
    /// <summary>
    /// GlobalErrorHandler implementation
    /// </summary>
    class GlobalErrorHandler : IErrorHandler
    {
        /// <summary>
        /// Will be called to handle any common exceptions.
        /// </summary>
        public bool HandleError(Exception ex)
        {
            StringBuilder message = new StringBuilder("Service Global Error Handler ");
            ProcessException(ex, message);
            JalvirexRollingLog.Instance.LogError(message.ToString());
            // Returning true tells WCF the error was handled, so it does not abort the session or
            // instance context.
            return true;
        }

        /// <summary>
        /// Recurses down InnerException. An exception wrapping one inner exception yields two
        /// blocks of message, type, source and stack trace, separated by "Inner Exception:".
        /// </summary>
        private void ProcessException(Exception ex, StringBuilder sb)
        {
            sb.AppendLine(ex.Message);
            sb.AppendLine(ex.GetType().ToString());
            sb.AppendLine(ex.Source);
            sb.AppendLine(ex.StackTrace);
            if (ex.InnerException != null)
            {
                sb.AppendLine("Inner Exception: ");
                ProcessException(ex.InnerException, sb);
            }
        }

        /// <summary>
        /// provide fault gets called to provide additional info if any.
        /// </summary>
        public void ProvideFault(Exception ex, System.ServiceModel.Channels.MessageVersion version, ref System.ServiceModel.Channels.Message fault)
        {
            System.ServiceModel.FaultException<ServiceException> faultException = new System.ServiceModel.FaultException<ServiceException>(Utils.ToServiceException(ex));
            MessageFault messageFault = faultException.CreateMessageFault();
            // The fault message is built for the caller's message version, so it matches the
            // binding in use.
            fault = Message.CreateMessage(version, messageFault, faultException.Action);
        }
    }
}
