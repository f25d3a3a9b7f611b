using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Branevik.Service1004mc.WebService;
using Branevik.StandInServer;
using Xunit;
using static System.FormattableString;

namespace Branevik.Tests.Mc1004
{
    public class AnalysisTests
    {
        private const string H = "Status,ListPrice,SalePrice,ListDate,StatusDate,DaysOnMarket\n";
        private static readonly DateTime D = new DateTime(2026, 6, 15);

        private static string Inv(clsInventoryAnalysisArray a) => string.Join("|", new[] { a.Months7To12, a.Months4To6, a.Months1To3 }
            .Select(p => Invariant($"{p.sold} {p.absorption_rate} {p.active} {p.months_of_supply}")));

        private static string Med(clsMedianSalesArray m) => string.Join("|", new[] { m.Months7To12, m.Months4To6, m.Months1To3 }
            .Select(p => Invariant($"{p.sale_prices} {p.real_doms} {p.list_prices} {p.listing_days} {p.ratios}")));

        private static string Urar(clsUrarDataArray u) => $"{u.listings.count} {u.listings.low} {u.listings.high}|{u.sales.count} {u.sales.low} {u.sales.high}";

        private static string Data(string name, [CallerFilePath] string src = "") => File.ReadAllText(Path.Combine(Path.GetDirectoryName(src), "..", "data", name));

        [Fact]
        public void SampleFilesMatchHandComputation()
        {
            var r = MarketAnalysis.Analyze(Data("market.csv"), Data("condo.csv"), D, false);
            Assert.Equal("6 1 3 3|4 1.33 4 3|4 1.33 6 4.5", Inv(r.MarketResults.InventoryAnalysis));
            Assert.Equal("256500 60.5 289000 25 97.73|272500 60 302000 37.5 98.19|300000 65.5 294500 66 99.29", Med(r.MarketResults.MedianSales));
            Assert.Equal("6 259000 349000|14 199000 405000", Urar(r.UrarResults.Urar1004_Data));
            Assert.Equal("1 0.17 1 6|1 0.33 2 6|1 0.33 3 9", Inv(r.CondoResults.InventoryAnalysis));
            Assert.Contains("Sales in the past 12 months: 14, sale prices 199000 to 405000.",
                Encoding.ASCII.GetString(Convert.FromBase64String(r.UrarResults.Extra_Comments.summary_1004mc)));
            Assert.Equal(5, r.Graphs.Length);
            Assert.All(r.Graphs, g => Assert.Equal(new byte[] { 0xFF, 0xD8 }, Convert.FromBase64String(g.chart).Take(2)));
            Assert.Equal("Total Sales: prior 7-12 months 6 sales, prior 4-6 months 4 sales, current 0-3 months 4 sales.",
                Encoding.ASCII.GetString(Convert.FromBase64String(r.Graphs[0].comments)));
            Assert.Null(MarketAnalysis.Analyze(Data("market.csv"), "", D, false).CondoResults);
        }

        // Sales fall in (end - months, end] by StatusDate; a row is active at a period's end when listed by then and
        // not sold by then; a pending row is a sale (at its list price when it has none) only when asked.
        [Theory]
        [InlineData(false, "2 0.33 5 15|2 0.67 3 4.5|1 0.33 3 9", "3 100 500|5 100 100")]
        [InlineData(true, "2 0.33 5 15|2 0.67 3 4.5|2 0.67 2 3", "2 100 100|6 100 500")]
        public void PeriodBoundsAndPendingSales(bool countPending, string inventory, string urar)
        {
            var r = MarketAnalysis.Analyze(H +
                "Sold,100,100,2025-01-01,2025-06-15,1\nSold,100,100,2025-01-01,2025-06-16,1\nSold,100,100,2025-01-01,2025-12-15,1\n" +
                "Sold,100,100,2025-01-01,2025-12-16,1\nSold,100,100,2025-01-01,2026-03-15,1\nSold,100,100,2025-01-01,2026-06-15,1\n" +
                "Pending,500,,2025-01-01,2026-06-01,1\nActive,100,,2026-03-16,,\nSold,100,100,2025-01-01,2026-06-16,1\n", null, D, countPending);
            Assert.Equal(inventory, Inv(r.MarketResults.InventoryAnalysis));
            Assert.Equal(urar, Urar(r.UrarResults.Urar1004_Data));
        }

        // Odd counts take the middle value, even counts the mean of the middle two; each median sorts its own values.
        [Fact]
        public void MediansOfOddAndEvenCounts()
        {
            var r = MarketAnalysis.Analyze(H +
                "Sold,310000,300000,2026-03-01,2026-04-01,10\nSold,205000,200000,2026-02-13,2026-05-01,40\nSold,240000,250000,2026-04-01,2026-06-01,20\n" +
                "Sold,100000,110000,2025-12-20,2026-01-10,9\nSold,100000,100000,2025-12-20,2026-01-10,4\n" +
                "Sold,100000,103000,2025-12-20,2026-01-10,1\nSold,100000,101000,2025-12-20,2026-01-10,2\n" +
                "Active,300000,,2026-05-16,,\nActive,200001,,2026-06-05,,\nActive,250000,,2026-06-14,,\n", null, D, false);
            Assert.Equal("0 0 0 0 0|102000 3 257500 22 102|250000 20 250000 10 97.56", Med(r.MarketResults.MedianSales));
        }

        [Fact]
        public void NoSalesGiveZeroAbsorptionAndSupply()
        {
            var r = MarketAnalysis.Analyze(H + "Active,100000,,2025-01-01,,\n", null, D, true);
            Assert.Equal("0 0 1 0|0 0 1 0|0 0 1 0", Inv(r.MarketResults.InventoryAnalysis));
            Assert.Equal("1 100000 100000|0 0 0", Urar(r.UrarResults.Urar1004_Data));
        }

        [Theory]
        [InlineData("Status,ListPrice,SalePrice,ListDate,StatusDate\n", null, "Market listings file, line 1: the header has no column DaysOnMarket")]
        [InlineData(H + "Sold,100,1x,2026-01-01,2026-02-01,5\n", null, "line 2: SalePrice '1x'")]
        [InlineData(H + "Active,0,,2026-01-01,,\n", null, "line 2: ListPrice '0'")]
        [InlineData(H + "Active,100,,2026-01-01,,\nSold,100,100,2026-01-01,02/01/2026,5\n", null, "line 3: StatusDate '02/01/2026'")]
        [InlineData(H, H + "\nRented,100,,2026-01-01,,\n", "Condo listings file, line 3: Status 'Rented'")]
        public void UnreadableFileNamesTheLine(string market, string condo, string message)
        {
            Assert.Contains(message, Assert.Throws<FormatException>(() => MarketAnalysis.Analyze(market, condo, D, false)).Message);
        }
    }
}
