/*
 * Reads one column of a DataRow as a typed value and falls back to the caller's default. A missing
 * column is logged as an error through LoggingService and gives the default. A null or DBNull cell
 * gives the default without logging. Otherwise the cell's ToString text is parsed with the type's
 * TryParse, and text that does not parse also gives the default silently. The string overload does
 * no parsing and returns the text trimmed.
 */
using System;
using System.Data;
using ICSharpCode.Core;

namespace Zenrolor.Basic
{
    /// <summary>
    /// 数据处理器.
    /// </summary>
    public class DataProcessor
    {
        #region 取DataRow值

        /// <summary>
        /// 取DataRow值.
        /// </summary>
        /// <param name="dr">DataRow.</param>
        /// <param name="field">列名.</param>
        /// <param name="defaultValue">默认值.</param>
        /// <returns>出错时返回默认值.</returns>
        public static Int16 RowValue(DataRow dr, string field, Int16 defaultValue)
        {
            // TryParse sets t to zero when it fails, which is why the method ends by returning
            // defaultValue rather than t.
            Int16 t = defaultValue;

            if (dr.Table.Columns.Contains(field))
            {
                if (dr[field] != null && dr[field] != System.DBNull.Value)
                {
                    // Because the text form is parsed, a stored 3.7, or a number beyond the Int16
                    // range, fails and yields the default rather than being rounded or cut.
                    if (Int16.TryParse(dr[field].ToString(), out t))
                    {
                        return t;
                    }
                }
            }
            else
            {
                LoggingService.Error("DataTable中不存在[" + field + "]列!");
            }
            return defaultValue;
        }

        /// <summary>
        /// 取DataRow值.
        /// </summary>
        /// <param name="dr">DataRow</param>
        /// <param name="field">列名</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns>出错时返回默认值.</returns>
        public static int RowValue(DataRow dr, string field, int defaultValue)
        {
            int t = defaultValue;

            if (dr.Table.Columns.Contains(field))
            {
                if (dr[field] != null && dr[field] != System.DBNull.Value)
                {
                    // Same text route as the Int16 overload: a decimal cell holding 5.0 gives the
                    // text "5.0", which int.TryParse rejects, so the default is returned.
                    if (int.TryParse(dr[field].ToString(), out t))
                    {
                        return t;
                    }
                }
            }
            else
            {
                LoggingService.Error("DataTable中不存在[" + field + "]列!");
            }
            return defaultValue;
        }

        /// <summary>
        /// 取DataRow值.
        /// </summary>
        /// <param name="dr">DataRow.</param>
        /// <param name="field">列名.</param>
        /// <param name="defaultValue">默认值.</param>
        /// <returns>出错时返回默认值.</returns>
        public static double RowValue(DataRow dr, string field, double defaultValue)
        {
            double t = defaultValue;

            if (dr.Table.Columns.Contains(field))
            {
                if (dr[field] != null && dr[field] != System.DBNull.Value)
                {
                    // The cell's text and double.TryParse both use the current culture, so the
                    // value is read back in the format it was written in.
                    if (double.TryParse(dr[field].ToString(), out t))
                    {
                        return t;
                    }
                }
            }
            else
            {
                LoggingService.Error("DataTable中不存在[" + field + "]列!");
            }
            return defaultValue;
        }

        /// <summary>
        /// 取DataRow值.
        /// </summary>
        /// <param name="dr">DataRow.</param>
        /// <param name="field">列名.</param>
        /// <param name="defaultValue">默认值.</param>
        /// <returns>出错时返回默认值.</returns>
        public static DateTime RowValue(DataRow dr, string field, DateTime defaultValue)
        {
            DateTime t = defaultValue;

            if (dr.Table.Columns.Contains(field))
            {
                if (dr[field] != null && dr[field] != System.DBNull.Value)
                {
                    // A DateTime cell goes through its default text form, which drops fractions of
                    // a second before the value is parsed back.
                    if (DateTime.TryParse(dr[field].ToString(), out t))
                    {
                        return t;
                    }
                }
            }
            else
            {
                LoggingService.Error("DataTable中不存在[" + field + "]列!");
            }
            return defaultValue;
        }

        /// <summary>
        /// 取DataRow值.
        /// </summary>
        /// <param name="dr">DataRow.</param>
        /// <param name="field">列名.</param>
        /// <returns>出错时返回默认值.</returns>
        public static string RowValue(DataRow dr, string field, string defaultValue)
        {
            if (dr.Table.Columns.Contains(field))
            {
                if (dr[field] != null && dr[field] != System.DBNull.Value)
                {
                    // Unlike the other overloads, an empty or whitespace cell returns "" rather
                    // than the default.
                    return dr[field].ToString().Trim();
                }
            }
            else
            {
                LoggingService.Error("DataTable中不存在[" + field + "]列!");
            }
            return defaultValue;
        }


        #endregion

    }
}
