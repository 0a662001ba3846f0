namespace Rallanix.Model.Entry
{
    /// <summary>
    /// An option that a picker shows and returns.
    /// </summary>
    public interface IPickerObjectSelected
    {
        string PickerDescription { get; }
        long GetSelectedId();
        string GetSelectedCode();
    }
}
