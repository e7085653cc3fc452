namespace IXVEVO.App.PostInstall.WPFUI.ViewModels.Interfaces
{
    /// <summary>
    /// The services the shell and the post install page are registered under; both raise change
    /// notifications through NotifyExpressions.
    /// </summary>
    public interface IShellViewModel : INotifyOfPropertyChanges
    {
    }

    public interface IPostInstallViewModel : INotifyOfPropertyChanges
    {
    }

    public interface ILocSwitcherViewModel
    {
    }
}
