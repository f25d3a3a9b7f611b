using Branevik.Service1004mc.WebService;

namespace Branevik.Service1004mc.Gui {
  /// <summary>
  /// One entry of the MLS provider list; it is listed by its full name. The state and web site
  /// are not shown.
  /// </summary>
  public class MlsDirectoryItem {
    private readonly string mlsFullName;
    private readonly string mlsName;

    public string MlsName {
      get { return mlsName; }
    }

    public string MlsFullName {
      get { return mlsFullName; }
    }

    public override string ToString() {
      return mlsFullName;
    }

    public MlsDirectoryItem(clsMlsDirectoryArrayItem item)
      : this(item.state, item.mls_full_name, item.mls_name, item.website) {
    }

    public MlsDirectoryItem(string state, string mlsFullName, string mlsName, string website) {
      this.mlsFullName = mlsFullName ?? "";
      this.mlsName = mlsName ?? "";
    }
  }
}
