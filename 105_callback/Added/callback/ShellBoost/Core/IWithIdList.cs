namespace callback.ShellBoost.Core
{
    /// <summary>
    /// An object that stands for a shell item through its ID list.
    /// </summary>
    public interface IWithIdList
    {
        ShellItemIdList IdList { get; }
    }
}
