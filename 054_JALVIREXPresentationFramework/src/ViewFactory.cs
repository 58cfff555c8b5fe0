using System;
using System.Reflection;

namespace JALVIREX.PresentationFramework
{
    /// <summary>
    /// Utility class to help the dialog framework with creating View instances from a string name.
    /// </summary>
    public class ViewFactory
    {
        /// <summary>
        /// Creates an instance of the view implementing IView and named ViewName, that is located in the calling assembly.
        /// </summary>
        /// <param name="viewName">The fully qualified type name of the view to create.</param>
        /// <returns>An instance of the IView named viewName or null, if there is no IView with the name viewName </returns>
        public static IView GetView(string viewName)
        {
            if (string.IsNullOrWhiteSpace(viewName))
            {
                throw new ArgumentNullException("viewName");
            }
            // GetCallingAssembly is read in this method, so the assembly searched is the one
            // calling this overload. A wrapper around it would search the wrapper's own assembly
            // instead.
            return (GetView(viewName, Assembly.GetCallingAssembly()));
        }

        /// <summary>
        /// Creates an instance of the view implementing IView and named ViewName located in the specified assembly.
        /// </summary>
        /// <param name="viewName">The fully qualified type name of the view to create.</param>
        /// <param name="sourceAssembly">The specified assembly to search for IView with the name viewName</param>
        /// <returns>An instance of the IView named viewName or null, if there is no IView with the name viewName </returns>
        public static IView GetView(string viewName, Assembly sourceAssembly)
        {
            if (string.IsNullOrWhiteSpace(viewName))
            {
                throw new ArgumentNullException("viewName");
            }
            if (sourceAssembly == null)
            {
                throw new ArgumentNullException("assembly");
            }

            // The type name is matched ignoring case, and the type needs a public parameterless
            // constructor. A constructor that throws surfaces here wrapped in
            // TargetInvocationException.
            object viewObject = sourceAssembly.CreateInstance(viewName, true);
            // Null means no type by that name exists in the assembly. Both this case and a type
            // that isn't an IView throw, so this method never returns null.
            if (viewObject == null)
            {
                throw new InvalidOperationException(string.Format(Common.ExceptionMessages.ViewDoesNotExistException, viewName, sourceAssembly.FullName));
            }
            if (viewObject as IView != null)
            {
                return ((IView)viewObject);
            }
            else
            {
                throw new InvalidOperationException(string.Format(Common.ExceptionMessages.IViewTypeMismatchException, viewName));
            }
        }
    }
}
