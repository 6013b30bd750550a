// Stand-in for System.Web.DataVisualization, the .NET Framework chart renderer that neither Mono nor any
// served package has. It holds only what System.Web.Helpers.Chart reaches when a page binds a table of
// WebMatrix.Data rows and writes the image: a plain column chart drawn with System.Drawing, the titles on
// top, one column per row labelled with its x value, one series per remaining column.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Web.UI.WebControls;
using WebMatrix.Data;

namespace System.Web.UI.DataVisualization.Charting {
    public enum ChartImageFormat { Jpeg, Png, Bmp, Tiff, Gif, Emf, EmfDual, EmfPlus }

    public enum SeriesChartType { Column }

    public enum PointSortOrder { Ascending, Descending }

    public class ChartElement : IDisposable {
        public void Dispose() {
        }
    }

    public class ChartNamedElement : ChartElement {
        public string Name { get; set; }
    }

    public class ChartArea : ChartNamedElement {
        public ChartArea(string name) {
            Name = name;
        }

        public Axis AxisX { get; } = new Axis();
        public Axis AxisY { get; } = new Axis();
    }

    public class Axis : ChartNamedElement {
        public string Title { get; set; }
        public double Minimum { get; set; }
        public double Maximum { get; set; }
    }

    public class Legend : ChartNamedElement {
        public string Title { get; set; }
    }

    public class Title : ChartNamedElement {
        public string Text { get; set; }
    }

    public class DataPointCustomProperties : ChartNamedElement {
        public string AxisLabel { get; set; }
    }

    public class Series : DataPointCustomProperties {
        public string ChartArea { get; set; }
        public SeriesChartType ChartType { get; set; }
        public string Legend { get; set; }
        public int MarkerStep { get; set; }
        public DataPointCollection Points { get; } = new DataPointCollection();
    }

    // The points of a series: x labels and y values.
    public class DataPointCollection : Collection<KeyValuePair<string, double>> {
        /// <summary>
        /// Only yValues[0] is read, as one double per point, while the library's DataBindXY takes
        /// several y sequences and gives each point that many y values.
        /// </summary>
        public void DataBindXY(IEnumerable xValue, params IEnumerable[] yValues) {
            foreach (var point in xValue.Cast<object>().Zip(yValues[0].Cast<object>(), (x, y) => new KeyValuePair<string, double>(Convert.ToString(x), Convert.ToDouble(y)))) {
                Add(point);
            }
        }

        public void DataBindXY(IEnumerable xValue, string xField, IEnumerable yValue, string yFields) {
            DataBindXY(xValue.Cast<DynamicRecord>().Select(r => r[xField]), yValue.Cast<DynamicRecord>().Select(r => r[yFields]));
        }
    }

    public class ChartAreaCollection : Collection<ChartArea> {
    }

    public class LegendCollection : Collection<Legend> {
    }

    public class SeriesCollection : Collection<Series> {
    }

    public class TitleCollection : Collection<Title> {
    }

    public class Chart : WebControl {
        private static readonly ImageFormat[] Formats = { ImageFormat.Jpeg, ImageFormat.Png, ImageFormat.Bmp, ImageFormat.Tiff, ImageFormat.Gif };
        private static readonly Brush[] Colors = { Brushes.SteelBlue, Brushes.IndianRed, Brushes.SeaGreen, Brushes.Goldenrod };

        public ChartAreaCollection ChartAreas { get; } = new ChartAreaCollection();
        public LegendCollection Legends { get; } = new LegendCollection();
        public SeriesCollection Series { get; } = new SeriesCollection();
        public TitleCollection Titles { get; } = new TitleCollection();

        // Each column of the rows but xField becomes a series, its points labelled with the row's xField value.
        public void DataBindTable(IEnumerable dataSource, string xField) {
            var rows = dataSource.Cast<DynamicRecord>().ToList();
            foreach (var column in rows.Take(1).SelectMany(r => r.Columns).Where(c => c != xField)) {
                var series = new Series { Name = column };
                series.Points.DataBindXY(rows, xField, rows, column);
                Series.Add(series);
            }
        }

        public void DataBindCrossTable(IEnumerable dataSource, string seriesGroupByField, string xField, string yFields, string otherFields, PointSortOrder sortingOrder) {
            // The library groups the rows here into one series per seriesGroupByField value; this
            // stub only throws.
            throw new NotSupportedException("This stand-in draws bound tables only.");
        }

        /// <summary>
        /// Axis titles, minimum and maximum, legends and the chart type are held but never drawn
        /// here, unlike the library's chart, which renders them.
        /// </summary>
        public void SaveImage(Stream imageStream, ChartImageFormat format) {
            int width = (int)Width.Value, height = (int)Height.Value;
            using (var bitmap = new Bitmap(width, height))
            using (var graphics = Graphics.FromImage(bitmap))
            using (var font = new Font(FontFamily.GenericSansSerif, 10))
            using (var titleFont = new Font(FontFamily.GenericSansSerif, 14, FontStyle.Bold)) {
                var centred = new StringFormat { Alignment = StringAlignment.Center };
                graphics.Clear(Color.White);
                float top = 10, bottom = height - 30;
                foreach (var title in Titles) {
                    graphics.DrawString(title.Text, titleFont, Brushes.Black, new RectangleF(0, top, width, 30), centred);
                    top += 30;
                }
                var labels = Series.SelectMany(s => s.Points).Select(p => p.Key).Distinct().ToList();
                double max = Series.SelectMany(s => s.Points).Select(p => p.Value).DefaultIfEmpty(0).Max();
                float slot = (width - 20f) / Math.Max(1, labels.Count), column = slot * 0.7f / Math.Max(1, Series.Count);
                for (int i = 0; i < labels.Count; i++) {
                    float left = 10 + i * slot;
                    graphics.DrawString(labels[i], font, Brushes.Black, new RectangleF(left, bottom + 5, slot, 20), centred);
                    for (int s = 0; s < Series.Count; s++) {
                        var value = Series[s].Points.Where(p => p.Key == labels[i]).Sum(p => p.Value);
                        float h = max > 0 ? (float)(value / max * (bottom - top - 10)) : 0;
                        graphics.FillRectangle(Colors[s % Colors.Length], left + slot * 0.15f + s * column, bottom - h, column, h);
                    }
                }
                graphics.DrawLine(Pens.Black, 10, bottom, width - 10, bottom);
                bitmap.Save(imageStream, Formats[(int)format]);
            }
        }
    }
}
