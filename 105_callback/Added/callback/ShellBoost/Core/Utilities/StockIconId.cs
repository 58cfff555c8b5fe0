namespace callback.ShellBoost.Core.Utilities
{
    public enum StockIconId
    {
        DOCNOASSOC = 0,
        DOCASSOC = 1,
        APPLICATION = 2,
        FOLDER = 3,
        FOLDEROPEN = 4,
        SHIELD = 77,
    }
}
