using System;

namespace CaldeLio.SWDMProvider.Enums
{
    /// <summary>
    /// An empty class that holds no code; it only marks this namespace.
    /// </summary>
    internal class NamespaceDoc
    {
    }

    /// <summary>
    /// Типы деталей Toolbox
    /// </summary>
    [Flags]
    public enum ToolboxPartType
    {
        /// <summary>
        /// These are flags, so Standard and Copied can be combined; None means neither is set.
        /// </summary>
        None = 0,
        Standard = 1,
        Copied = 2
    }

    /// <summary>
    /// Типы таблиц.
    /// </summary>
    public enum TableType
    {
        TableTypeUnsupported = 0,
        TableTypeRevision = 1,
        TableTypeBOM = 2,
        TableTypeBOMHidden = 3
    }

    /// <summary>
    /// Результат операций с таблицей
    /// </summary>
    public enum TableError
    {
        TableErrorNone = 0,
        TableErrorFailed = 1,
        TableErrorNotSupported = 2
    }

    /// <summary>
    /// Тип документа
    /// </summary>
    public enum DocumentType
    {
        Unknown = 0,
        Part = 1,
        Assembly = 2,
        Drawing = 3
    }

    /// <summary>
    /// Стандартные размеры чертежей, поддерживаемых SolidWorks
    /// </summary>
    public enum DwgPaperSize
    {
        /// <summary>
        /// These values are matched with the first number in the sheet properties array, so they
        /// must not be renumbered.
        /// </summary>
        Asize = 0,
        AsizeVertical = 1,
        Bsize = 2,
        Csize = 3,
        Dsize = 4,
        Esize = 5,
        A4size = 6,
        A4sizeVertical = 7,
        A3size = 8,
        A2size = 9,
        A1size = 10,
        A0size = 11,
        UserDefined = 12,
    }

    public enum DwgTemplateSize
    {
        /// <summary>
        /// These values are matched with the seventh number in the sheet properties array; Custom
        /// and None come after the paper sizes.
        /// </summary>
        Asize = 0,
        AsizeVertical = 1,
        Bsize = 2,
        Csize = 3,
        Dsize = 4,
        Esize = 5,
        A4size = 6,
        A4sizeVertical = 7,
        A3size = 8,
        A2size = 9,
        A1size = 10,
        A0size = 11,
        Custom = 12,
        None = 13
    }

    /// <summary>
    /// Варианты ошибок при выполнении копирования или перемещения документа (операция MoveCopy)
    /// </summary>
    public enum MoveCopyError
    {
        None = 0,
        SourceDoesNotExist = 1,
        Fail = 2,
    }

    /// <summary>
    /// Варианты ошибок при открытии документа
    /// </summary>
    public enum DocumentOpenError
    {
        None = 0,
        Fail = 1,
        NonSW = 2,
        NotFound = 3,
        ReadOnly = 4,
        NoLicense = 5,
        FutureVersion = 6
    }
    /// <summary>
    /// Варианты шибок при сохранении документа
    /// </summary>
    public enum DocumentSaveError
    {
        None = 0,
        ReadOnly = 1,
        Fail = 2
    }
    /// <summary>
    /// Типы столбцов таблиц
    /// </summary>
    public enum ColumnType
    {
        /// <summary>
        /// Тип столбца таблицы не найден
        /// </summary>
        ColumnTypeNotFound = -1,
        /// <summary>
        /// Тип столбца таблицы - Зона.
        /// </summary>
        ColumnTypeZone = 0,
        /// <summary>
        /// Тип столбца таблицы - Ревизия
        /// </summary>
        ColumnTypeRevision = 1,
        /// <summary>
        /// Тип столбца таблицы - Описание
        /// </summary>
        ColumnTypeDescription = 2,
        /// <summary>
        /// Тип столбца таблицы - дата
        /// </summary>
        ColumnTypeDate = 3,
        /// <summary>
        /// Тип столбца таблицы - Утвержено
        /// </summary>
        ColumnTypeApproved = 4,
        /// <summary>
        /// Тип столбца таблицы - Пользователь
        /// </summary>
        ColumnTypeUser = 5,
        /// <summary>
        /// Тип столбца таблицы - Колличество компонентов
        /// </summary>
        ColumnTypeConfigQty = 6,
        /// <summary>
        /// Тип столбца таблицы - Номер объекта
        /// </summary>
        ColumnTypeItemNumber = 7,
        /// <summary>
        /// Тип столбца таблицы - Номер детали
        /// </summary>
        ColumnTypePartNumber = 8,
    }

    /// <summary>
    /// Варианты статуса при замене
    /// </summary>
    public enum ReplaceReferenceError
    {
        /// <summary>
        /// The values are implicit from zero in this order, so adding a new member anywhere but the
        /// end changes their numbers.
        /// </summary>
        None,
        OriginalReferenceNotFound,
        ParameterIsEmpty,
        DocumentIsNull,
        UnknownError
    }

    /// <summary>
    /// Флаги поиска документов и ссылок на документы.
    /// </summary>
    [Flags]
    public enum SearchFilters
    {
        /// <summary>
        /// Set this flag to search for documents in subfolders. 
        /// </summary>
        Subfolders = 1,
        /// <summary>
        /// Set this flag to search for parts (.sldprt).
        /// </summary>
        ForPart = 2,
        /// <summary>
        /// Set this flag to search for drawings (.slddrw).
        /// </summary>
        ForDrawing = 4,
        /// <summary>
        /// Set this flag to search for assemblies (.sldasm).
        /// </summary>
        ForAssembly = 8,
        /// <summary>
        /// Set this flag to search for external references.
        /// </summary>
        ExternalReference = 16,
        /// <summary>
        /// Включает поиск служебного документа In-Context.
        /// </summary>
        SearchInContextReference = 32,
        /// <summary>
        /// Включает поиск в каталоге корневой сборки.
        /// </summary>
        SearchRootAssemblyFolder = 64
    }

    /// <summary>
    /// Тип значения пользовательского свойства
    /// </summary>
    public enum CustomInfoType
    {
        /// <summary>
        /// These numbers must match SwDmCustomInfoType, because types are converted by integer
        /// value.
        /// </summary>
        Unknown = 0,
        Number = 3,
        YesOrNo = 11,
        Text = 30,
        Date = 64
    }

    /// <summary>
    /// Опции для функции CopyTo.
    /// </summary>
    public enum CopyOptions {
        /// <summary>
        /// These two values are bits 1 and 2 and can be combined, although the enum carries no
        /// Flags attribute.
        /// </summary>
        OverwriteExistingDocs = 1,
        CreateNewFolder = 2
    }

    /// <summary>
    /// Статус связанного документа. 
    /// </summary>
    public enum ReferenceStatus {
        // Дескриптор связанного документа не может быть разрешен, требуется установка search option SEC_SEARCH_INCONTEXT_REFERENCES
        Unknown = 0, 
        
        // Дескриптор связанного документа не разрешен.
        Broken = 1,
        
        // Дескриптор связанного документа разрешен.
        NotBroken = 2
    }

    /// <summary>
    /// Значения свойства "Да-Нет"
    /// </summary>
    public enum PropertyYesNoValue {
        /// <summary>
        /// Empty text stays null rather than becoming No.
        /// </summary>
        No = 0,
        Yes = 1
    }

    /// <summary>
    /// Перечислениие версий Solidworks
    /// </summary>
    public enum SolidWorksVersion
    {
        /// <summary>
        /// Each value must equal the index of its threshold in Utilities.SWVersions, starting at 1.
        /// </summary>
        V2000 = 1,
        V2001,
        V2001Plus,
        V2003,
        V2004,
        V2005,
        V2006,
        V2007,
        V2008,
        V2009,
        V2010,
        V2011,
        V2012,
        V2013,
        V2014,
        V2015,
        V2016,
        V2017,
        V2018,
        V2019,
        V2020,
        V2021,
        V2022,
        V2023,
        V2024,
        V2025,
        V2026,
        /// <summary>
        /// Kept far from the sequence so that new versions can be added without clashing with it.
        /// </summary>
        Unknown = 255
    }
    /// <summary>
    /// Статус форматов бумаги.
    /// </summary>
    public enum SheetFormatPathResult {
        // Ошибка в вызове функции. 
        NotDefined = -1,

        // Чертеж не использует форматы бумаги.
        False = 0,

        // Чертеж использует форматы бумаги
        True = 1
    }

    /// <summary>
    /// Статус параметра "Не включать в спецификацию".
    /// </summary>
    public enum ExcludeFromBOMResult {
        // Ошибка в вызове фунции, либо не поддерживается в данной версии SW. 
        NotDefined = -1,

        // Объект включается в спецификацию
        FALSE = 0,

        // Объект не включается в спецификацию
        TRUE = 1
    }
}
