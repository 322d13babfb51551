/*
 * Checks DataProcessor.RowValue, which reads a named column of a row as the type of the default
 * argument. It returns that default when the value is null, cannot be converted or does not fit,
 * or when the column is absent. Row builds a one-row table whose only column, "Field", is typed
 * object, so each case controls the raw stored value.
 */
using System;
using System.Data;
using Xunit;
using Zenrolor.Basic;

namespace Zenrolor.Basic.Tests
{
    public class DataProcessorTests
    {
        private static DataRow Row(object value)
        {
            DataTable table = new DataTable();
            table.Columns.Add("Field", typeof(object));
            return table.Rows.Add(value);
        }

        [Fact]
        public void ReadsTypedValuesOfARow()
        {
            // The text "12" is converted to short, and values already of the target type pass
            // through unchanged.
            Assert.Equal((short)12, DataProcessor.RowValue(Row("12"), "Field", (short)-1));
            Assert.Equal(120000, DataProcessor.RowValue(Row(120000), "Field", -1));
            Assert.Equal(2.5, DataProcessor.RowValue(Row(2.5), "Field", -1.0));
            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), DataProcessor.RowValue(Row(new DateTime(2024, 5, 6, 7, 8, 9)), "Field", DateTime.MinValue));
            // The surrounding spaces are trimmed from the text.
            Assert.Equal("text", DataProcessor.RowValue(Row(" text "), "Field", "default"));
        }

        [Fact]
        public void GivesTheDefaultForNullUnparsableOrMissingValues()
        {
            // 70000 is above short's maximum of 32767, so the default -1 comes back instead of an
            // overflow.
            Assert.Equal((short)-1, DataProcessor.RowValue(Row(70000), "Field", (short)-1));
            Assert.Equal(-1, DataProcessor.RowValue(Row(DBNull.Value), "Field", -1));
            Assert.Equal(-1.0, DataProcessor.RowValue(Row("abc"), "Field", -1.0));
            Assert.Equal(DateTime.MinValue, DataProcessor.RowValue(Row("not a date"), "Field", DateTime.MinValue));
            // A null cell gives the default string, not null or an empty string.
            Assert.Equal("default", DataProcessor.RowValue(Row(null), "Field", "default"));
            // A column name that the table lacks gives the default, both for a reference type and
            // for a value type, instead of an exception.
            Assert.Equal("default", DataProcessor.RowValue(Row("text"), "Missing", "default"));
            Assert.Equal(-1, DataProcessor.RowValue(Row(5), "Missing", -1));
        }
    }
}
