using System;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Data;
using Common.Core;
using Microsoft.Win32;
using NPOI.SS.UserModel;

namespace Common.Utilities
{
    /// <summary>
    /// 把界面上的表格导出为 Excel（xls 或 xlsx）
    /// </summary>
    public static class ExcelHelper
    {
        private static Logger logger = LogManager.GetLogger("Excel导出");

        /// <summary>
        /// 把表格当前的全部行按可见的列导出到用户选择的文件；isShowHeader 为 true 时第一行为列标题。
        /// 成功返回 true，用户取消或出错返回 false。
        /// </summary>
        public static bool ExportDataGridSaveAs(bool isShowHeader, DataGrid dataGrid)
        {
            try
            {
                string fileName = AskSaveFileName("");
                // An empty name means the user cancelled, so no file is written.
                if (fileName.IsEmpty())
                {
                    return false;
                }
                IWorkbook workbook = ExcelHelperEx.CreateWorkbook(fileName);
                ISheet sheet = workbook.CreateSheet("Sheet1");
                int rowIndex = 0;
                if (isShowHeader)
                {
                    IRow headerRow = sheet.CreateRow(rowIndex++);
                    // i counts only visible columns, so cells stay contiguous. With the second of
                    // three columns hidden, columns one and three go to cells 0 and 1, and header
                    // and data use the same rule so they line up.
                    int i = 0;
                    foreach (DataGridColumn column in dataGrid.Columns)
                    {
                        if (column.Visibility == System.Windows.Visibility.Visible)
                        {
                            headerRow.CreateCell(i++).SetCellValue(Convert.ToString(column.Header));
                        }
                    }
                }
                foreach (object item in dataGrid.Items)
                {
                    IRow row = sheet.CreateRow(rowIndex++);
                    int i = 0;
                    foreach (DataGridColumn column in dataGrid.Columns)
                    {
                        if (column.Visibility == System.Windows.Visibility.Visible)
                        {
                            ExcelHelperEx.SetCellValue(row.CreateCell(i++), GetColumnValue(column, item));
                        }
                    }
                }
                ExcelHelperEx.Save(workbook, fileName);
                return true;
            }
            catch (Exception ex)
            {
                logger.Error("导出表格异常", ex);
                return false;
            }
        }

        /// <summary>
        /// 让用户选择保存的 Excel 文件；取消时返回空字符串
        /// </summary>
        internal static string AskSaveFileName(string defaultName)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            // The xlsx entry comes first, so it is the default choice.
            dialog.Filter = "Excel文件(*.xlsx)|*.xlsx|Excel 97-2003文件(*.xls)|*.xls";
            dialog.FileName = defaultName;
            dialog.RestoreDirectory = true;
            // ShowDialog returns a nullable bool, and both null and false mean cancel.
            if (dialog.ShowDialog() != true)
            {
                return "";
            }
            return dialog.FileName;
        }

        /// <summary>
        /// 一行在一列上的值：绑定列按绑定路径（可含“.”）取属性值并套用其 StringFormat；其他列取其显示的文字
        /// </summary>
        private static object GetColumnValue(DataGridColumn column, object item)
        {
            DataGridBoundColumn boundColumn = column as DataGridBoundColumn;
            Binding binding = boundColumn == null ? null : boundColumn.Binding as Binding;
            if (binding == null || binding.Path == null)
            {
                // For unbound columns, any content that is not a TextBlock, or no content at all,
                // yields null.
                TextBlock text = column.GetCellContent(item) as TextBlock;
                return text == null ? null : text.Text;
            }
            object value = item;
            foreach (string name in binding.Path.Path.Split('.'))
            {
                // A null partway along the path stops the walk with null. An empty segment keeps
                // the current value.
                if (value == null || name == "")
                {
                    break;
                }
                PropertyInfo property = value.GetType().GetProperty(name);
                // An unknown property name turns the value into null rather than throwing.
                value = property == null ? null : property.GetValue(value, null);
            }
            if (value != null && !binding.StringFormat.IsEmpty())
            {
                // StringFormat may be composite or bare. A bare "N2" becomes "{0:N2}", so 3.5
                // exports as "3.50".
                return string.Format(binding.StringFormat.Contains("{") ? binding.StringFormat : "{0:" + binding.StringFormat + "}", value);
            }
            return value;
        }
    }
}
