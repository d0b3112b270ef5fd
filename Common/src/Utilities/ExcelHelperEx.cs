using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Common.Utilities
{
    /// <summary>
    /// Excel 导出与导入（xls 与 xlsx）
    /// </summary>
    public static class ExcelHelperEx
    {
        /// <summary>
        /// 把列表导出为 Excel：第一行为表头，之后每个对象一行。headers 的键为对象的属性名，值为表头文字，
        /// 按其顺序成列；title 为工作表名与默认文件名。fileName 为空时由用户选择保存位置，
        /// 取消时返回 false；扩展名为 .xls 时存为 xls，否则为 xlsx。
        /// </summary>
        public static bool ExportToExcel<T>(List<T> list, List<KeyValuePair<string, string>> headers, string title, string fileName = null)
        {
            if (fileName.IsEmpty())
            {
                fileName = ExcelHelper.AskSaveFileName(title);
                if (fileName.IsEmpty())
                {
                    return false;
                }
            }
            IWorkbook workbook = CreateWorkbook(fileName);
            ISheet sheet = workbook.CreateSheet(title);
            IRow headerRow = sheet.CreateRow(0);
            PropertyInfo[] properties = new PropertyInfo[headers.Count];
            for (int i = 0; i < headers.Count; i++)
            {
                headerRow.CreateCell(i).SetCellValue(headers[i].Value);
                properties[i] = typeof(T).GetProperty(headers[i].Key);
            }
            for (int r = 0; r < list.Count; r++)
            {
                IRow row = sheet.CreateRow(r + 1);
                for (int i = 0; i < headers.Count; i++)
                {
                    SetCellValue(row.CreateCell(i), properties[i] == null ? null : properties[i].GetValue(list[r], null));
                }
            }
            Save(workbook, fileName);
            return true;
        }

        /// <summary>
        /// 读出 Excel 第一个工作表：第一行的各格为列名，其后每一行为一行数据（全空的行略过）。
        /// 日期格为 DateTime，其他格为其文字。
        /// </summary>
        public static DataTable ImportFromExcelFirst(string path)
        {
            DataTable table = new DataTable();
            IWorkbook workbook;
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                workbook = WorkbookFactory.Create(stream);
            }
            ISheet sheet = workbook.GetSheetAt(0);
            IRow headerRow = sheet.GetRow(sheet.FirstRowNum);
            if (headerRow == null)
            {
                return table;
            }
            for (int i = 0; i < headerRow.LastCellNum; i++)
            {
                table.Columns.Add(Convert.ToString(GetCellValue(headerRow.GetCell(i))), typeof(object));
            }
            for (int r = sheet.FirstRowNum + 1; r <= sheet.LastRowNum; r++)
            {
                IRow row = sheet.GetRow(r);
                if (row == null)
                {
                    continue;
                }
                DataRow dataRow = table.NewRow();
                bool empty = true;
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    object value = GetCellValue(row.GetCell(i));
                    if (value != null && value.ToString() != "")
                    {
                        dataRow[i] = value;
                        empty = false;
                    }
                }
                if (!empty)
                {
                    table.Rows.Add(dataRow);
                }
            }
            return table;
        }

        /// <summary>
        /// 按扩展名新建工作簿：.xls 为 xls，其余为 xlsx
        /// </summary>
        internal static IWorkbook CreateWorkbook(string fileName)
        {
            if (string.Equals(Path.GetExtension(fileName), ".xls", StringComparison.OrdinalIgnoreCase))
            {
                return new HSSFWorkbook();
            }
            return new XSSFWorkbook();
        }

        /// <summary>
        /// 写入文件（已有则覆盖）
        /// </summary>
        internal static void Save(IWorkbook workbook, string fileName)
        {
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                workbook.Write(stream, false);
            }
        }

        /// <summary>
        /// 填一个格：数值为数字格，日期为“yyyy-MM-dd HH:mm:ss”文字，其余为其文字
        /// </summary>
        internal static void SetCellValue(ICell cell, object value)
        {
            if (value == null)
            {
                return;
            }
            if (value is DateTime)
            {
                cell.SetCellValue(((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss"));
            }
            else if (value is decimal || value is double || value is float || value is int || value is long)
            {
                cell.SetCellValue(Convert.ToDouble(value));
            }
            else
            {
                cell.SetCellValue(value.ToString());
            }
        }

        /// <summary>
        /// 一个格的值：日期格为 DateTime，数值格为数字的文字，公式格取其结果；没有格时为 null
        /// </summary>
        private static object GetCellValue(ICell cell)
        {
            if (cell == null)
            {
                return null;
            }
            CellType type = cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType;
            switch (type)
            {
                case CellType.Numeric:
                    if (DateUtil.IsCellDateFormatted(cell))
                    {
                        return cell.DateCellValue;
                    }
                    return cell.NumericCellValue.ToString();
                case CellType.String:
                    return cell.StringCellValue;
                case CellType.Boolean:
                    return cell.BooleanCellValue.ToString();
                default:
                    return "";
            }
        }
    }
}
