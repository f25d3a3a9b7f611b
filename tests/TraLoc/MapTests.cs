/*
 * Tests the map page and the ImageEditor that draws, moves and saves labels on it. OpenMap writes
 * a report with a subject, three comps and the requested SLOT lines, logs in, geocodes and goes on
 * to the map page. The tests then reach private fields and protected mouse handlers through
 * reflection to drag labels, answer the real save dialog, post to the report, and read back its
 * IMAGE and PROXIMITY lines. Map counts set on the server decide whether a new map is allowed.
 * Timers on the UI thread answer dialogs or click Cancel while a blocking click waits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Branevik.Labels;
using Branevik.TraLoc.Gui;
using Branevik.TraLoc.Settings;
using Branevik.TraOleNet;
using Xunit;
using Server = Branevik.StandInServer.StandInServer;

namespace Branevik.Tests.TraLoc
{
    public class MapTests
    {
        /// <summary>
        /// Field, Mouse and the format lookup all reach non-public instance members with these
        /// flags.
        /// </summary>
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>Logs in, geocodes a subject and three comparables and goes on to the map page.</summary>
        private static ParentWizardForm OpenMap(Server server, string user, bool details, params string[] slots)
        {
            // Saving the password is off, and the details flag picks DetailsLabel labels; map and
            // proximity posting start on, generic-map posting off, so tests turn it on where
            // needed.
            TraStreetConfig s = new TraStreetConfig();
            s.SavePassword = false;
            s.UseDetailLabels = details;
            s.PostMap = s.PostProximities = true;
            s.PostGenericMap = false;
            ParentWizardForm f = Wiz.Open(server, s);
            // This overwrites the report Wiz.Open wrote; each slot name becomes a "SLOT|" line
            // after the four addresses.
            File.WriteAllLines(f.ReportFile, new[] { "TYPE|URAR", "ADDRESS|TYPE_HOME|0|Subject|1 Main St|Springfield|IL|62701|||",
                "ADDRESS|TYPE_COMP|1|Comp 1|2 Oak Ave|Springfield|IL|62702|||", "ADDRESS|TYPE_COMP|2|Comp 2|3 Elm St|Springfield|IL|62703|||",
                "ADDRESS|TYPE_COMP|3|Comp 3|4 Pine Rd|Springfield|IL|62704|||" }.Concat(slots.Select(x => "SLOT|" + x)));
            Wiz.Login(f, user, "secret-1");
            Wiz.Click(f, "geocodeButton");
            Wiz.Click(f, "nextButton");
            return f;
        }

        private static T Field<T>(object o, string name)
        {
            // Looks up the field on o's runtime type only, so a private field declared on a base
            // type is not found this way.
            return (T)o.GetType().GetField(name, Private).GetValue(o);
        }

        private static void Mouse(Control c, string handler, Point p)
        {
            // Calls Control's protected OnMouseDown/Move/Up directly with a single left click at
            // p, raising the control's mouse events without a real pointer.
            typeof(Control).GetMethod(handler, Private).Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0) });
        }

        private static IEnumerable<Control> All(Control c)
        {
            // Yields every descendant depth first, each parent before its own children.
            return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));
        }

        /// <summary>Clicks Save Image and answers the file dialog with the path.</summary>
        private static void SaveAs(MapControl page, string path)
        {
            // Clicking Save blocks in the modal dialog, so this timer polls every 100 ms for the
            // dialog. Once it is found, the timer is disposed first so no later tick answers
            // again, the path goes into the one editable plain ComboBox, and Save is pressed.
            Timer t = new Timer { Interval = 100 };
            t.Tick += (s, e) =>
            {
                Form d = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Text == "Save Map Image");
                if (d != null)
                {
                    t.Dispose();
                    All(d).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                    All(d).OfType<Button>().First(b => b.Text == "Save").PerformClick();
                }
            };
            t.Start();
            Wiz.Click(page, "saveButton");
        }

        [Fact]
        public void MapJobPlacesDragsSavesAndPosts()
        {
            using (Server server = new Server(Ui.FreePort()))
            {
                // Seven maps cover the two map pages this test opens before the count is set to 0
                // below.
                string user = Wiz.PaidUser(server, 7);
                string dir = Ui.NewTraDir();
                Ui.Run(() =>
                {
                    ParentWizardForm f = OpenMap(server, user, false, "MAP_LOCATION", "MAP_GENERAL_1");
                    Assert.IsType<MapControl>(f.CurrentElement);
                    // A second map within 3 s waits.
                    Stopwatch watch = Stopwatch.StartNew();
                    Wiz.Command(f, "newMapLookupItem");
                    Wiz.Click(f, "nextButton");
                    // Taking 2.7 to 5 s shows the wait happened, with slack under 3 s and a cap
                    // that catches a runaway wait.
                    Assert.InRange(watch.ElapsedMilliseconds, 2700, 5000);
                    MapControl page = Assert.IsType<MapControl>(f.CurrentElement);
                    ImageEditor editor = Wiz.Get<ImageEditor>(page, "ImageEditor");
                    List<AbstractLabel> labels = Field<List<AbstractLabel>>(editor, "labels");
                    // Four arrows and four text labels, one each for the subject and three comps,
                    // plus one compass.
                    Assert.Equal(new[] { 4, 4, 1 }, new[] { labels.OfType<ArrowLabel>().Count(), labels.OfType<TextLabel>().Count(), labels.OfType<CompassLabel>().Count() });

                    // Drag Comp 2's label 40 right, 30 down: it stays there, its arrow stays, its line is marked.
                    LocResultData comp2 = Field<CoordsContainer>(page, "coords").Addresses[2];
                    // to is from moved 40 right and 30 down; e.g. from (200,150) gives to
                    // (240,180). The arrow is read now so the test can show it did not move.
                    Point from = comp2.Label.Position, arrow = comp2.Arrow.Position, to = from + new Size(40, 30);
                    Mouse(editor.ImageBoundingBox, "OnMouseDown", from);
                    // The move to a midpoint comes before the release, as in a real drag.
                    Mouse(editor.ImageBoundingBox, "OnMouseMove", from + new Size(20, 10));
                    Mouse(editor.ImageBoundingBox, "OnMouseUp", to);
                    // Pumping lets queued paints and selection events run before positions are
                    // read.
                    Ui.Pump(100);
                    Assert.Equal(to, comp2.Label.Position);
                    Assert.Equal(arrow, comp2.Arrow.Position);
                    Assert.Same(comp2.Label, editor.SelectedLabel);
                    // Selecting the label also selects its address, and list index 2 matches
                    // Addresses[2].
                    Assert.Equal(2, Wiz.Get<ListBox>(page, "addressList").SelectedIndex);
                    // A press at (3,3), away from every label, clears the editor selection and the
                    // list selection together.
                    Mouse(editor.ImageBoundingBox, "OnMouseDown", new Point(3, 3));
                    Assert.Null(editor.SelectedLabel);
                    Assert.Equal(-1, Wiz.Get<ListBox>(page, "addressList").SelectedIndex);

                    // Saved PNG and JPEG show the moved label's white box on the map.
                    foreach (string name in new[] { "map.png", "map.jpg" })
                    {
                        SaveAs(page, Path.Combine(dir, name));
                        using (Bitmap b = new Bitmap(Path.Combine(dir, name)))
                        {
                            Assert.Equal(name.EndsWith("png") ? ImageFormat.Png : ImageFormat.Jpeg, b.RawFormat);
                            // Two pixels right of the box's left edge on the label's row must be
                            // near white, while 60 px below it must be darker map; 0.95 brightness
                            // splits them with room for JPEG noise.
                            Assert.True(b.GetPixel(to.X - comp2.Label.BoxSize.Width / 2 + 2, to.Y).GetBrightness() > 0.95f);
                            Assert.True(b.GetPixel(to.X, to.Y + 60).GetBrightness() < 0.95f);
                        }
                    }

                    // With generic maps now posted, both slots get IMAGE lines, in the report's
                    // slot order.
                    f.TraStreetSettings.PostGenericMap = true;
                    Wiz.Click(page, "postButton");
                    Assert.Equal("The map was posted to the report.", Ui.LastDialog);
                    string[][] lines = TraToolkit.ReadLines(f.ReportFile).ToArray();
                    string[] images = lines.Where(l => l[0] == "IMAGE").Select(l => l[1]).ToArray();
                    Assert.Equal(new[] { "MAP_LOCATION", "MAP_GENERAL_1" }, images);
                    // Field 2 of an IMAGE line is the posted image's path.
                    using (Image posted = Image.FromFile(lines.First(l => l[0] == "IMAGE")[2]))
                    {
                        Assert.Equal(ImageFormat.Jpeg, posted.RawFormat);
                        // The posted map is a 1024x1557 JPEG whatever format was saved above.
                        Assert.Equal(new Size(1024, 1557), posted.Size);
                    }
                    // Each comp gets one PROXIMITY line carrying its index and distance with
                    // direction from the subject.
                    Assert.Equal(new[] { "1|1.69 miles N", "2|2.97 miles SE", "3|2.66 miles SW" },
                        lines.Where(l => l[0] == "PROXIMITY" && l[1] == "TYPE_COMP").Select(l => l[2] + "|" + l[3]));

                    // With no maps left the next map is refused.
                    server.Accounts.SetPaid(user, DateTime.UtcNow.AddDays(30), 0);
                    Wiz.Command(f, "newMapLookupItem");
                    Wiz.Click(f, "nextButton");
                    Assert.IsType<AddressControl>(f.CurrentElement);
                    Assert.StartsWith("Your account has no map lookups remaining.", Ui.LastDialog);
                    f.Dispose();
                });
            }
        }

        [Fact]
        public void TopmostLabelIsHitAndSelectionRaisesIt()
        {
            Ui.Run(() =>
            {
                // The editor is built on a 300x200 image; only a and b are added, so the compass
                // found below was placed by the editor itself.
                using (ImageEditor editor = new ImageEditor(new Bitmap(300, 200), true))
                {
                    TextLabel a = new TextLabel("A", 1f) { Position = new Point(100, 100) };
                    TextLabel b = new TextLabel("B", 1f) { Position = new Point(108, 100) };
                    editor.AddPositionable(a);
                    editor.AddPositionable(b);
                    List<AbstractLabel> seen = new List<AbstractLabel>();
                    editor.PositionableSelected += (previous, current) => seen.Add(current);
                    // At (104,100) both labels cover the point and b, added later, is on top; at
                    // (95,100) only a does.
                    Assert.Same(b, editor.GetPositionable(new Point(104, 100)));
                    Assert.Same(a, editor.GetPositionable(new Point(95, 100)));
                    // Selecting a raises it, so the same shared point now hits a; the
                    // PositionableSelected handler records a here and null on deselection.
                    editor.SelectedLabel = a;
                    Assert.True(a.Selected);
                    Assert.Same(a, editor.GetPositionable(new Point(104, 100)));
                    editor.SelectedLabel = null;
                    Assert.False(a.Selected);
                    Assert.Equal(new AbstractLabel[] { a, null }, seen);
                    Assert.IsType<CompassLabel>(editor.GetPositionable(new Point(275, 157)));
                    Assert.Null(editor.GetPositionable(new Point(20, 20)));
                }
            });
        }

        /// <summary>
        /// A known extension wins, in any case: .PNG gives Png and .Jpeg gives Jpeg even under
        /// filter 3. With no or unknown extension the filter index decides: 3 gives Png, 4 Tiff,
        /// and 9, past the five filters, Jpeg.
        /// </summary>
        [Theory]
        [InlineData("map.PNG", 1, "Png")]
        [InlineData("map.Jpeg", 3, "Jpeg")]
        [InlineData("map", 3, "Png")]
        [InlineData("map.img", 4, "Tiff")]
        [InlineData("map", 9, "Jpeg")]
        public void ImageFormatFollowsTheExtensionThenTheFilter(string file, int filter, string format)
        {
            Ui.Run(() =>
            {
                // Filter labels are just "1" to "5", so the chosen format depends only on the
                // index, not on any label.
                using (ImageEditor editor = new ImageEditor(null, false))
                using (SaveFileDialog d = new SaveFileDialog { Filter = "1|*.1|2|*.2|3|*.3|4|*.4|5|*.5", FileName = file, FilterIndex = filter })
                {
                    // Called through reflection with the dialog, the method returns a format whose
                    // ToString gives its name.
                    object chosen = typeof(ImageEditor).GetMethod("GetSelectedImageFormat", Private).Invoke(editor, new object[] { d });
                    Assert.Equal(format, chosen.ToString());
                }
            });
        }

        [Fact]
        public void PostSetsOnlyTheChosenSlotsTheReportHas()
        {
            using (Server server = new Server(Ui.FreePort()))
            {
                string user = Wiz.PaidUser(server, 5);
                Ui.Run(() =>
                {
                    // Details labels are on, and the report offers only the MAP_GENERAL_1 slot.
                    ParentWizardForm f = OpenMap(server, user, true, "MAP_GENERAL_1");
                    MapControl page = Assert.IsType<MapControl>(f.CurrentElement);

                    // A details label moves away from its point and stays joined to it.
                    DetailsLabel label = Assert.IsType<DetailsLabel>(Field<CoordsContainer>(page, "coords").Addresses[1].Label);
                    ImageEditor editor = Wiz.Get<ImageEditor>(page, "ImageEditor");
                    // A DetailsLabel has two points: Position is its spot on the map and
                    // LabelPosition its box; only the box is dragged.
                    Point point = label.Position, from = label.LabelPosition;
                    Mouse(editor.ImageBoundingBox, "OnMouseDown", from);
                    // Press and release with no move between still moves the box by (-50, 20).
                    Mouse(editor.ImageBoundingBox, "OnMouseUp", from + new Size(-50, 20));
                    Assert.Equal(new[] { point, from + new Size(-50, 20) }, new[] { label.Position, label.LabelPosition });

                    // Proximities are off for both Next clicks, and generic maps are turned on
                    // only before the second. The report ends with one IMAGE line, for
                    // MAP_GENERAL_1, and no PROXIMITY lines.
                    f.TraStreetSettings.PostProximities = false;
                    Wiz.Click(f, "nextButton");
                    f.TraStreetSettings.PostGenericMap = true;
                    Wiz.Click(f, "nextButton");
                    Assert.Equal(new[] { "IMAGE|MAP_GENERAL_1" }, TraToolkit.ReadLines(f.ReportFile)
                        .Where(l => l[0] == "IMAGE" || l[0] == "PROXIMITY").Select(l => l[0] + "|" + l[1]));
                    f.Dispose();
                });
            }
        }

        [Fact]
        public void MapCancelledWhileWaitingItsTurnUsesNoMap()
        {
            using (Server server = new Server(Ui.FreePort()))
            {
                string user = Wiz.PaidUser(server, 6);
                Ui.Run(() =>
                {
                    // The account starts with six maps; the first is used by OpenMap, and the
                    // cancelled request below must use none.
                    ParentWizardForm f = OpenMap(server, user, false);
                    Wiz.Command(f, "newMapLookupItem");
                    // The 1 s tick falls inside the wait before a second map, so Cancel arrives
                    // before the request goes out.
                    Timer t = new Timer { Interval = 1000 };
                    t.Tick += (s, e) => { t.Dispose(); Wiz.Click(f, "cancelButton"); };
                    t.Start();
                    Wiz.Click(f, "nextButton");
                    Assert.IsType<AddressControl>(f.CurrentElement);
                    Assert.Equal("Map retrieval cancelled.", f.StatusBarText);
                    // Pumping 3 s outlasts that wait, so a request sent late would still show up
                    // in the server's count checked next.
                    Ui.Pump(3000);
                    Assert.Equal(1, server.Accounts.Get(user).LookupsRemaining);
                    f.Dispose();
                });
            }
        }
    }
}
