/*
 * Builds the map page from the addresses chosen on the previous page. The constructor fills a
 * CoordsContainer and the side list. RetrieveMap asks the location service for a draft-size map
 * and then downloads its image, both on background retrievers tied to the window's progress bar.
 * ShowMap then puts each address's arrow and label on an ImageEditor. The mouse handlers drag the
 * pressed label, and the editor's selection is mirrored in the list. The editor exists only after
 * a successful RetrieveMap, so saving, posting (including through GetNext) and focus all depend on
 * that call.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Branevik.Labels;
using Branevik.Lib.Gui;
using Branevik.Lib.Net;
using Branevik.Lib.Util;
using Branevik.LocationProxyClient;
using Branevik.LocationProxyClient.LocationService;
using Branevik.TraLoc.Settings;
using Branevik.TraOleNet;

namespace Branevik.TraLoc.Gui
{
    /// <summary>
    /// The map page: retrieves the map of the chosen addresses, lets the user drag their labels,
    /// saves the image or posts it and the proximities into the report.
    /// </summary>
    public class MapControl : AbstractWizardElement
    {
        /// <summary>When the last map request ended; DelayedMapRetriever spaces requests from it.</summary>
        private static DateTime lastMapTime = DateTime.MinValue;

        /// <summary>
        /// Supplies both the draft width and height the map is requested at and the scale Post
        /// applies to reach the final image size.
        /// </summary>
        private readonly MapDimConfig dims = new MapDimConfig();
        /// <summary>
        /// Holds the address results in one order, which the list, the map points and the editor
        /// all share; it is disposed with this control.
        /// </summary>
        private readonly CoordsContainer coords;
        private ImageEditor editor;
        private ListBox addressList;
        private Button saveButton;
        private Button postButton;
        private Panel sidePanel;
        /// <summary>
        /// True only between a left press on a label and the mouse release.
        /// </summary>
        private bool dragging;
        /// <summary>
        /// Label point minus press point, so the label keeps its place under the cursor instead of
        /// jumping to it.
        /// </summary>
        private Size dragOffset;

        public MapControl(AbstractWizardElement previous, ParentWizardForm owner, AddressData[] selected) : base(previous, owner)
        {
            this.InitializeComponent();
            this.Title = "Map";
            this.Description = "Drag the labels where you want them, then save the image or post it to the report.";
            // The Address page puts the subject first; LabelScale is in tenths of the labels' size.
            AddressData subject = selected[0];
            // With a LabelScale of 15, for example, the labels get a scale of 1.5.
            this.coords = new CoordsContainer(subject.Street, subject.City, subject.State, subject.Zip, subject.Plus4,
                subject.FormattedAddress, selected, owner, owner.TraStreetSettings.LabelScale / 10f);
            foreach (LocResultData addr in this.coords.Addresses)
            {
                // Items are added in Addresses order, so a list index equals an address index,
                // which editor_PositionableSelected relies on.
                this.addressList.Items.Add(addr.Description);
            }
        }

        /// <summary>
        /// Retrieves the map (at least 3 s after the last one) and downloads its image, showing
        /// progress; on success shows it with the labels. False when cancelled, failed or refused.
        /// </summary>
        internal bool RetrieveMap()
        {
            this.owner.StatusBarText = "Retrieving map.  Please wait.";
            TraStreetConfig settings = this.owner.TraStreetSettings;
            LocationProxyClientConfig config = new LocationProxyClientConfig(settings.UserId, settings.Password,
                settings.ServiceUrl, settings.Proxy);
            // Points are sent in Addresses order, and ShowMap pairs the returned Points[i] with
            // Addresses[i] by that index.
            LatLong[] points = this.coords.Addresses.ConvertAll(a => a.Coords).ToArray();
            MapRetriever mapper = new MapRetriever(config, points, this.dims.DraftMapWidth, this.dims.DraftMapHeight);
            // lastMapTime is static, so the spacing holds across every map page, not just this
            // one.
            DelayedMapRetriever delayed = new DelayedMapRetriever(mapper, lastMapTime);
            using (BusyControl busy = new BusyControl(this.owner.ProgressControl, this.owner.ProgressDescriptionControl))
            {
                BusyControlThreadedRetriever<GetMapResultWrapper> retriever = new BusyControlThreadedRetriever<GetMapResultWrapper>(
                    this.owner, busy, new ArglessGenericMethod<GetMapResultWrapper>(delayed.GetMap));
                // The Cancel button of the progress display stops the map request itself.
                busy.Data.CancelEvent += new MethodInvoker(mapper.Cancel);
                retriever.Exec();
                // This is set whether the call succeeded, was cancelled or failed, so the next
                // request is always spaced from the end of this one.
                lastMapTime = DateTime.UtcNow;
                // A granted map may leave no maps; only a refused one (no URL) is checked for them.
                if (!this.CheckThreadedRetrieverHelper(retriever, "Map retrieval cancelled.", "Error retrieving map.")
                    || !this.CheckLoginResultHelper(retriever.Result.Login, retriever.Result.MapUrl == null, true))
                {
                    return false;
                }
                GetMapResultWrapper map = retriever.Result;
                UrlDownloader downloader = new UrlDownloader(map.MapUrl, settings.Proxy);
                // Routes download progress and cancellation through the same busy display as the
                // map request.
                Helper.ConnectBusyDialog(busy.Data, downloader);
                BusyControlThreadedRetriever<byte[]> download = new BusyControlThreadedRetriever<byte[]>(
                    this.owner, busy, new ArglessGenericMethod<byte[]>(downloader.Download));
                download.Exec();
                if (!this.CheckThreadedRetrieverHelper(download, "Map download cancelled.", "Error downloading map."))
                {
                    return false;
                }
                // The downloaded bytes must be an image format that Bitmap can read, or this
                // throws.
                this.ShowMap(new Bitmap(new MemoryStream(download.Result)), map.Points);
            }
            // Reached only when both the request and the download succeeded.
            this.owner.StatusBarText = "Map retrieved.  Ready.";
            return true;
        }

        /// <summary>
        /// Points must hold at least one entry per address, or indexing throws. Every arrow is
        /// added before any label.
        /// </summary>
        private void ShowMap(Image image, MapPoint[] points)
        {
            this.editor = new ImageEditor(image, true);
            for (int i = 0; i < this.coords.Addresses.Count; i++)
            {
                LocResultData addr = this.coords.Addresses[i];
                // Moves the address to the pixel position the service returned for it on the draft
                // image.
                addr.PlaceAt(new Point(points[i].X, points[i].Y));
                this.editor.AddPositionable(addr.Arrow);
            }
            foreach (LocResultData addr in this.coords.Addresses)
            {
                this.editor.AddPositionable(addr.Label);
            }
            this.editor.PositionableSelected += new LabelSelectedEventHandler(this.editor_PositionableSelected);
            this.editor.ImageBoundingBox.MouseDown += new MouseEventHandler(this.imageBox_MouseDown);
            this.editor.ImageBoundingBox.MouseMove += new MouseEventHandler(this.imageBox_MouseMove);
            this.editor.ImageBoundingBox.MouseUp += new MouseEventHandler(this.imageBox_MouseUp);
            this.Controls.Add(this.editor);
            this.editor.BringToFront();
        }

        /// <summary>
        /// Drag offsets are measured from LabelPosition for a DetailsLabel and from Position for
        /// any other label.
        /// </summary>
        private static Point LabelPoint(AbstractLabel label)
        {
            DetailsLabel details = label as DetailsLabel;
            return details != null ? details.LabelPosition : label.Position;
        }

        private void imageBox_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // A press on empty map returns null, which clears the selection and starts no
                // drag.
                AbstractLabel label = this.editor.GetPositionable(e.Location);
                this.editor.SelectedLabel = label;
                this.dragging = label != null;
                if (this.dragging)
                {
                    Point at = LabelPoint(label);
                    // For example, a label at (100,50) pressed at (110,58) gives an offset of
                    // (-10,-8); moving the cursor to (200,100) places the label at (190,92).
                    this.dragOffset = new Size(at.X - e.X, at.Y - e.Y);
                }
            }
        }

        private void imageBox_MouseMove(object sender, MouseEventArgs e)
        {
            // Moves outside the picture box are ignored, so the label stays at the last position
            // inside it.
            if (this.dragging && this.editor.PointWithinPictureBox(e.Location))
            {
                this.editor.LastMousePosition = e.Location;
                this.editor.PlacePositionable(this.editor.SelectedLabel, e.Location + this.dragOffset, true);
                this.editor.StartDelayedRefresh();
            }
        }

        private void imageBox_MouseUp(object sender, MouseEventArgs e)
        {
            // Replays the release point as a move so the final position is applied before the drag
            // ends.
            this.imageBox_MouseMove(sender, e);
            this.dragging = false;
        }

        private void editor_PositionableSelected(AbstractLabel previous, AbstractLabel current)
        {
            // A cleared selection gives IndexOf(null) = -1, which clears the list's selection.
            LocResultData addr = current == null ? null : this.coords.GetLocResultData(current);
            this.addressList.SelectedIndex = this.coords.Addresses.IndexOf(addr);
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                // In the order ImageEditor.GetSelectedImageFormat reads FilterIndex.
                dialog.Filter = "JPEG Image (*.jpg)|*.jpg|Bitmap Image (*.bmp)|*.bmp|PNG Image (*.png)|*.png|" +
                    "TIFF Image (*.tif)|*.tif|GIF Image (*.gif)|*.gif";
                dialog.Title = "Save Map Image";
                try
                {
                    // Saves at scale 1, the draft size, unlike Post, which scales to the final
                    // size.
                    this.editor.SaveImage(this.owner, dialog, 1f);
                }
                catch (Exception ex)
                {
                    Helper.HandleException(this.owner, ex);
                }
            }
        }

        private void postButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The status text and the confirmation appear only if Post throws nothing.
                this.Post();
                this.owner.StatusBarText = "Map posted.  Ready.";
                IOUtility.ShowInfoDialog(this.owner, "The map was posted to the report.");
            }
            catch (Exception ex)
            {
                Helper.HandleException(this.owner, ex);
            }
        }

        /// <summary>
        /// Saves the final-size map as JPEG in TRA's private folder and sets it into the report's
        /// map slots the settings choose (that the report has), and each comparable's proximity.
        /// </summary>
        private void Post()
        {
            TraStreetConfig settings = this.owner.TraStreetSettings;
            string report = this.owner.ReportFile;
            TraToolkit tra = new TraToolkit();
            // Builds a new unique file on every post, so earlier posted images are not
            // overwritten.
            string path = IOUtility.CreateUniqueFilePath(Path.Combine(new TraSettings().PrivateDir, "map"), "jpg");
            using (Image image = this.editor.CreateImage(this.dims.DraftToFinalScale))
            using (EncoderParameters quality = new EncoderParameters(1))
            {
                // JpegCompression is passed as the GDI+ JPEG quality value, which must be a long.
                quality.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)settings.JpegCompression);
                // Picks the installed JPEG encoder by its format GUID.
                image.Save(path, Array.Find(ImageCodecInfo.GetImageEncoders(), c => c.FormatID == ImageFormat.Jpeg.Guid), quality);
            }
            // A disabled option yields a null slot, and a slot the report lacks is skipped, so
            // either image slot may go unset.
            foreach (string slot in new string[] {
                settings.PostMap ? this.owner.AppSettings.LocationMapVar : null,
                settings.PostGenericMap ? this.owner.AppSettings.GenericMapVar : null })
            {
                if (slot != null && tra.ImageIdExists(report, slot))
                {
                    tra.SetImage(report, slot, path);
                }
            }
            if (settings.PostProximities && this.coords.HasProximities)
            {
                LocResultData subject = this.coords.SubjectLoc;
                foreach (LocResultData addr in this.coords.Addresses)
                {
                    // Only comparables get a proximity, measured from the subject's coordinates
                    // and addressed by their CompIndex.
                    if (addr.AddrType == TraAddressType.TYPE_COMP)
                    {
                        tra.SetProximity(report, addr.AddrType, addr.CompIndex, addr.GetProximity(subject.Coords));
                    }
                }
            }
        }

        /// <summary>Posts, as the Post button does, and stays on the page.</summary>
        public override AbstractWizardElement GetNext()
        {
            // Reuses the button's error handling. Returning null makes the wizard stay on this
            // page.
            this.postButton_Click(this, EventArgs.Empty);
            return null;
        }

        public override void InitFocus()
        {
            // The editor is null until a map has been shown.
            this.owner.ActiveControl = this.editor;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposed only on an explicit dispose, not from the finalizer path.
                this.coords.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.sidePanel = new Panel();
            this.addressList = new ListBox();
            this.saveButton = new Button();
            this.postButton = new Button();
            this.SuspendLayout();
            this.addressList.Dock = DockStyle.Fill;
            this.addressList.IntegralHeight = false;
            this.addressList.Name = "addressList";
            this.saveButton.Dock = DockStyle.Bottom;
            this.saveButton.Name = "saveButton";
            this.saveButton.Text = "&Save Image...";
            this.saveButton.Click += new EventHandler(this.saveButton_Click);
            this.postButton.Dock = DockStyle.Bottom;
            this.postButton.Name = "postButton";
            this.postButton.Text = "&Post to Report";
            this.postButton.Click += new EventHandler(this.postButton_Click);
            this.sidePanel.Controls.Add(this.addressList);
            this.sidePanel.Controls.Add(this.saveButton);
            this.sidePanel.Controls.Add(this.postButton);
            this.sidePanel.Dock = DockStyle.Right;
            this.sidePanel.Width = 280;
            this.Controls.Add(this.sidePanel);
            this.Name = "MapControl";
            this.Size = new Size(600, 400);
            this.ResumeLayout(false);
        }
    }
}
