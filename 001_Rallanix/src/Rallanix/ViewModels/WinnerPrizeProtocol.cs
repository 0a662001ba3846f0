namespace Rallanix.ViewModels
{
    /// <summary>
    /// Implemented by the view model that shows the direct-prize winner flow.
    /// </summary>
    public interface WinnerPrizeProtocol
    {
    }
}
