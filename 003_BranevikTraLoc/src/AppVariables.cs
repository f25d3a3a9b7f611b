using System.Windows.Forms;
using Branevik.Lib.Gui;
using Branevik.TraOleNet;

namespace Branevik.TraLoc
{
	#region AppVariables common base class

	/// <summary>
	/// A derived class of Branevik.Lib.Gui.AppVariablesBase that
	/// adds application-specific variables.
	/// </summary>
	public class AppVariables: AppVariablesBase
	{
		public string LocationMapVar {
			get {
				// A TraOleNet variable.
				return "MAP_LOCATION";
			}
		}

		public string GenericMapVar {
			get {
				// Our one special case result map.
				return "MAP_GENERAL_1";
			}
		}

		public string HelpFile {
			get {
				// Resolved against the executable's folder, so the help file must sit in a help
				// subfolder beside it.
				return Application.StartupPath + @"\help\helpfile.htm";
			}
		}

		/// <summary>
		/// Passes a year range string and a float value to the base class.
		/// </summary>
		public AppVariables():base("2006 - 2008", 4f) { 
		}
	}

	#endregion App variables
}
