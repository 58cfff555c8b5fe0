namespace Melvitia.NamespaceExtension.Contracts
{
    public interface ISettingsPresenter
    {
        void ShowSettingsDialog();
    }
}
