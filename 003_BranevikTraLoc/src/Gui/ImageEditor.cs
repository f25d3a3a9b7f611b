using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Collections;
using Branevik.Labels;
using System;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace Branevik.TraLoc.Gui
{
    /// <summary>
    /// Labels are painted in list order, so the last one in the list is drawn on top. Hit testing
    /// searches from the end so that it matches what is visible.
    /// </summary>
    public class ImageEditor : System.Windows.Forms.UserControl
    {
        private LabelSelectedEventHandler positionableSelected;
        public event LabelSelectedEventHandler PositionableSelected
        {
            add { this.positionableSelected += value; }
            remove { this.positionableSelected -= value; }
        }

        private AbstractLabel currentSelectedLabel;

        /// <summary>
        /// Gets or sets the positionable that is selected in the image.  The field 
        /// is null if no Positionable is selected.
        /// <seealso cref="M:Branevik.Labels.AbstractLabel.Selected"/>
        /// </summary>
        public AbstractLabel SelectedLabel
        {
            get
            {
                return this.currentSelectedLabel;
            }

            set
            {
                if (this.currentSelectedLabel != value)
                {
                    AbstractLabel previous = this.currentSelectedLabel;
                    if (this.currentSelectedLabel != null)
                    {
                        this.currentSelectedLabel.Selected = false;
                    }
                    this.currentSelectedLabel = value;
                    if (this.currentSelectedLabel != null)
                    {
                        this.currentSelectedLabel.Selected = true;
                        // Removing and re-adding moves the selected label to the end of the list.
                        // That puts it on top when painted and makes it the first one found by
                        // GetPositionable.
                        this.RemovePositionable(this.currentSelectedLabel);
                        this.AddPositionable(this.currentSelectedLabel);
                    }
                    if (this.positionableSelected != null)
                    {
                        // Handlers receive the previous and the new selection, and either one may
                        // be null.
                        this.positionableSelected.Invoke(previous, this.SelectedLabel);
                    }
                }
            }
        }

        private readonly bool disposeImage;
        private readonly Queue<Region> invalidatedRegions;
        private readonly List<AbstractLabel> labels;
        private readonly Timer refreshTimer;

        private PictureBox imageBox;
        public Point LastMousePosition;
        private System.ComponentModel.Container components;
        private Image currentImage;

        public PictureBox ImageBoundingBox
        {
            get
            {
                return this.imageBox;
            }
        }

        /// <summary>
        /// Gets or sets the currently displayed image.
        /// </summary>
        public Image Image
        {
            get
            {
                return this.currentImage;
            }
            set
            {
                // When disposeImage is set, this control owns the images it is given and disposes
                // the replaced one in the finally block.
                Image current = null;
                try
                {
                    current = this.currentImage;
                    this.Invalidate(true);
                    this.currentImage = value;
                    if (this.currentImage != null)
                    {
                        // RefreshCompass reads this.Image, so it must run after currentImage has
                        // been assigned.
                        this.ImageBoundingBox.Size = this.currentImage.Size;
                        this.RefreshCompass();
                    }
                    else
                    {
                        // A null image leaves a 1x1 picture box, so nothing is left to scroll.
                        this.ImageBoundingBox.Size = new Size(1, 1);
                    }
                    this.ImageBoundingBox.Image = this.currentImage;
                    this.Invalidate(true);
                }
                finally
                {
                    if (this.disposeImage)
                    {
                        if (current != null)
                        {
                            current.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns a point consisting of this user control's offset into
        /// the clipping region of its parent.
        /// </summary>
        /// <returns>A point containing the location of the NCAT_Gui's ImageEditor control
        /// into the clipping region of the current NCAT_Gui.</returns>
        public Point GetMidClientPoint()
        {
            int x = 0, y = 0;
            // When the image is wider than the visible area, this adds the scroll offset to half
            // the client width. With a 400-pixel client scrolled 300 pixels into a 1000-pixel
            // image, DisplayRectangle.X is -300 and x is 200 + 300 = 500.
            if (this.ClientRectangle.Width < this.ImageBoundingBox.ClientRectangle.Width)
            {
                int scrollX = -1 * this.DisplayRectangle.X;
                x = this.ClientRectangle.Width / 2;
                x += scrollX;
            }
            else
            {
                x = this.ImageBoundingBox.ClientRectangle.Width / 2;
            }

            if (this.ClientRectangle.Height < this.ImageBoundingBox.ClientRectangle.Height)
            {
                int scrollY = -1 * this.DisplayRectangle.Y;
                y = this.ClientRectangle.Height / 2;
                y += scrollY;
            }
            else
            {
                y = this.ImageBoundingBox.ClientRectangle.Height / 2;
            }
            return new Point(x, y);
        }

        private void RefreshCompass()
        {
            this.RemoveCompass();
            this.AddCompass();
        }

        private void AddCompass()
        {
            this.ImageBoundingBox.Size = new Size(this.Image.Width, this.Image.Height);
            CompassLabel cl = new CompassLabel(.25f);
            // Places the compass 25 pixels from the right edge and 43 from the bottom, so an
            // 800x600 image gives (775, 557).
            cl.Position = new Point(this.Image.Width - 25, this.Image.Height - 43);
            this.AddPositionable(cl);
        }

        private void RemoveCompass()
        {
            // Only the first compass is removed. The break leaves the foreach before the
            // enumerator notices the list has changed.
            foreach (AbstractLabel label in this.labels)
            {
                if (this.IsCompass(label))
                {
                    try
                    {
                        this.RemovePositionable(label);
                        break;
                    }
                    finally
                    {
                        // The removed compass is disposed even if RemovePositionable throws.
                        label.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Returns true if the positionable is compass.
        /// </summary>
        /// <param name="p">The positionable to check.</param>
        /// <returns>true if the positionabl eis a compass.</returns>
        public bool IsCompass(AbstractLabel p)
        {
            return p is CompassLabel;
        }

        /// <summary>
        /// Returns true if the specified point is inside any positionable in 
        /// this image editor.
        /// </summary>
        /// <param name="p">The point to test for.</param>
        /// <returns>true if the point is inside any positionable.</returns>
        public bool InsidePositionable(Point p)
        {
            return this.GetPositionable(p) != null;
        }

        /// <summary>
        /// Returns the first positionable that contains the specified point.
        /// <seealso cref="M:Branevik.Labels.AbstractLabel.ContainsPoint(Point)"/>
        /// </summary>
        /// <param name="p">The point to test for.</param>
        /// <returns>The first positionable containing the specified point or null if no 
        /// positionables contain the point.</returns>
        public AbstractLabel GetPositionable(Point p)
        {
            // Searches from the end so the topmost label wins where labels overlap.
            for (int i = this.labels.Count - 1; i >= 0; i--)
            {
                AbstractLabel label = this.labels[i];
                if (label.ContainsPoint(p))
                {
                    return label;
                }
            }

            return null;
        }

        private ImageEditor() : this(null, false)
        {
        }

        public ImageEditor(Image img, bool disposeImage)
        {
            this.InitializeComponent();

            this.disposeImage = disposeImage;
            // Both collections must exist before the Image setter runs, because it adds a compass
            // label.
            this.labels = new System.Collections.Generic.List<AbstractLabel>(101);
            this.LastMousePosition = new Point(0, 0);
            this.invalidatedRegions = new Queue<Region>(101);
            try
            {
                // The timer must be created before this.Image is set. Adding the compass
                // invalidates immediately, and that calls SyncInvalidate, which stops the timer.
                this.refreshTimer = new System.Windows.Forms.Timer();
                this.Dock = DockStyle.Fill;
                this.Image = img;
                this.imageBox.AllowDrop = true;
                // Delayed invalidations are flushed in a single pass, about 15 ms after
                // StartDelayedRefresh.
                this.refreshTimer.Interval = 15;
                this.refreshTimer.Tick += new EventHandler(refreshTimer_Tick);
            }
            catch (Exception)
            {
                // If construction fails, the timer is disposed before the exception propagates.
                if (this.refreshTimer != null)
                {
                    this.refreshTimer.Dispose();
                }
                throw;
            }
        }

        private void refreshTimer_Tick(object sender, EventArgs e)
        {
            this.SyncInvalidate();
        }

        private void SyncInvalidate()
        {
            // Stopping first makes each StartDelayedRefresh produce exactly one flush.
            this.refreshTimer.Stop();
            if (this.SelectedLabel != null)
            {
                // While a label is selected, each flush nudges the scroll position toward the last
                // mouse position.
                this.ScrollPositionIntoView(this.LastMousePosition);
            }
            while (this.invalidatedRegions.Count > 0)
            {
                // Queued regions belong to the queue, and each one is disposed once it has been
                // invalidated.
                using (Region r = this.invalidatedRegions.Dequeue())
                {
                    this.ImageBoundingBox.Invalidate(r);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.refreshTimer != null)
                {
                    this.refreshTimer.Stop();
                    this.refreshTimer.Dispose();
                }
                if (this.labels != null)
                {
                    foreach (AbstractLabel p in this.labels)
                    {
                        p.Dispose();
                    }
                }
                if (this.invalidatedRegions != null)
                {
                    // Regions still waiting in the queue are disposed here.
                    foreach (Region r in this.invalidatedRegions)
                    {
                        r.Dispose();
                    }
                }
                if (this.disposeImage)
                {
                    if (this.Image != null)
                    {
                        this.Image.Dispose();
                    }
                }
                if(this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Code generated by the designer.

        private void InitializeComponent()
        {
            this.imageBox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.imageBox)).BeginInit();
            this.SuspendLayout();
            // 
            // imageBox
            // 
            this.imageBox.BackColor = System.Drawing.Color.White;
			this.imageBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.imageBox.Location = new System.Drawing.Point(0, 0);
            this.imageBox.Name = "imageBox";
            this.imageBox.Size = new System.Drawing.Size(208, 248);
            this.imageBox.TabIndex = 0;
            this.imageBox.TabStop = false;
            this.imageBox.Paint += new System.Windows.Forms.PaintEventHandler(this.imageBox_Paint);
            // 
            // ImageEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.ControlDark;
            this.Controls.Add(this.imageBox);
            this.DoubleBuffered = true;
            this.Name = "ImageEditor";
            this.Size = new System.Drawing.Size(256, 288);
            ((System.ComponentModel.ISupportInitialize)(this.imageBox)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private void imageBox_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // The PictureBox already draws its own Image, so on-screen painting adds only the
            // labels.
            this.PaintToGraphicsHelper(e.Graphics, false);
        }

        /// <summary>
        /// Paints the image from the control to the specified graphics object.
        /// </summary>
        /// <param name="g"></param>
        public void PaintToGraphics(Graphics g)
        {
            // Exported images have no PictureBox behind them, so the image is drawn first and the
            // labels go on top.
            this.PaintToGraphicsHelper(g, true);
        }

        public void PaintToGraphicsHelper(
            Graphics g,
            bool paintImageToGraphics)
        {
            // The container restores the caller's smoothing, interpolation and text settings when
            // painting ends.
            GraphicsContainer gContainer = g.BeginContainer();

            try
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.InterpolationMode = InterpolationMode.Bicubic;
                g.TextRenderingHint = System.Drawing.Text.
                            TextRenderingHint.ClearTypeGridFit;

                // For label position copy.
                g.CompositingQuality = CompositingQuality.HighQuality;
				
                if (paintImageToGraphics && (this.Image != null))
                {
                    g.DrawImage(this.Image, new Point(0, 0));
                }
                using (SolidBrush b = new SolidBrush(Color.Black))
                {
                    using (Pen p = new Pen(Color.Black))
                    {
                        // All labels share one black brush and pen. Null entries are skipped.
                        foreach (AbstractLabel l in this.labels)
                        {
                            if (l != null)
                            {
                                l.Paint(g, b, p);
                            }
                        }
                    }
                }
            }
            finally
            {
                g.EndContainer(gContainer);
            }
        }

        private void CreateImageHelper(Graphics g, float scale)
        {
            GraphicsContainer c = g.BeginContainer();
            try
            {
                // The scale applies only inside this container, so the caller's Graphics is left
                // unchanged.
                g.ScaleTransform(scale, scale, MatrixOrder.Append);
                this.PaintToGraphics(g);
            }
            finally
            {
                g.EndContainer(c);
            }
        }

        /// <summary>
        /// Creates an image this image editor's contents.
        /// </summary>
        /// <remarks>You should close and dispose of this image once you're done with it 
        /// to avoid memory leaks.</remarks>
        /// <param name="scale">The scale to use when creating the image.</param>
        /// <returns>The image.</returns>
        public Image CreateImage(float scale)
        {
            double s = System.Convert.ToDouble(scale);
            // Sizes are rounded up. A 801-pixel width at scale 1.5 gives 1201.5, which becomes
            // 1202.
            int w = System.Convert.ToInt32(System.Math.Ceiling(this.ImageBoundingBox.Width * s));
            int h = System.Convert.ToInt32(System.Math.Ceiling(this.ImageBoundingBox.Height * s));
            Bitmap b = null;
            // Selection is cleared during rendering so the export does not show it. Restoring it
            // fires PositionableSelected again and moves that label to the top.
            AbstractLabel current = this.SelectedLabel;
            try
            {
                this.SelectedLabel = null;
                b = new Bitmap(w, h);
                using (Graphics g = Graphics.FromImage(b))
                {
                    this.CreateImageHelper(g, scale);
                }
                // The caller owns the returned bitmap. If rendering fails, the bitmap is disposed
                // here instead.
                return b;
            }
            catch (System.Exception)
            {
                if (b != null)
                {
                    b.Dispose();
                }
                throw;
            }
            finally
            {
                this.SelectedLabel = current;
            }
        }

        /// <summary>
        /// Saves this image editor's current displayed image and displays a save image
        /// dialog to the user.
        /// </summary>
        /// <param name="parentForm">The parent form on which to display the save image
        /// dialog.</param>
        /// <param name="saveImageDialog">The save image dialog to use.</param>
        /// <param name="scale">The scale to use when creating the image. I.e. the standard
        /// input is 1.0, setting scale to 2 would create an image which is twice as big as
        /// standard displayed one.</param>
        public void SaveImage(Form parentForm, SaveFileDialog saveImageDialog, float scale)
        {
            // Nothing happens unless the user confirms the dialog.
            if (saveImageDialog.ShowDialog(parentForm) == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    if (parentForm != null)
                    {
                        parentForm.Cursor = Cursors.WaitCursor;
                    }
                    string filepath = saveImageDialog.FileName;
                    using (Image img = this.CreateImage(scale))
                    {
                        ImageFormat format = this.GetSelectedImageFormat(saveImageDialog);
                        img.Save(filepath, format);
                    }
                }
                finally
                {
                    // The wait cursor is reset even if creating or saving the image throws.
                    if (parentForm != null)
                    {
                        parentForm.Cursor = Cursors.Default;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the selected image format from the specified SaveFileDialog.
        /// </summary>
        /// <param name="saveImageDialog">The save image dialog from which
        /// to retrieve the file format.</param>
        /// <returns>The ImageFormat value corresponding to the file extension
        /// used in the save image dialog's file name.</returns>
        private ImageFormat GetSelectedImageFormat(SaveFileDialog saveImageDialog)
        {
            string name = saveImageDialog.FileName.ToLowerInvariant();
            // Lower-cased, so a name ending in ".JPG" is saved as JPEG too.
            if (name.EndsWith(".jpg") || name.EndsWith(".jpeg") ||
                name.EndsWith(".jpe") || name.EndsWith(".jfif"))
            {
                return ImageFormat.Jpeg;
            }
            else if (name.EndsWith(".bmp"))
            {
                return ImageFormat.Bmp;
            }
            else if (name.EndsWith(".png"))
            {
                return ImageFormat.Png;
            }
            else if (name.EndsWith(".tiff") || name.EndsWith(".tif"))
            {
                return ImageFormat.Tiff;
            }
            else if (name.EndsWith(".gif"))
            {
                return ImageFormat.Gif;
            }
            else
            {
                // FilterIndex starts at 1, and these cases assume the dialog's filters are listed
                // in this order.
                switch (saveImageDialog.FilterIndex)
                {
                    case 1:
                        return ImageFormat.Jpeg;
                    case 2:
                        return ImageFormat.Bmp;
                    case 3:
                        return ImageFormat.Png;
                    case 4:
                        return ImageFormat.Tiff;
                    case 5:
                        return ImageFormat.Gif;
                }
            }
            // An unrecognised extension with an unmatched filter index is saved as JPEG.
            return ImageFormat.Jpeg;
        }

        /// <summary>
        /// Returns whether the specified point is inside the current image editor's
        /// PictureBox control.
        /// </summary>
        /// <param name="p">The point to check.</param>
        /// <returns>True if and only if the point is within the client area of
        /// the image editor's PictureBox control.</returns>
        public bool PointWithinPictureBox(Point p)
        {
            return this.PointWithinControlClientArea(this.ImageBoundingBox, p);
        }

        public bool PointWithinImageEditor(Point p)
        {
            return this.PointWithinControlClientArea(this, p);
        }

        private bool PointWithinControlClientArea(Control ctrl, Point p)
        {
            // The point must be in the client coordinates of ctrl. The region is disposed after
            // the test.
            using (Region r = new Region(ctrl.ClientRectangle))
            {
                return r.IsVisible(p);
            }
        }

        /// <summary>
        /// Scrolls the current position in the image editor's scrolling area to
        /// bring the specified point (where the point is in the coordinate system
        /// of the image editor's PictureBox control) into view.
        /// 
        /// This automatically scrolls in a 5-pixel increment to facilitate clearly
        /// visible scrolling transitions.
        /// </summary>
        /// <param name="p"></param>
        public void ScrollPositionIntoView(Point p)
        {
            int pX = p.X;
            int pY = p.Y;
            // DisplayRectangle is negative when scrolled, while AutoScrollPosition is set with
            // positive values. Negating the offset converts one to the other.
            int x = -1 * this.DisplayRectangle.X;
            int y = -1 * this.DisplayRectangle.Y;
            int xMax = x + this.ClientRectangle.Width;
            int yMax = y + this.ClientRectangle.Height;

            // limited by image editor
            int nX = x;
            int nY = y;
            // Each call moves at most 5 pixels per axis. If the visible x range is 300 to 700 and
            // the point is at 720, the scroll position becomes 305.
            if (pX < x)
            {
                nX -= 5;
            }
            else if (pX > xMax)
            {
                nX += 5;
            }
            if (pY < y)
            {
                nY -= 5;
            }
            else if (pY > yMax)
            {
                nY += 5;
            }

            this.AutoScrollPosition = new Point(nX, nY);
        }

        /// <summary>
        /// Places the specified Positionable in the picture box at the specified location
        /// and updates all overlapping positionables.
        /// <seealso cref="M:Branevik.TraLoc.Gui.ImageEditor.AddPositionable(Branevik.Labels.AbstractLabel)"/>
        /// </summary>
        /// <param name="element">The positionable to place in the picture box.</param>
        /// <param name="clientPoint">The point at which the positionable should be
        /// centered.</param>
        public void PlacePositionable(AbstractLabel element, Point clientPoint)
        {
            this.PlacePositionable(element, clientPoint, false);
        }

        /// <summary>
        /// Places the specified Positionable in the picture box at the specified location.
        /// <seealso cref="M:Branevik.TraLoc.Gui.ImageEditor.AddPositionable(Branevik.Labels.AbstractLabel)"/>
        /// </summary>
        /// <param name="element">The positionable to place in the picture box.</param>
        /// <param name="clientPoint">The point at which the positionable should be
        /// centered.</param>
        /// <param name="delayedInvalidate">Whether or not to delay invalidation of the
        /// graphics contents in the current positionable's area.</param>
        public void PlacePositionable(
            AbstractLabel element,
            Point clientPoint,
            bool delayedInvalidate)
        {
            // The old area is invalidated before the move and the new area after it, so no trace
            // of the label is left behind.
            this.InvalidatePositionableArea(element, delayedInvalidate);
            DetailsLabel d = element as DetailsLabel;
            if (d != null)
            {
                // For a DetailsLabel, only LabelPosition is moved, not Position.
                d.LabelPosition = clientPoint;
            }
            else
            {
                element.Position = clientPoint;
            }
            this.InvalidatePositionableArea(element, delayedInvalidate);
        }

        /// <summary>
        /// Marks the current positionable's area as invalidated after estimating the 
        /// positionable's current area.
        /// </summary>
        /// <param name="element">The positionable whose area is to be invalidated.</param>
        public void InvalidatePositionableArea(AbstractLabel element)
        {
            this.InvalidatePositionableArea(element, false);
        }

        /// <summary>
        /// Marks the current positionable's area as invalidated after estimating the 
        /// positionable's current area.
        /// </summary>
        /// <param name="element">The positionable whose area is to be invalidated.</param>
        /// <param name="delayInvalidate">Whether or not to delay invalidating the
        /// graphics area for the positionable.</param>
        public void InvalidatePositionableArea(AbstractLabel element, bool delayInvalidate)
        {
            Region r = null;
            try
            {
                r = element.GetClippingRegion();
                if (delayInvalidate)
                {
                    // The queue now owns the region, which is disposed in SyncInvalidate or in
                    // Dispose.
                    this.invalidatedRegions.Enqueue(r);
                }
                else
                {
                    this.ImageBoundingBox.Invalidate(r);
                    r.Dispose();
                    // An immediate invalidation also flushes any queued regions and stops a
                    // pending delayed refresh.
                    this.SyncInvalidate();
                }
            }
            catch (System.Exception)
            {
                if (r != null)
                {
                    r.Dispose();
                }
                throw;
            }
        }

        /// <summary>
        /// Adds the specified positionable to the picture box.
        /// 
        /// The positionable will appear in the picture box immediately, on top of any 
        /// overlapping positionables (if it overlaps any other positionables).
        /// </summary>
        /// <param name="element">The Positionable to add to the picture box.</param>
        public void AddPositionable(AbstractLabel element)
        {
            this.AddPositionable(element, false);
        }

        public void AddPositionable(AbstractLabel element, bool delayedInvalidate)
        {
            // Null and duplicate labels are rejected. New labels go to the end of the list, which
            // puts them on top.
            if (element == null)
            {
                throw new System.ArgumentException("A Positionable label can not be null.");
            }
            else if (this.ContainsPositionable(element))
            {
                throw new System.ArgumentException("The specified Positionable has already been added.");
            }
            this.labels.Add(element);
            this.InvalidatePositionableArea(element, delayedInvalidate);
        }

        /// <summary>
        /// Removes the specified positionable from the picture box.  
        /// 
        /// If the specified positionable is not in the picture box an exception
        /// will be thrown.  <see cref="M:Branevik.TraLoc.Gui.ImageEditor.ContainsPositionable(Branevik.Labels.AbstractLabel)"/>
        /// can be used to check whether or not a positionable is in the image editor.
        /// </summary>
        /// <param name="element">The positionable to remove from the picture box.</param>
        public void RemovePositionable(AbstractLabel element)
        {
            this.RemovePositionable(element, false);
        }

        public void RemovePositionable(AbstractLabel element, bool delayedInvalidate)
        {
            if (this.ContainsPositionable(element))
            {
                // The area is invalidated while the label is still listed, so its last drawn area
                // gets repainted.
                this.InvalidatePositionableArea(element, delayedInvalidate);
                this.labels.Remove(element);
            }
            else
            {
                // Removing a label that is not present throws, so callers must check with
                // ContainsPositionable first.
                throw new System.ArgumentException("The specified Positionable could not be removed.");
            }
        }

        /// <summary>
        /// Returns whether this ImageEditor contains the specified positionable.
        /// </summary>
        /// <param name="element">The positionable to test for.</param>
        /// <returns>true if the positionable is in this image editor.</returns>
        public bool ContainsPositionable(AbstractLabel element)
        {
            return this.labels.Contains(element);
        }

        /// <summary>
        /// Starts a delayed refresh in this control.
        /// </summary>
        public void StartDelayedRefresh()
        {
            // Queued regions are only painted once the timer ticks.
            this.refreshTimer.Start();
        }
    }
}
