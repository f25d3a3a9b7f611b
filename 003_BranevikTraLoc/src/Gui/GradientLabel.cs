using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Branevik.TraLoc.Gui
{
	/// <summary>
	/// Label with a horizontal gradient background.
	/// </summary>
	public class GradientLabel : Label
	{
		Color left;
		Color right;

		public GradientLabel()
		{
            LeftColor = SystemColors.ActiveCaption;
            RightColor = SystemColors.GradientActiveCaption;
            this.ForeColor = SystemColors.ActiveCaptionText;
		}

		public Color LeftColor
		{
			get { return left; }
			set
			{
				left = value;
				// Refresh repaints at once so a colour change shows immediately; setting it from
				// the constructor also repaints.
				Refresh();
			}
		}

		public Color RightColor
		{
			get { return right; }
			set
			{
				right = value;
				Refresh();
			}
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);
			// The brush spans the whole client area, so the gradient runs from LeftColor at the
			// left edge to RightColor at the right; an empty area has nothing to fill.
			if (ClientRectangle.Width == 0 || ClientRectangle.Height == 0)
			{
				return;
			}
			using (LinearGradientBrush back = new LinearGradientBrush(ClientRectangle, LeftColor, RightColor, LinearGradientMode.Horizontal))
			{
				e.Graphics.FillRectangle(back, ClientRectangle);
			}
		}
	}
}
