namespace IXVEVO.UserInterface.CSI.ViewModel.Interfaces
{
    /// <summary>
    /// The wizard's root view model, as CSIViewModel declares itself; nothing is called through it.
    /// </summary>
    public interface ICSIViewModel
    {
    }
}
