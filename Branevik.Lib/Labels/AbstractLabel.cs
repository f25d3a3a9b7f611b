using System;
using System.Drawing;

namespace Branevik.Labels
{
    /// <summary>
    /// A mark painted over a map image that the user can select and move. Coordinates are the
    /// image's pixels; a scaled Graphics scales the whole label.
    /// </summary>
    public abstract class AbstractLabel : IDisposable
    {
        /// <summary>The size factor of the label's drawing.</summary>
        protected readonly float Scale;

        protected AbstractLabel(float scale)
        {
            this.Scale = scale;
        }

        /// <summary>A selected label is drawn highlighted.</summary>
        public bool Selected { get; set; }

        /// <summary>The point the label stands for.</summary>
        public virtual Point Position { get; set; }

        /// <summary>The area in which the mouse grabs the label.</summary>
        protected abstract Rectangle HitBounds { get; }

        /// <summary>The area the label paints.</summary>
        protected virtual Rectangle PaintBounds
        {
            get { return this.HitBounds; }
        }

        public bool ContainsPoint(Point p)
        {
            return this.HitBounds.Contains(p);
        }

        /// <summary>
        /// The area to repaint when the label changes; the caller disposes it. It is widened by
        /// a few pixels for antialiased edges and the selection frame.
        /// </summary>
        public Region GetClippingRegion()
        {
            Rectangle r = this.PaintBounds;
            r.Inflate(4, 4);
            return new Region(r);
        }

        public abstract void Paint(Graphics g, Brush b, Pen p);

        public virtual void Dispose()
        {
        }

        protected int Scaled(float value)
        {
            return (int)Math.Ceiling(value * this.Scale);
        }
    }
}
