namespace Autodesk.HttpClient.Forma.Requests
{
    /// <summary>
    /// A null Value is written as JSON null in the move body but dropped from the rename body.
    /// </summary>
    public class DocumentAttribute
    {
        public int Id { get; }
        public string? Value { get; }

        public DocumentAttribute(int id, string? value)
        {
            Id = id;
            Value = value;
        }
    }
}
