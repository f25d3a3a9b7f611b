/*
 * Holds map pixel sizes: three fixed quality widths, a settable final and draft width, and heights
 * derived from each width by one fixed ratio.
 */
using System;

namespace Branevik.TraLoc {
	public class MapDimConfig {
		public readonly int LowQualityMapWidth;
		public readonly int MediumQualityMapWidth;
		public readonly int HighQualityMapWidth;

		private const float MapHeightToWidthRatio = 1.5189346f;

		public int FinalMapWidth;
		private int draftWidth;

		public int FinalMapHeight {
			get {
				return CalculateMapHeight(FinalMapWidth);
			}
		}

		public int DraftMapWidth {
			get {
				return this.draftWidth;
			}
			set {
				draftWidth = value;
			}
		}

		public int DraftMapHeight {
			get {
				return CalculateMapHeight(DraftMapWidth);
			}
		}

		public static int CalculateMapHeight(int width) {
			// Rounds up, so 800 gives 800 × 1.5189346 = 1215.15, which becomes 1216.
			return Convert.ToInt32( Math.Ceiling(  width * MapHeightToWidthRatio ) );
		}

		public float DraftToFinalScale {
			get {
				// Defaults give 1024 / 800 = 1.28; a draft width of zero gives float infinity, not
				// an exception.
				return Convert.ToSingle(FinalMapWidth) / Convert.ToSingle(draftWidth);
			}
		}

		public MapDimConfig() {
			this.LowQualityMapWidth = 512;
			this.MediumQualityMapWidth = 640;
			this.HighQualityMapWidth = 800;
			draftWidth = HighQualityMapWidth;

			this.FinalMapWidth = 1024;
		}

	}
}
