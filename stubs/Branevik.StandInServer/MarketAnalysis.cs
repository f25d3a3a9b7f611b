// Stand-in for the 1004mc web service's market analysis: it computes the market conditions figures,
// the report summary and the charts from the uploaded MLS export (a CSV; the README documents its
// columns and rules).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

using Branevik.Service1004mc.WebService;

namespace Branevik.StandInServer
{
    public static class MarketAnalysis
    {
        /// <summary>One row of the export. A row that is not counted as a sale keeps SaleDate at
        /// MaxValue, so it stays listed from its ListDate on.</summary>
        private class Listing
        {
            public int ListPrice, SalePrice, Dom;
            public DateTime ListDate, SaleDate = DateTime.MaxValue;
        }

        private static readonly string[] Columns = { "Status", "ListPrice", "SalePrice", "ListDate", "StatusDate", "DaysOnMarket" };
        private static readonly string[] Periods = { "Prior 7-12 months", "Prior 4-6 months", "Current 0-3 months" };
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>
        /// Analyzes the market (and condo, when not null or blank) listings for the three periods
        /// before analysisDate. Throws FormatException naming the file and line it can't read.
        /// </summary>
        public static CreateMarketConditionReportResult Analyze(string marketCsv, string condoCsv, DateTime analysisDate, bool countPendingAsSold)
        {
            DateTime d = analysisDate.Date;
            // Period i is (ends[i], ends[i + 1]], oldest first.
            DateTime[] ends = { d.AddMonths(-12), d.AddMonths(-6), d.AddMonths(-3), d };
            List<Listing> market = Parse(marketCsv, "Market listings", countPendingAsSold);
            List<Listing> condo = string.IsNullOrWhiteSpace(condoCsv) ? null : Parse(condoCsv, "Condo listings", countPendingAsSold);

            clsAnalysisArray[] inventory = new clsAnalysisArray[3];
            clsMedianSalesArrayItem[] medians = new clsMedianSalesArrayItem[3];
            clsAnalysisArray[] condoInventory = new clsAnalysisArray[3];
            for (int i = 0; i < 3; i++)
            {
                DateTime end = ends[i + 1];
                List<Listing> sales = Sales(market, ends[i], end);
                List<Listing> active = Active(market, end);
                inventory[i] = Inventory(sales, active, i == 0 ? 6 : 3);
                medians[i] = new clsMedianSalesArrayItem
                {
                    sale_prices = Median(sales.Select(l => (double)l.SalePrice)),
                    real_doms = Median(sales.Select(l => (double)l.Dom)),
                    list_prices = (int)Math.Round(Median(active.Select(l => (double)l.ListPrice)), MidpointRounding.AwayFromZero),
                    listing_days = Median(active.Select(l => (end - l.ListDate).TotalDays)),
                    ratios = Median(sales.Select(l => l.SalePrice * 100.0 / l.ListPrice))
                };
                if (condo != null)
                {
                    condoInventory[i] = Inventory(Sales(condo, ends[i], end), Active(condo, end), i == 0 ? 6 : 3);
                }
            }

            clsCountHighLowArray listings = CountHighLow(Active(market, d).Select(l => l.ListPrice));
            clsCountHighLowArray sold = CountHighLow(Sales(market, ends[0], d).Select(l => l.SalePrice));

            StringBuilder summary = new StringBuilder();
            summary.AppendFormat(Inv, "Market analysis as of {0:yyyy-MM-dd}; pending sales are {1}counted as sales.\r\n", d, countPendingAsSold ? "" : "not ");
            summary.AppendFormat(Inv, "Current listings: {0}, list prices {1} to {2}. Sales in the past 12 months: {3}, sale prices {4} to {5}.\r\n",
                listings.count, listings.low, listings.high, sold.count, sold.low, sold.high);
            for (int i = 0; i < 3; i++)
            {
                summary.AppendFormat(Inv, "{0}: {1} sales, absorption rate {2:0.00} sales per month, {3} active listings, {4:0.00} months of supply, " +
                    "median sale price {5:0.##} ({6:0.00}% of list price), median days on market {7:0.##}, median list price {8}.\r\n",
                    Periods[i], inventory[i].sold, inventory[i].absorption_rate, inventory[i].active, inventory[i].months_of_supply,
                    medians[i].sale_prices, medians[i].ratios, medians[i].real_doms, medians[i].list_prices);
            }

            return new CreateMarketConditionReportResult
            {
                UrarResults = new clsUrarResultsArray
                {
                    Urar1004_Data = new clsUrarDataArray { listings = listings, sales = sold },
                    Extra_Comments = new clsExtraCommentsArray { summary_1004mc = Ascii64(summary.ToString()) }
                },
                MarketResults = new clsMarketResultsArray
                {
                    InventoryAnalysis = InventoryByPeriod(inventory),
                    MedianSales = new clsMedianSalesArray { Months7To12 = medians[0], Months4To6 = medians[1], Months1To3 = medians[2] }
                },
                CondoResults = condo == null ? null : new clsCondoResultsArray { InventoryAnalysis = InventoryByPeriod(condoInventory) },
                Graphs = new[]
                {
                    Chart("Total Sales", "{0} sales", inventory.Select(a => (double)a.sold)),
                    Chart("Absorption Rate", "{0:0.00} sales per month", inventory.Select(a => (double)a.absorption_rate)),
                    Chart("Months of Supply", "{0:0.00} months", inventory.Select(a => (double)a.months_of_supply)),
                    Chart("Median Sale Price", "{0:0.##}", medians.Select(m => (double)m.sale_prices)),
                    Chart("Median Days on Market", "{0:0.#} days", medians.Select(m => (double)m.real_doms))
                }
            };
        }

        /// <summary>Reads the rows. The header names the columns in any order (case-insensitive);
        /// SalePrice, StatusDate and DaysOnMarket are read only from rows counted as sales.</summary>
        private static List<Listing> Parse(string csv, string file, bool countPendingAsSold)
        {
            string[] lines = (csv ?? "").Replace("\r", "").Split('\n');
            string[] header = Fields(lines[0].TrimStart('\uFEFF'));
            int[] col = new int[Columns.Length];
            for (int c = 0; c < col.Length; c++)
            {
                col[c] = Array.FindIndex(header, h => string.Equals(h, Columns[c], StringComparison.OrdinalIgnoreCase));
                if (col[c] < 0)
                {
                    throw Error(file, 1, "the header has no column " + Columns[c]);
                }
            }

            List<Listing> rows = new List<Listing>();
            for (int n = 1; n < lines.Length; n++)
            {
                if (lines[n].Trim().Length == 0) continue;
                string[] f = Fields(lines[n]);
                Func<int, string> field = c => col[c] < f.Length ? f[col[c]] : "";
                string status = field(0).ToLowerInvariant();
                bool pending = status == "pending";
                if (!pending && status != "sold" && status != "active")
                {
                    throw Error(file, n + 1, "Status '" + field(0) + "' is not Active, Pending or Sold");
                }
                Listing l = new Listing { ListPrice = Int(field, 1, 1, file, n), ListDate = Date(field, 3, file, n) };
                if (status == "sold" || pending && countPendingAsSold)
                {
                    // A pending sale without a sale price counts at its list price.
                    l.SalePrice = pending && field(2).Length == 0 ? l.ListPrice : Int(field, 2, 1, file, n);
                    l.SaleDate = Date(field, 4, file, n);
                    l.Dom = Int(field, 5, 0, file, n);
                }
                rows.Add(l);
            }
            return rows;
        }

        private static string[] Fields(string line)
        {
            return line.Split(',').Select(s => s.Trim(' ', '\t', '"')).ToArray();
        }

        private static int Int(Func<int, string> field, int c, int min, string file, int n)
        {
            int v;
            if (!int.TryParse(field(c), NumberStyles.None, Inv, out v) || v < min)
            {
                throw Error(file, n + 1, Columns[c] + " '" + field(c) + "' is not a whole number" + (min > 0 ? " above 0" : ""));
            }
            return v;
        }

        private static DateTime Date(Func<int, string> field, int c, string file, int n)
        {
            DateTime v;
            if (!DateTime.TryParseExact(field(c), "yyyy-MM-dd", Inv, DateTimeStyles.None, out v))
            {
                throw Error(file, n + 1, Columns[c] + " '" + field(c) + "' is not a date yyyy-MM-dd");
            }
            return v;
        }

        private static FormatException Error(string file, int line, string what)
        {
            return new FormatException(string.Format("{0} file, line {1}: {2}.", file, line, what));
        }

        /// <summary>Sales whose sale date is in (from, to].</summary>
        private static List<Listing> Sales(List<Listing> rows, DateTime from, DateTime to)
        {
            return rows.Where(l => l.SaleDate > from && l.SaleDate <= to).ToList();
        }

        /// <summary>Rows listed on or before the date and not sold by then.</summary>
        private static List<Listing> Active(List<Listing> rows, DateTime date)
        {
            return rows.Where(l => l.ListDate <= date && l.SaleDate > date).ToList();
        }

        private static clsAnalysisArray Inventory(List<Listing> sales, List<Listing> active, int months)
        {
            return new clsAnalysisArray
            {
                sold = sales.Count,
                absorption_rate = Round((double)sales.Count / months),
                active = active.Count,
                months_of_supply = sales.Count == 0 ? 0 : Round((double)active.Count * months / sales.Count)
            };
        }

        private static clsInventoryAnalysisArray InventoryByPeriod(clsAnalysisArray[] periods)
        {
            return new clsInventoryAnalysisArray { Months7To12 = periods[0], Months4To6 = periods[1], Months1To3 = periods[2] };
        }

        /// <summary>The median (the mean of the middle two of an even count), 0 when empty.</summary>
        private static float Median(IEnumerable<double> values)
        {
            double[] v = values.OrderBy(x => x).ToArray();
            int m = v.Length / 2;
            return v.Length == 0 ? 0 : Round(v.Length % 2 == 1 ? v[m] : (v[m - 1] + v[m]) / 2);
        }

        private static float Round(double x)
        {
            return (float)Math.Round(x, 2, MidpointRounding.AwayFromZero);
        }

        private static clsCountHighLowArray CountHighLow(IEnumerable<int> prices)
        {
            int[] p = prices.ToArray();
            return new clsCountHighLowArray { count = p.Length, low = p.Length == 0 ? 0 : p.Min(), high = p.Length == 0 ? 0 : p.Max() };
        }

        private static string Ascii64(string text)
        {
            return Convert.ToBase64String(Encoding.ASCII.GetBytes(text));
        }

        /// <summary>A bar chart of the three periods, oldest first, with its comment listing the
        /// values.</summary>
        private static clsGraphArrayItem Chart(string title, string valueFormat, IEnumerable<double> values)
        {
            double[] v = values.ToArray();
            string[] labels = v.Select(x => string.Format(Inv, valueFormat, x)).ToArray();
            using (Bitmap bitmap = new Bitmap(480, 300))
            using (Graphics g = Graphics.FromImage(bitmap))
            using (Font font = new Font(FontFamily.GenericSansSerif, 9))
            using (Font bold = new Font(FontFamily.GenericSansSerif, 11, FontStyle.Bold))
            using (MemoryStream jpeg = new MemoryStream())
            {
                g.Clear(Color.White);
                g.DrawString(title, bold, Brushes.Black, 10, 8);
                g.DrawLine(Pens.Black, 30, 260, 450, 260);
                double max = Math.Max(v.Max(), 1e-9);
                for (int i = 0; i < 3; i++)
                {
                    int height = (int)(200 * v[i] / max), x = 50 + i * 140;
                    g.FillRectangle(Brushes.SteelBlue, x, 260 - height, 100, height);
                    g.DrawString(labels[i], font, Brushes.Black, x, 242 - height);
                    g.DrawString(Periods[i], font, Brushes.Black, x - 10, 266);
                }
                bitmap.Save(jpeg, ImageFormat.Jpeg);
                string comment = string.Format("{0}: {1}.", title, string.Join(", ", Periods.Select((p, i) => p.ToLowerInvariant() + " " + labels[i])));
                return new clsGraphArrayItem { title = title, comments = Ascii64(comment), chart = Convert.ToBase64String(jpeg.ToArray()) };
            }
        }
    }
}
