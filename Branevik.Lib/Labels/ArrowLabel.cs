/*
 * Draws a filled arrow from fixed scale-1 measurements multiplied by Scale, and uses its bounding
 * box as the hit area. A selected arrow is filled red instead of with the given brush.
 */
using System.Drawing;

namespace Branevik.Labels
{
    /// <summary>
    /// A downward arrow whose tip is at Position.
    /// </summary>
    public class ArrowLabel : AbstractLabel
    {
        /// <summary>The height of the arrow at scale 1.</summary>
        public const float Length = 28f;

        public ArrowLabel(float scale) : base(scale)
        {
        }

        protected override Rectangle HitBounds
        {
            get
            {
                int w = this.Scaled(7);
                int h = this.Scaled(Length);
                // Covers the head's half-width of 7 on each side and the full length above the
                // tip, plus one extra row so the tip's own row is inside.
                return new Rectangle(this.Position.X - w, this.Position.Y - h, 2 * w, h + 1);
            }
        }

        public override void Paint(Graphics g, Brush b, Pen p)
        {
            float s = this.Scale;
            float x = this.Position.X;
            float y = this.Position.Y;
            PointF[] arrow =
            {
                new PointF(x, y), new PointF(x + 7 * s, y - 12 * s), new PointF(x + 2 * s, y - 12 * s),
                new PointF(x + 2 * s, y - Length * s), new PointF(x - 2 * s, y - Length * s),
                new PointF(x - 2 * s, y - 12 * s), new PointF(x - 7 * s, y - 12 * s)
            };
            g.FillPolygon(this.Selected ? Brushes.Red : b, arrow);
        }
    }
}
