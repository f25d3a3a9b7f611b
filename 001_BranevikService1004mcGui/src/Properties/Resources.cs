using System.Drawing;

namespace Branevik.Service1004mc.Properties {
  /// <summary>
  /// The intro page's banners. The artwork is not shipped: each is a blank placeholder of the
  /// banner's size, a new bitmap on every call because the page disposes the one it gets.
  /// </summary>
  internal static class Resources {
    internal static Bitmap IxdevioBanner {
      get { return new Bitmap(112, 401); }
    }

    internal static Bitmap MarketAnalysisAppIntro {
      get { return new Bitmap(112, 401); }
    }
  }
}
