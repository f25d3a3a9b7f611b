namespace Branevik.Lib.Gui
{
    /// <summary>A call without arguments that returns a T, run by BusyControlThreadedRetriever.</summary>
    public delegate T ArglessGenericMethod<T>();
}
