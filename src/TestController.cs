/*
 * Builds an .xlsx file in memory from a fixed two-row sample list and returns it as a download
 * from GET api/Test/export. ExportExcel writes a styled header row and the data rows into a
 * streaming NPOI workbook. It then sizes each column from the UTF-8 length of its longest cell and
 * writes the workbook into a MemoryStream subclass whose Close can be suppressed. Any exception
 * becomes a 500 response that carries the exception message.
 */
using Valrelio.Entity;
using Microsoft.AspNetCore.Mvc;
using MiniExcelLibs;
using MiniExcelLibs.Attributes;
using Newtonsoft.Json;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.Streaming;
using NPOI.XSSF.UserModel;
using System.Text;

namespace Valrelio.Admin.WebAPI.Controllers
{
    [ApiController]
    [Route("api/[controller]")]
    public class TestController : ControllerBase
    {
        [HttpGet("export")]
        public IActionResult ExportExcel()
        {
            try
            {
                // AllowClose starts false, so Close calls made during workbook.Write are ignored
                // and ms stays readable. It is set to true only after writing, so the using
                // block's dispose really closes the stream.
                using (var ms = new NpoiMemoryStream { AllowClose = false })
                {
                    // SXSSFWorkbook keeps a window of 500 rows in memory and flushes older rows
                    // out. A flushed row is no longer returned by GetRow.
                    IWorkbook workbook = new SXSSFWorkbook(500);
                    ISheet sheet = workbook.CreateSheet("用户数据");

                    // 创建表头
                    string[] headers = { "ID", "姓名", "年龄", "邮箱" };

                    // 写入数据 (替换为实际数据源)
                    var data = GetSampleData();

                    // 创建标题行
                    IRow headerRow = sheet.CreateRow(0);
                    // One header style is created and shared by all header cells, instead of a new
                    // style for each cell.
                    ICellStyle headerStyle = CreateHeaderStyle(workbook);

                    for (int i = 0; i < headers.Length; i++)
                    {
                        ICell cell = headerRow.CreateCell(i);
                        cell.SetCellValue(headers[i]);
                        cell.CellStyle = headerStyle;
                    }

                    // 写入数据行
                    for (int i = 0; i < data.Count; i++)
                    {
                        // Data starts at row 1 because row 0 holds the headers. The four cells
                        // must stay in the same order as the headers array, which also sets how
                        // many columns are measured.
                        IRow row = sheet.CreateRow(i + 1);
                        row.CreateCell(0).SetCellValue(data[i].Id);
                        row.CreateCell(1).SetCellValue(data[i].Name);
                        row.CreateCell(2).SetCellValue(data[i].Age);
                        row.CreateCell(3).SetCellValue(data[i].Email);
                    }



                    // 自动调整列宽
                    // 1. 计算每列的最大宽度
                    var columnWidths = new int[headers.Length];

                    // 包含表头
                    for (int i = 0; i <= sheet.LastRowNum; i++)
                    {
                        IRow row = sheet.GetRow(i);
                        // Null rows are skipped, including any row already flushed from the
                        // 500-row window when the data is longer than that.
                        if (row == null) continue;

                        for (int j = 0; j < headers.Length; j++)
                        {
                            ICell cell = row.GetCell(j);
                            if (cell == null) continue;

                            string cellValue = cell.ToString();
                            // Width is in 1/256ths of a character: UTF-8 bytes times 256, plus 512
                            // of padding. "ID" gives 2*256+512 = 1024, a two-character Chinese
                            // header of 6 bytes gives 2048, and a 20-byte email gives 5632.
                            int currentWidth = Encoding.UTF8.GetByteCount(cellValue) * 256 + 8 * 64;

                            if (currentWidth > columnWidths[j])
                                columnWidths[j] = currentWidth;
                        }
                    }

                    // 3. 应用计算后的列宽
                    for (int i = 0; i < headers.Length; i++)
                    {
                        // The cap takes effect once a cell reaches 57 UTF-8 bytes, since
                        // 57*256+512 = 15104.
                        sheet.SetColumnWidth(i, Math.Min(columnWidths[i], 15000)); // 限制最大宽度为15000
                    }

                    workbook.Write(ms);
                    workbook.Close();
                    ms.Position = 0;
                    ms.AllowClose = true;

                    return File(ms.ToArray(),
                        "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
                        $"Users_{Guid.NewGuid()}.xlsx");
                }
            }
            catch (Exception ex)
            {
                return StatusCode(500, $"导出失败: {ex.Message}");
            }
        }

        private ICellStyle CreateHeaderStyle(IWorkbook workbook)
        {
            ICellStyle style = workbook.CreateCellStyle();
            style.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
            style.VerticalAlignment = VerticalAlignment.Center;
            style.BorderTop = BorderStyle.Thin;
            style.BorderBottom = BorderStyle.Thin;
            style.BorderLeft = BorderStyle.Thin;
            style.BorderRight = BorderStyle.Thin;

            IFont font = workbook.CreateFont();
            font.FontName = "微软雅黑";
            font.FontHeightInPoints = 11;
            font.IsBold = true;
            style.SetFont(font);
            return style;
        }

        private List<UserModel> GetSampleData()
        {
            return new List<UserModel>
             {
                 new UserModel { Id = 1, Name = "张三", Age = 30, Email = "zhangsan@example.com" },
                 new UserModel { Id = 2, Name = "李四", Age = 25, Email = "lisi@example.com" }
             };
        }

        /// <summary>
        /// This MemoryStream subclass ignores Close while AllowClose is false.
        /// </summary>
        public class NpoiMemoryStream : MemoryStream
        {
            public bool AllowClose { get; set; } = true;

            public override void Close()
            {
                if (AllowClose)
                    base.Close();
            }
        }
    }

    public class UserModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int Age { get; set; }
        public string Email { get; set; }
    }
}
