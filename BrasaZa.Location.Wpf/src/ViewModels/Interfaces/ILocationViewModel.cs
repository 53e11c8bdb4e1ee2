namespace BrasaZa.Location.Wpf.ViewModels.Interfaces
{
    /// <summary>
    /// The location showcase view model, as the view model and its designer declare it.
    /// </summary>
    public interface ILocationViewModel
    {
    }
}
