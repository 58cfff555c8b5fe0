using System;
using System.ServiceModel;
using JALVIREX.Service.Contracts;

namespace JALVIREX.WcfService
{
    internal static class Utils
    {
        /// <summary>
        /// Create a FaultException with a given message
        /// </summary>
        /// <param name="message">Message of the fault</param>
        /// <returns>A FaultException carrying a ServiceException</returns>
        public static FaultException<Service.Contracts.ServiceException> FaultException(string message)
        {
           return FaultException(new Service.Contracts.ServiceException() { Message = message});
        }

        /// <summary>
        /// Create a FaultException given the detail of that exception
        /// </summary>
        /// <param name="detail">Detail of the fault</param>
        /// <returns>A FaultException carrying the detail</returns>
        public static FaultException<Service.Contracts.ServiceException> FaultException(Service.Contracts.ServiceException detail)
        {
            if (detail == null)
            {
                throw new ArgumentNullException("detail");
            }
            // The detail message doubles as the fault reason text.
            return new FaultException<Service.Contracts.ServiceException>(detail, detail.Message);
        }

        /// <summary>
        /// Convert message from an AggregateException to string
        /// </summary>
        /// <param name="except">An AggregateException</param>
        /// <returns>String</returns>
        public static string GetMessageFromAggregateException(System.AggregateException except)
        {
            string message = except.Message;
            foreach (Exception e in except.InnerExceptions)
            {
                // Inner messages are appended one per line. An outer "A" with inners "B" and "C"
                // gives "A\nB\nC".
                message = message + "\n" + e.Message;
            }
            return message;
        }

        /// <summary>
        /// Convert an exception to ServiceException
        /// </summary>
        /// <param name="ex">Exception to convert</param>
        /// <returns>A service exception</returns>
        public static Service.Contracts.ServiceException ToServiceException(Exception ex)
        {
            // A null exception still yields an empty ServiceException rather than null.
            var serviceExcept = new Service.Contracts.ServiceException();
            if (ex != null)
            {
                serviceExcept.Message = ex.Message;
                AggregateException aggregatedEx = ex as AggregateException;
                if (aggregatedEx != null)
                {
                    // For an AggregateException, the joined inner messages replace the plain
                    // Message set above.
                    serviceExcept.Message = Utils.GetMessageFromAggregateException(aggregatedEx);
                }

                // The full type name lets clients tell kinds of failure apart without the stack
                // trace.
                serviceExcept.MessageType = ex.GetType().ToString();
                serviceExcept.Source = ex.Source;
            }
            return serviceExcept;
        }

    }
}
