using System;

using Branevik.Labels;

namespace Branevik.TraLoc.Gui
{
	/// <summary>
	/// Delgate for address selection
	/// </summary>
	public delegate void AddressSelectedDelegate(object sender, EventArgs e);

	/// <summary>
	/// Receives both the label selected before and the one now selected, so a handler can act on
	/// the change.
	/// </summary>
	public delegate void LabelSelectedEventHandler(AbstractLabel previous, AbstractLabel current);
}
