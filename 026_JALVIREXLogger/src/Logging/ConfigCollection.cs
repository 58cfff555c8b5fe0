using System;
using System.Configuration;

namespace JALVIREX.Logger.Logging
{
    /// <summary>
    /// A configuration collection element.
    /// </summary>
    /// <seealso cref="System.Configuration.ConfigurationElement" />
    public abstract class ConfigCollectionElement : ConfigurationElement
    {
        #region Public Methods and Operators

        /// <summary>
        /// Gets the element key.
        /// </summary>
        /// <returns>The key.</returns>
        public abstract object GetElementKey();

        #endregion Public Methods and Operators
    }

    /// <summary>
    /// A Configuration collection.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <seealso cref="System.Configuration.ConfigurationElementCollection" />
    public class ConfigCollection<T> : ConfigurationElementCollection where T : ConfigCollectionElement, new()
    {
        #region Public Properties

        /// <summary>
        /// Gets the type of the <see cref="T:System.Configuration.ConfigurationElementCollection"/>.
        /// </summary>
        /// <value></value>
        /// <returns>
        /// One of the <see cref="T:System.Configuration.ConfigurationElementCollectionType"/> values.
        /// </returns>
        public override ConfigurationElementCollectionType CollectionType
        {
            get
            {
                // BasicMap means the elements are listed directly, without add, remove or clear
                // tags.
                return ConfigurationElementCollectionType.BasicMap;
            }
        }

        #endregion Public Properties

        #region Public Methods and Operators

        /// <summary>
        /// Gets the element key for a specified configuration element when overridden in a derived class.
        /// </summary>
        /// <param name="element">The <see cref="T:System.Configuration.ConfigurationElement"/> to return the key for.</param>
        /// <returns>
        /// An <see cref="T:System.Object"/> that acts as the key for the specified <see cref="T:System.Configuration.ConfigurationElement"/>.
        /// </returns>
        protected override object GetElementKey(ConfigurationElement element)
        {
            // Configuration calls this for each element to find its key; a null element is
            // rejected.
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            // Elements must derive from ConfigCollectionElement, which supplies their own key.
            return ((ConfigCollectionElement)element).GetElementKey();
        }

        /// <summary>
        /// Creates a new <see cref="T:System.Configuration.ConfigurationElement"/>.
        /// </summary>
        /// <returns>
        /// A new <see cref="T:System.Configuration.ConfigurationElement"/>.
        /// </returns>
        protected override ConfigurationElement CreateNewElement()
        {
            // The new() constraint lets the collection build each element while reading
            // configuration.
            return new T();
        }

        #endregion Public Methods and Operators
    }
}
