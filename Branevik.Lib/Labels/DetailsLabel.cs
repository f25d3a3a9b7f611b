using System.Drawing;

namespace Branevik.Labels
{
    /// <summary>
    /// A text box that may be moved away from its point (Position) and stays joined to it by a
    /// leader line. Moving the label moves LabelPosition only.
    /// </summary>
    public class DetailsLabel : TextLabel
    {
        /// <summary>The centre of the text box.</summary>
        public Point LabelPosition;

        public DetailsLabel(string text, float scale) : base(text, scale)
        {
        }

        protected override Point BoxCenter
        {
            get { return this.LabelPosition; }
        }

        protected override Rectangle PaintBounds
        {
            get { return Rectangle.Union(this.HitBounds, new Rectangle(this.Position, new Size(1, 1))); }
        }

        public override void Paint(Graphics g, Brush b, Pen p)
        {
            g.DrawLine(p, this.Position, this.LabelPosition);
            base.Paint(g, b, p);
        }
    }
}
