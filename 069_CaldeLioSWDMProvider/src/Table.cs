/*
 * Wraps a document-manager table and translates its results into this library's own enums. Each
 * public method first checks whether a table was assigned through the internal SwDMTable property.
 * Without one, the count methods return 0, the text methods give an empty string with
 * TableErrorFailed, and GetColumnType returns ColumnTypeNotFound. Status codes and column types
 * are mapped case by case by meaning, not by numeric value.
 */
using System;
using SolidWorks.Interop.swdocumentmgr;
using CaldeLio.SWDMProvider.Enums;

namespace CaldeLio.SWDMProvider
{
    /// <summary>
    /// Содержит основную информацию о таблице
    /// </summary>
    public class Table
    {
        /// <summary>
        /// Stays null until the internal setter assigns it, and every public method tests it before
        /// calling the table.
        /// </summary>
        private ISwDMTable myTable;
        internal ISwDMTable SwDMTable
        {
            get
            {
                return myTable;
            }
            set
            {
                myTable = value;
            }
        }


        /// <summary>
        /// Получить текстовое содержимое ячейки таблицы
        /// </summary>
        /// <param name="RowIndex">Индекс строки ячейки</param>
        /// <param name="ColumnIndex">Индекс столбца ячейки</param>
        /// <param name="CellTextOut">Текст ячейки</param>
        /// <returns>Статус операции</returns>
        public TableError GetCellText(int RowIndex, int ColumnIndex, out String CellTextOut)
        {
            if (myTable != null)
            {
                // The out text comes straight from the table call. A status other than the three
                // listed falls out of the switch, so that text is then replaced by an empty string
                // and failure is reported.
                switch (myTable.GetCellText(RowIndex, ColumnIndex, out CellTextOut))
                {
                    case SwDmTableError.SwDmTableErrorFailed:
                        return TableError.TableErrorFailed;
                    case SwDmTableError.SwDmTableErrorNone:
                        return TableError.TableErrorNone;
                    case SwDmTableError.SwDmTableErrorNotSupported:
                        return TableError.TableErrorNotSupported;
                }
            }
            // Reached when no table is set or the status was not recognised; the out parameter
            // must still be assigned before returning.
            CellTextOut = String.Empty;
            return TableError.TableErrorFailed;
        }

        /// <summary>
        /// Получить количество столбцов таблицы
        /// </summary>
        /// <returns>Количество столбцов таблицы</returns>
        public Int32 GetColumnCount()
        {
            if (myTable != null)
            {
                // The table's count is passed through unchanged, so callers can use 0 to
                // GetColumnCount()-1 as column indexes.
                return myTable.GetColumnCount();
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Возвращает тип столбца таблицы
        /// </summary>
        /// <param name="ColumnIndex">Индекс столбца таблицы</param>
        /// <returns>Тип столбца</returns>
        public ColumnType GetColumnType(Int32 ColumnIndex)
        {
            if (myTable != null)
            {
                // Maps each column type member by member; any type not listed here falls through
                // to ColumnTypeNotFound below.
                switch (myTable.GetColumnType(ColumnIndex))
                {
                    case SwDmColumnType.swDmColumnTypeNotFound:
                        return ColumnType.ColumnTypeNotFound;
                    case SwDmColumnType.swDmColumnTypeZone:
                        return ColumnType.ColumnTypeZone;
                    case SwDmColumnType.swDmColumnTypeRevision:
                        return ColumnType.ColumnTypeRevision;
                    case SwDmColumnType.swDmColumnTypeDescription:
                        return ColumnType.ColumnTypeDescription;
                    case SwDmColumnType.swDmColumnTypeDate:
                        return ColumnType.ColumnTypeDate;
                    case SwDmColumnType.swDmColumnTypeApproved:
                        return ColumnType.ColumnTypeApproved;
                    case SwDmColumnType.swDmColumnTypeUser:
                        return ColumnType.ColumnTypeUser;
                    case SwDmColumnType.swDmColumnTypeConfigQty:
                        return ColumnType.ColumnTypeConfigQty;
                    case SwDmColumnType.swDmColumnTypeItemNumber:
                        return ColumnType.ColumnTypeItemNumber;
                    case SwDmColumnType.swDmColumnTypePartNumber:
                        return ColumnType.ColumnTypePartNumber;
                }
            }
            // Covers both a missing table and an unlisted column type, so callers get one value
            // for "no usable type".
            return ColumnType.ColumnTypeNotFound;
        }

        /// <summary>
        /// Получить значение представителя компонента BOM из строки таблицы
        /// </summary>
        /// <param name="RowIndex">Индекс строки таблицы</param>
        /// <param name="ComponentRep">Строковое значение представителя компонента</param>
        /// <returns>Статус операции</returns>
        public TableError GetComponentRep(Int32 RowIndex, out String ComponentRep)
        {
            if (myTable != null)
            {
                // Uses the same status mapping as GetCellText: an unlisted status discards the
                // returned representation and reports failure.
                switch (myTable.GetComponentRep(RowIndex, out ComponentRep))
                {
                    case SwDmTableError.SwDmTableErrorFailed:
                        return TableError.TableErrorFailed;
                    case SwDmTableError.SwDmTableErrorNone:
                        return TableError.TableErrorNone;
                    case SwDmTableError.SwDmTableErrorNotSupported:
                        return TableError.TableErrorNotSupported;
                }
            }
            // The out parameter must be assigned on every path, so an empty string is set whenever
            // no result is kept.
            ComponentRep = String.Empty;
            return TableError.TableErrorFailed;
        }

        /// <summary>
        /// Получить количество строк таблицы
        /// </summary>
        /// <returns>Количество строк таблицы</returns>
        public Int32 GetRowCount()
        {
            if (myTable != null)
            {
                // The row count is returned as the table reports it; with no table the method
                // gives 0, just like GetColumnCount.
                return myTable.GetRowCount();
            }
            else
            {
                return 0;
            }
        }
    }
}
