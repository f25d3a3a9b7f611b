/*
 * Draws a text label whose box size is fixed once, at construction, from the measured text. Paint
 * and hit testing both place that box around BoxCenter, which a subclass may move away from
 * Position.
 */
using System;
using System.Drawing;

namespace Branevik.Labels
{
    /// <summary>
    /// Text in a framed box centred on Position.
    /// </summary>
    public class TextLabel : AbstractLabel
    {
        private readonly string text;
        private readonly Font font;

        /// <summary>The size of the box, text and margins.</summary>
        public readonly Size BoxSize;

        public TextLabel(string text, float scale) : base(scale)
        {
            this.text = text;
            this.font = new Font(FontFamily.GenericSansSerif, 12f * scale, FontStyle.Bold, GraphicsUnit.Pixel);
            // No target Graphics exists yet, so a throwaway 1-by-1 bitmap supplies one just for
            // measuring.
            using (Bitmap bm = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bm))
            {
                SizeF s = g.MeasureString(text, this.font);
                // The extra 8 and 6 are margins of 4 and 3 on each side, the same offsets Paint
                // uses to place the text.
                this.BoxSize = new Size((int)Math.Ceiling(s.Width) + this.Scaled(8), (int)Math.Ceiling(s.Height) + this.Scaled(6));
            }
        }

        /// <summary>The centre of the box.</summary>
        protected virtual Point BoxCenter
        {
            get { return this.Position; }
        }

        protected override Rectangle HitBounds
        {
            get
            {
                Point c = this.BoxCenter;
                // Halving uses integer division, so an odd width of 51 puts the left edge 25 left
                // of centre and the extra pixel on the right.
                return new Rectangle(c.X - this.BoxSize.Width / 2, c.Y - this.BoxSize.Height / 2, this.BoxSize.Width, this.BoxSize.Height);
            }
        }

        public override void Paint(Graphics g, Brush b, Pen p)
        {
            Rectangle box = this.HitBounds;
            g.FillRectangle(this.Selected ? Brushes.LightYellow : Brushes.White, box);
            using (Pen frame = new Pen(p.Color, this.Selected ? 3f : 1f))
            {
                g.DrawRectangle(frame, box);
            }
            g.DrawString(this.text, this.font, b, box.X + this.Scaled(4), box.Y + this.Scaled(3));
        }

        public override void Dispose()
        {
            this.font.Dispose();
        }
    }
}
