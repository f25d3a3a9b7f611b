/*
 * Draws a compass rose with an N above it, measured at scale 1 and multiplied by Scale. Selection
 * only tints the rose's face.
 */
using System.Drawing;

namespace Branevik.Labels
{
    /// <summary>
    /// A north arrow: an "N" over a rose whose dark needle points up. At scale 1 it is 200 by
    /// 344 pixels, centred on Position.
    /// </summary>
    public class CompassLabel : AbstractLabel
    {
        private readonly Font font;

        public CompassLabel(float scale) : base(scale)
        {
            this.font = new Font(FontFamily.GenericSansSerif, 100f * scale, FontStyle.Bold, GraphicsUnit.Pixel);
        }

        protected override Rectangle HitBounds
        {
            get
            {
                return new Rectangle(this.Position.X - this.Scaled(100), this.Position.Y - this.Scaled(172),
                    this.Scaled(200), this.Scaled(344));
            }
        }

        public override void Paint(Graphics g, Brush b, Pen p)
        {
            float s = this.Scale;
            float x = this.Position.X;
            // The rose's centre sits 72 scaled pixels below Position, so its 96-pixel radius spans
            // from 24 above to 168 below. The N is centred 118 above Position, in the space left
            // above the rose.
            float y = this.Position.Y + 72 * s;
            g.FillEllipse(this.Selected ? Brushes.LightYellow : Brushes.White, x - 96 * s, y - 96 * s, 192 * s, 192 * s);
            g.DrawEllipse(p, x - 96 * s, y - 96 * s, 192 * s, 192 * s);
            // The filled triangle points up to the rose's top edge. The next triangle is only
            // outlined and points down to the bottom edge.
            g.FillPolygon(b, new PointF[] { new PointF(x, y - 96 * s), new PointF(x + 26 * s, y), new PointF(x - 26 * s, y) });
            g.DrawPolygon(p, new PointF[] { new PointF(x, y + 96 * s), new PointF(x + 26 * s, y), new PointF(x - 26 * s, y) });
            using (StringFormat f = new StringFormat())
            {
                f.Alignment = StringAlignment.Center;
                f.LineAlignment = StringAlignment.Center;
                g.DrawString("N", this.font, b, x, this.Position.Y - 118 * s, f);
            }
        }

        public override void Dispose()
        {
            this.font.Dispose();
        }
    }
}
