using System;
using SolidWorks.Interop.swdocumentmgr;

namespace CaldeLio.SWDMProvider
{
    /// <summary>
    /// Вид чертежа
    /// </summary>
    public class View
    {
        /// <summary>
        /// Set only through the constructor and never null afterwards, so the getters below can
        /// read it without checks.
        /// </summary>
        private ISwDMView myView;
        /// <summary>
        /// Имя вида
        /// </summary>
        public string Name
        {
            get
            {
                return myView.Name;
            }
        }

        /// <summary>
        /// Путь к документу, на который ссылается вид
        /// </summary>
        public string ReferencedDocument
        {
            get
            {
                return myView.ReferencedDocument;
            }
        }
        /// <summary>
        /// Конфигурация, на которую ссылается вид
        /// </summary>
        public string ReferencedConfiguration
        {
            get
            {
                return myView.ReferencedConfiguration;
            }
        }

        /// <summary>
        /// Only internal code creates views, always wrapping an existing library view.
        /// </summary>
        internal View(ISwDMView view)
        {
            Init(view);
        }

        private void Init(ISwDMView view)
        {
            if (null == view)
            {
                // A null view is rejected here so a broken View object can never exist.
                throw new ArgumentNullException("view", "Incorrect constructor call.");
            }
            myView = view;
        }
    }
}
