namespace JALVIREX.Providers.Contracts
{
    /// <summary>
    /// Marks the exception raised when a file property definition is invalid or can't be found.
    /// </summary>
    public interface IFilePropertyDefinitionException
    {
    }
}
