/*
 * Serves a sales detail report either as a paged result or as a downloadable xlsx workbook built
 * with NPOI. Both actions call the service with the same query and a false flag. The export writes
 * a styled header row, then one row per result line with follow-up records joined into one cell,
 * then sizes the columns from their content and streams the workbook back. Any exception in the
 * export becomes a 500 response.
 */
using System.Text;
using Valrelio.Application.Controller;
using Valrelio.Entity;
using Valrelio.Domain;
using Microsoft.AspNetCore.Mvc;
using RAZR.DB;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Microsoft.AspNetCore.Authorization;
namespace Valrelio.Admin.WebAPI.Controllers
{
	[Route("api/[controller]/[action]")]
	[ApiController]
	[Authorize]
	public class FinancialController : ControllerBase
	{
		private readonly FinancialService service;

		public FinancialController(FinancialService service)
		{
			this.service = service;
		}

		[HttpGet]
		public async Task<PageResult<SalesDetailReportModel>> GetSalesDetailReport([FromQuery] SalesDetailReportDto dto)
		{
			return await service.GetSalesDetailReportAsync(dto, false);
		}

		[HttpGet]
		public async Task<IActionResult> ExportSalesDetailReportToExcel([FromQuery] SalesDetailReportDto dto)
		{
			try
			{
				PageResult<SalesDetailReportModel> data = await service.GetSalesDetailReportAsync(dto, false);
				IWorkbook workbook = new XSSFWorkbook();
				ISheet sheet = workbook.CreateSheet("Sheet1");
				ICellStyle headerStyle = CreateHeaderStyle(workbook);
				IRow headerRow = sheet.CreateRow(0);
				// Header order fixes the column index of every cell written below: 21 headers map
				// to cells 0 through 20, so adding a column means changing both lists together.
				string[] headers = new string[]
				{
					"订单日期", "订单号", "客户名称", "国家", "销售员", "产品型号", "销售数量",
					"销售单价", "销售金额", "币种", "汇率","运费", "手续费","抵扣",
					"支付方式", "实到金额","物流方式", "快递账号", "运单号",
					"销售备注", "跟进记录"
				};

				for (int i = 0; i < headers.Length; i++)
				{
					var cell = headerRow.CreateCell(i);
					cell.SetCellValue(headers[i]);
					cell.CellStyle = headerStyle;
					sheet.SetColumnWidth(i, 20 * 256);
				}

				StringBuilder followStr = new StringBuilder();
				for (int i = 0; i < data.ResultList.Count; i++)
				{
					SalesDetailReportModel x = data.ResultList[i];
					IRow row = sheet.CreateRow(i + 1);
					row.CreateCell(0).SetCellValue(x.Date.ToString("yyyy/MM/dd HH:mm:ss"));
					row.CreateCell(1).SetCellValue(x.OrderNo);
					row.CreateCell(2).SetCellValue(x.CustomerName);
					row.CreateCell(3).SetCellValue(x.Country);
					row.CreateCell(4).SetCellValue(x.SalesName);
					row.CreateCell(5).SetCellValue(x.PartNo);
					row.CreateCell(6).SetCellValue(x.Qty);
					row.CreateCell(7).SetCellValue($"{x.UnitPrice.ToString()}");
					row.CreateCell(8).SetCellValue($"{x.Amount.ToString()}");
					row.CreateCell(9).SetCellValue(x.Currency);
					row.CreateCell(10).SetCellValue(x.ExchangeRate.ToString());
					row.CreateCell(11).SetCellValue($"{x.Freight.ToString()}");
					row.CreateCell(12).SetCellValue($"{x.HandlingCharge.ToString()}");
					row.CreateCell(13).SetCellValue($"{x.Allowance.ToString()}");
					row.CreateCell(14).SetCellValue(x.PaymentMethod);
					// A zero actual amount leaves the cell blank instead of showing 0; a value of
					// 12.5 is written as the text "12.5".
					row.CreateCell(15).SetCellValue(x.ActualAmount != 0 ? x.ActualAmount.ToString() : string.Empty);
					row.CreateCell(16).SetCellValue(x.ShipmentMethod);
					row.CreateCell(17).SetCellValue(x.ExpressAccount);
					row.CreateCell(18).SetCellValue(x.TrackingNo);
					row.CreateCell(19).SetCellValue(x.SalesRemarks);

					// The builder is shared across rows, so clearing it here keeps one order's
					// follow-up records out of the next row's cell.
					followStr.Clear();
					x.FollowRecords.ForEach(e =>
					{
						string date = e.CreateTime.ToString("yyyy-MM-dd HH:mm:ss");
						followStr.AppendLine($"时间：{date}");
						followStr.AppendLine(e.Remark);
						followStr.AppendLine();
					});
					row.CreateCell(20).SetCellValue(followStr.ToString());
				}
				// Width of a cell is its UTF-8 byte count times 256 plus 512; ten ASCII bytes give
				// 3072, while four Chinese characters count 12 bytes and give 3584, and each
				// column keeps its largest value.
				int[] maxWidths = new int[headers.Length];
				// 遍历所有行包括表头
				for (int rowNum = 0; rowNum <= sheet.LastRowNum; rowNum++)
				{
					IRow row = sheet.GetRow(rowNum);
					if (row == null) continue;
					for (int col = 0; col < headers.Length; col++)
					{
						ICell cell = row.GetCell(col);
						if (cell == null) continue;
						// 获取文本内容
						string text = cell.ToString();
						// 按字节数统计宽度（每个字节宽度为256），加点边距
						int textWidth = Encoding.UTF8.GetByteCount(text) * 256 + 512;

						if (textWidth > maxWidths[col])
							maxWidths[col] = textWidth;
					}
				}

				// 设置列宽（限制最大宽度）
				for (int col = 0; col < headers.Length; col++)
				{
					// The cap of 15000 units, about 58 characters, stops long follow-up text from
					// making a huge column; this replaces the fixed width set with the headers.
					sheet.SetColumnWidth(col, Math.Min(maxWidths[col], 15000));
				}
				MemoryStream ms = new MemoryStream();
				workbook.Write(ms);
				// ToArray copies all written bytes whatever the position, and the copy is what the
				// response sends, starting from position 0.
				MemoryStream msCopy = new MemoryStream(ms.ToArray());
				ms.Dispose();
				msCopy.Position = 0;

				// ✅ 设置响应头，暴露 Content-Disposition
				Response.Headers.Append("Access-Control-Expose-Headers", "Content-Disposition");
				// Exposing Content-Disposition lets a browser client on another origin read the
				// file name, which carries the server's local time as yyyyMMddHHmmss.
				return File(
					msCopy,
					"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
					$"销售明细报表_{DateTime.Now:yyyyMMddHHmmss}.xlsx"
				);
			}
			catch (Exception ex)
			{
				return StatusCode(500, "导出失败: " + ex.Message);
			}
		}

		/// <summary>
		/// Close does nothing while AllowClose is false, so the contents stay readable after code
		/// that closes the stream; AllowClose starts as true, which keeps the normal behaviour.
		/// </summary>
		public class NpoiMemoryStream : MemoryStream
		{
			public NpoiMemoryStream() : base() { }

			public bool AllowClose { get; set; } = true;

			public override void Close()
			{
				if (AllowClose) base.Close();
			}
		}

		/// <summary>
		/// 创建表头样式：微软雅黑 + 加粗 + 居中 + 黑色边框
		/// </summary>
		/// <param name="workbook"></param>
		/// <returns></returns>
		private ICellStyle CreateHeaderStyle(IWorkbook workbook)
		{
			ICellStyle style = workbook.CreateCellStyle();

			// 设置居中
			style.Alignment = HorizontalAlignment.Center;
			style.VerticalAlignment = VerticalAlignment.Center;

			// 设置边框
			style.BorderTop = BorderStyle.Thin;
			style.BorderBottom = BorderStyle.Thin;
			style.BorderLeft = BorderStyle.Thin;
			style.BorderRight = BorderStyle.Thin;

			// 字体设置
			IFont font = workbook.CreateFont();
			font.FontName = "微软雅黑";
			font.FontHeightInPoints = 11;
			font.IsBold = true;
			style.SetFont(font);

			return style;
		}

	}
}
