namespace nsoftware.core.j2cs
{
    internal interface FilenameFilter
    {
        bool Accept(JavaFile directory, string name);
    }
}
