/*
 * Builds a quote PDF from a ResultModel and a chart image, saves it to the temp folder and opens
 * it. GeneratePDF picks a pair of template files by objective and fills the first page of the
 * first template with the name, the chart and summary figures. It then appends copies of the
 * second template's first page and hands each to PrintTable. PrintTable draws a header and footer
 * with XGraphics and lays out the yearly rows as a MigraDoc table rendered onto the same page. The
 * page count printed in every footer is computed up front from the same row total that later
 * decides the split.
 */
using GARVAVIK.Cotizador.Win.Models;
using GARVAVIK.Cotizador.Win.Resources;
using OxyPlot.Axes;
using OxyPlot.Series;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.IO;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;

namespace GARVAVIK.Cotizador.Win.Managers
{
    using MigraDoc = MigraDocCore;

    public class PDFManager
    {
        /// <summary>
        /// Any error is caught and shown in a message box, including a missing template, an
        /// unreadable chart image or an empty GridItems array (First and Last throw). In that case
        /// nothing is saved and the chart file is not deleted.
        /// </summary>
        public void GeneratePDF(ResultModel model, string chartFile)
        {
            try
            {
                // A fresh GUID name keeps each saved PDF distinct in the temp folder, and the same
                // name is printed in every page footer.
                var doc_name = Guid.NewGuid().ToString() + ".pdf";
                // The house templates are the default and stay in place for any objective the
                // switch below does not match. The second file of each pair supplies the page used
                // for the table.
                string path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Files\house-template.pdf");
                string path2 = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Files\house-template2.pdf");

                switch (model.Data.Objective)
                {
                    case Models.ObjetiveEnum.Retirement:
                        // Retirement quotes use the B templates when tax deduction applies and the
                        // A templates otherwise.
                        if (model.Data.TaxDeduction)
                        {
                            path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Files\retirement-template-B.pdf");
                            path2 = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Files\retirement-template-B2.pdf");
                        }
                        else
                        {
                            path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Files\retirement-template-A.pdf");
                            path2 = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Files\retirement-template-A2.pdf");
                        }
                        break;
                    case Models.ObjetiveEnum.Education:
                        path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Files\education-template.pdf");
                        path2 = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Files\education-template2.pdf");
                        break;
                    case Models.ObjetiveEnum.Business:
                        path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Files\business-template.pdf");
                        path2 = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Files\business-template2.pdf");
                        break;
                    case Models.ObjetiveEnum.OtherDreams:
                        path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Files\other-template.pdf");
                        path2 = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Files\other-template2.pdf");
                        break;
                }

                using PdfDocument doc = PdfReader.Open(path, PdfDocumentOpenMode.Modify);
                using PdfDocument doc2 = PdfReader.Open(path2, PdfDocumentOpenMode.Import);

                // A table page holds at most 55 rows. For example, 60 grid items plus an ExtraRow
                // make 61 rows, more than 55, so pages is 3. With exactly 55 rows it stays 2: the
                // cover plus one table page.
                var rowsPerPage = 55;
                var pages = model.GridItems.Length + (model.ExtraRow != null ? 1 : 0) > rowsPerPage ? 3 : 2;

                // The cover is drawn directly over the first page of the template opened in Modify
                // mode. Coordinates are in points from the top-left corner.
                PdfPage page = doc.Pages[0];
                using XGraphics gfx = XGraphics.FromPdfPage(page);

                XFont font = new XFont("Verdana", 12, XFontStyle.Regular);

                gfx.DrawString(model.Data.ProspectName, font, XBrushes.White, 380, 114);

                using (XImage img = XImage.FromFile(chartFile))
                    gfx.DrawImage(img, 50, 180);


                font = new XFont("Verdana", 9, XFontStyle.Regular);

                var yOffset = 570;
                gfx.DrawString("$" + model.GridItems.Last().FundValue.ToString("N2", CultureInfo.InvariantCulture), font, XBrushes.Black, 200, yOffset);
                gfx.DrawString("$" + model.Data.InitialContribution.ToString("N2", CultureInfo.InvariantCulture), font, XBrushes.Black, 200, yOffset + 11);
                gfx.DrawString("$" + model.ProcessedData.InitialEnsuredAmmount.ToString("N2", CultureInfo.InvariantCulture), font, XBrushes.Black, 200, yOffset + 22);
                gfx.DrawString("$" + model.GridItems.First().MonthlyFee.ToString("N2", CultureInfo.InvariantCulture), font, XBrushes.Black, 200, yOffset + 33);

                gfx.DrawString(model.GridItems.Count().ToString(), font, XBrushes.Black, 200, yOffset + 44);
                gfx.DrawString(GetSchemeName(model.Data.InvestmentScheme), font, XBrushes.Black, 200, yOffset + 55);
                if (model.Data.Objective == Models.ObjetiveEnum.Retirement)
                {
                    // Only retirement quotes get the deduction line, and the retention line
                    // appears only when deduction is on. RetentionRate is a fraction, so 0.25
                    // prints as 25%.
                    gfx.DrawString(model.Data.TaxDeduction ? "Sí" : "No", font, XBrushes.Black, 200, yOffset + 66);
                    if (model.Data.TaxDeduction)
                        gfx.DrawString((model.Data.RetentionRate * 100).ToString() + "%", font, XBrushes.Black, 200, yOffset + 77);
                }

                if (model.Data.Objective == Models.ObjetiveEnum.OtherDreams)
                {
                    font = new XFont("Verdana", 10, XFontStyle.Regular);
                    // The dream text goes in white over the template header, at a larger font than
                    // the summary.
                    gfx.DrawString(model.Data.Dream, font, XBrushes.White, 415, 145);
                
                }
                if (model.Data.Objective == Models.ObjetiveEnum.Education)
                {
                    font = new XFont("Verdana", 10, XFontStyle.Regular);
                    gfx.DrawString(model.Data.ChildName + ", es su educación.", font, XBrushes.White, 310, 150);

                }
                
                // DOCUMENT NAME AND PAGE COUNT
                font = new XFont("Verdana", 8, XFontStyle.Regular);
                // The version comes from the AppVersion app setting; a missing key yields null,
                // which concatenates as an empty string.
                gfx.DrawString("Versión: " + ConfigurationManager.AppSettings["AppVersion"] + " - " + doc_name, font, XBrushes.DarkGray, 30, 785);
                gfx.DrawString("Página 1 de " + pages, font, XBrushes.DarkGray, 530, 785);

                // The extra row is appended after the grid rows, so it is always the last row of
                // the final table page.
                var lstItems = model.GridItems.ToList();
                if (model.ExtraRow != null) lstItems.Add(model.ExtraRow);

                // With more than 55 rows, the first 55 go on page 2 with the continuation note and
                // Skip puts every remaining row on page 3.
                if (lstItems.Count > rowsPerPage)
                {
                    // Each AddPage call imports a new copy of the second template's first page, so
                    // both table pages share the same background. The added page is then fetched
                    // from doc by index.
                    doc.AddPage(doc2.Pages[0]);
                    page = doc.Pages[1];
                    PrintTable(page, model, pages, 2, doc_name, lstItems.Take(rowsPerPage), true);

                    doc.AddPage(doc2.Pages[0]);
                    page = doc.Pages[2];
                    PrintTable(page, model, pages, 3, doc_name, lstItems.Skip(rowsPerPage), false);
                }
                else
                {
                    doc.AddPage(doc2.Pages[0]);
                    page = doc.Pages[1];
                    PrintTable(page, model, pages, 2, doc_name, lstItems, false);
                }


                // The PDF is saved under its GUID name in the temp folder and handed to
                // Process.Start. The chart file is deleted only after both steps succeed.
                string tempfile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), doc_name);

                doc.Save(tempfile);

                Process.Start(tempfile);

                File.Delete(chartFile);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Draws one table page. XGraphics writes the prospect name header, the optional
        /// continuation note and the footer. A throwaway MigraDoc document holds the table, which
        /// is rendered onto the same graphics at 1cm left, 4cm top and 14cm wide. pageNumber and
        /// pages feed only the footer text.
        /// </summary>
        private void PrintTable(PdfPage page, ResultModel model, int pages, int pageNumber, string docName, IEnumerable<GridItem> list, bool continues)
        {
            using XGraphics gfx = XGraphics.FromPdfPage(page);

            XFont font = new XFont("Verdana", 20, XFontStyle.Regular);
            gfx.DrawString(model.Data.ProspectName, font, new XSolidBrush(XColor.FromArgb(0, 133, 112)), 30, 90);

            gfx.MUH = PdfFontEncoding.Unicode;

            MigraDoc.DocumentObjectModel.Document document = new MigraDoc.DocumentObjectModel.Document();
            var section = document.AddSection();

            var table = section.AddTable();
            table.Borders.Width = 0;
            table.LeftPadding = 0;
            table.RightPadding = 0;

            // With tax deduction the table has nine columns instead of seven, so the five shared
            // value columns shrink from 3.5cm to 2.7cm. The total width is 1.4 + 5×3.5 = 18.9cm
            // without deduction and 1.4 + 7×2.7 = 20.3cm with it.
            var cellSize = "3.5cm";

            if (model.Data.TaxDeduction)
            {
                cellSize = "2.7cm";
            }

            table.AddColumn("0.7cm");
            table.AddColumn("0.7cm");

            table.AddColumn(cellSize);
            table.AddColumn(cellSize);
            table.AddColumn(cellSize);
            table.AddColumn(cellSize);
            table.AddColumn(cellSize);
            if (model.Data.TaxDeduction)
            {
                table.AddColumn(cellSize);
                table.AddColumn(cellSize);
            }

            // Cell indexes follow the order in which columns were added above, so cells 7 and 8
            // exist only when the two extra tax columns were added.
            var row1 = table.AddRow();

            row1.Format.Font.Name = "Arial";
            row1.Format.Font.Size = "7pt";
            row1.Format.Font.Bold = true;
            row1.Format.Font.Color = new MigraDoc.DocumentObjectModel.Color(255, 255, 255);
            row1.Format.Shading.Color = new MigraDoc.DocumentObjectModel.Color(0, 132, 112);
            row1.Format.Alignment = MigraDoc.DocumentObjectModel.ParagraphAlignment.Center;
            // Trailing line breaks pad the header labels. In the tax layout the fee labels get two
            // breaks instead of three, and the last three headers get none.
            row1.Cells[0].AddParagraph(AppLanguage.ResultView_ColumnYear + "\n\n\n");
            row1.Cells[1].AddParagraph(AppLanguage.ResultView_ColumnAge + "\n\n\n");
            row1.Cells[2].AddParagraph(AppLanguage.ResultView_ColumnYearlyFee + (model.Data.TaxDeduction ? "\n\n" : "\n\n\n"));
            row1.Cells[3].AddParagraph(AppLanguage.ResultView_ColumnAccumulatedFee + (model.Data.TaxDeduction ? "\n\n" : "\n\n\n"));
            row1.Cells[4].AddParagraph(AppLanguage.ResultView_ColumnFundValue + "\n\n\n");
            row1.Cells[5].AddParagraph(AppLanguage.ResultView_ColumnRescueValue + "\n\n\n");

            if (model.Data.TaxDeduction)
            {
                row1.Cells[6].AddParagraph(AppLanguage.ResultView_ColumnRescueValueAfterTaxes);
                row1.Cells[7].AddParagraph(AppLanguage.ResultView_ColumnInvertedBenefitDeductible);
                row1.Cells[8].AddParagraph(AppLanguage.ResultView_ColumnDeathBenefit);
            }
            else
            {
                row1.Cells[6].AddParagraph(AppLanguage.ResultView_ColumnDeathBenefit);
            }

            // The counter i alternates the shading between gray for even rows and white for odd
            // rows. It restarts at 0 on each call, so page 3 also begins with a gray row.
            int i = 0;
            foreach (var item in list)
            {
                var row2 = table.AddRow();
                row2.Format.Font.Name = "Arial";
                row2.Format.Font.Size = "7pt";
                row2.Format.Shading.Color = i % 2 == 0 ? new MigraDoc.DocumentObjectModel.Color(224, 225, 226) : new MigraDoc.DocumentObjectModel.Color(255, 255, 255);

                // Year, age and yearly fee come as ready-made strings from the Binding properties.
                // The other amounts are formatted here with N2 in the invariant culture, for
                // example 1234.5 becomes "1,234.50".
                row2.Cells[0].AddParagraph(item.YearBinding);
                row2.Cells[0].Format.Alignment = MigraDoc.DocumentObjectModel.ParagraphAlignment.Center;
                row2.Cells[1].AddParagraph(item.AgeBinding);
                row2.Cells[1].Format.Alignment = MigraDoc.DocumentObjectModel.ParagraphAlignment.Center;
                row2.Cells[2].AddParagraph(item.YearlyFeeBinding);
                row2.Cells[2].Format.Alignment = MigraDoc.DocumentObjectModel.ParagraphAlignment.Right;
                row2.Cells[3].AddParagraph(item.AccumulatedFee.ToString("N2", CultureInfo.InvariantCulture));
                row2.Cells[3].Format.Alignment = MigraDoc.DocumentObjectModel.ParagraphAlignment.Right;
                row2.Cells[4].AddParagraph(item.FundValue.ToString("N2", CultureInfo.InvariantCulture));
                row2.Cells[4].Format.Alignment = MigraDoc.DocumentObjectModel.ParagraphAlignment.Right;
                row2.Cells[5].AddParagraph(item.RescueValue.ToString("N2", CultureInfo.InvariantCulture));
                row2.Cells[5].Format.Alignment = MigraDoc.DocumentObjectModel.ParagraphAlignment.Right;

                if (model.Data.TaxDeduction)
                {
                    row2.Cells[6].AddParagraph(item.RescueValueAfterTaxes.ToString("N2", CultureInfo.InvariantCulture));
                    row2.Cells[6].Format.Alignment = MigraDoc.DocumentObjectModel.ParagraphAlignment.Right;
                    row2.Cells[7].AddParagraph(item.InvertedBenefitDeductible.ToString("N2", CultureInfo.InvariantCulture));
                    row2.Cells[7].Format.Alignment = MigraDoc.DocumentObjectModel.ParagraphAlignment.Right;
                    row2.Cells[8].AddParagraph(item.DeathBenefit.ToString("N2", CultureInfo.InvariantCulture));
                    row2.Cells[8].Format.Alignment = MigraDoc.DocumentObjectModel.ParagraphAlignment.Right;
                }
                else
                {
                    row2.Cells[6].AddParagraph(item.DeathBenefit.ToString("N2", CultureInfo.InvariantCulture));
                    row2.Cells[6].Format.Alignment = MigraDoc.DocumentObjectModel.ParagraphAlignment.Right;
                }
                i++;
            }

            // The continuation note is drawn only when GeneratePDF passes true, which happens only
            // for page 2 of a three-page document.
            if (continues)
            {
                font = new XFont("Verdana", 7, XFontStyle.Regular);
                gfx.DrawString("Continúa en página 3", font, XBrushes.Black, 450, 590);
            }

            // DOCUMENT NAME AND PAGE COUNT
            font = new XFont("Verdana", 8, XFontStyle.Regular);
            gfx.DrawString("Versión: " + ConfigurationManager.AppSettings["AppVersion"] + " - " + docName, font, XBrushes.DarkGray, 30, 785);
            gfx.DrawString("Página " + pageNumber + " de " + pages, font, XBrushes.DarkGray, 530, 785);

            // PrepareDocument lays out the MigraDoc document before RenderObject draws just the
            // table object onto gfx at the given position and width.
            MigraDoc.Rendering.DocumentRenderer renderer = new MigraDoc.Rendering.DocumentRenderer(document);

            renderer.PrepareDocument();
            renderer.RenderObject(gfx, XUnit.FromCentimeter(1), XUnit.FromCentimeter(4), "14cm", table);
        }
        /// <summary>
        /// Loads the Portfolio parameter list and returns the entry whose Tag equals the scheme
        /// value, followed by that value as a percentage: Tag 0.5 with content C gives "C (50%)".
        /// Matching uses exact double equality, and the cast throws unless Tag holds a double. If
        /// no entry matches, it returns an empty string.
        /// </summary>
        private string GetSchemeName(double schemeAmmount)
        {
            ParameterManager _manager = new ParameterManager();
            var pPortfolios = _manager.LoadItemsKeyValue("Portfolio");

            foreach (var item in pPortfolios)
            {
                if ((double)item.Tag == schemeAmmount)
                    return string.Format("{0} ({1}%)", item.Content.ToString(), schemeAmmount * 100);
            }

            return "";
        }
        /// <summary>
        /// Re-encodes an image from the application's Images resources as a JPEG in the temp folder
        /// under the same file name. It returns that temp path whether or not the save succeeded.
        /// </summary>
        private string GetTempImage(string imageName)
        {
            var encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(new BitmapImage(new Uri("pack://application:,,,/Images/" + imageName, UriKind.Absolute))));

            try
            {
                using (var ms = new FileStream(System.IO.Path.Combine(System.IO.Path.GetTempPath(), imageName), FileMode.Create))
                {
                    encoder.Save(ms);
                }
            }
            catch (Exception ex)
            {
            }

            return System.IO.Path.Combine(System.IO.Path.GetTempPath(), imageName);
        }
        /// <summary>
        /// Deletes every file in the temp folder matching "*." plus the extension, except the one
        /// whose combined temp path equals skip. A null or empty skip deletes all matches. Files
        /// that cannot be deleted stay in place.
        /// </summary>
        private void DeleteTempFiles(string extension, string skip = null)
        {
            var lstFiles = Directory.GetFiles(System.IO.Path.GetTempPath(), "*." + extension);
            foreach (var file in lstFiles)
            {
                if (String.IsNullOrEmpty(skip) || System.IO.Path.Combine(System.IO.Path.GetTempPath(), skip) != file)
                {
                    try
                    {
                        File.Delete(file);
                    }
                    catch (Exception ex)
                    {

                    }
                }
                
            }
        }
       
    }
}
