using System;
using SolidWorks.Interop.swdocumentmgr;

namespace CaldeLio.SWDMProvider
{
    /// <summary>
    /// Представляет опции поиска документов и ссылок на документы. 
    /// </summary>
    public class SearchOption
    {
        /// <summary>
        /// Stays null until GetByDocumentManager runs or the internal setter is used; every public
        /// member below throws until then.
        /// </summary>
        private SwDMSearchOption myOpt;
        internal SwDMSearchOption SWDMSearchOption
        {
            get
            {
                return myOpt;
            }
            set
            {
                myOpt = value;
            }
        }

        /// <summary>
        /// Фильтры поиска документов и ссылок на документы.
        /// </summary>
        public int SearchFilters
        {
            get
            {
                if (myOpt == null)
                {
                    // The wrapped option object is required, and its absence is reported with the
                    // same message in every member.
                    throw new NullReferenceException("SearchOption.myOpt == null ");
                }
                return myOpt.SearchFilters;
            }
            set
            {
                if (myOpt == null)
                {
                    throw new NullReferenceException("SearchOption.myOpt == null ");
                }
                myOpt.SearchFilters = value;
            }
        }
        /// <summary>
        /// Очистить замещающие пути.
        /// </summary>
        public void ClearAllSearchPaths()
        {
            if (myOpt == null)
            {
                throw new NullReferenceException("SearchOption.myOpt == null ");
            }
            myOpt.ClearAllSearchPaths();
        }
        /// <summary>
        /// Добавить новый путь с сохранением предыдущего.
        /// </summary>
        public void AddSearchPath(string newPath)
        {
            if (myOpt == null)
            {
                throw new NullReferenceException("SearchOption.myOpt == null ");
            }
            // Paths are added to the list; ClearAllSearchPaths removes all of them.
            myOpt.AddSearchPath(newPath);
        }

        /// <summary>
        /// Получает интерфейс ISwDMSearchOption2 для экземпляра SwDmDocumentMgr.
        /// Получить дополнительные параметры служебным документам: SEC_SEARCH_INCONTEXT_REFERENCES, SEC_SEARCH_ROOT_ASSEMBLY_FOLDER
        /// </summary>
        public void GetByDocumentManager()
        {
            // Replaces any option object held before with a new one taken from the shared
            // DocumentManager instance.
            this.myOpt = DocumentManager.SWInstance.GetSearchOptionObject();
        }
    }
}
