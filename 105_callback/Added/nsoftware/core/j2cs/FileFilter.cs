namespace nsoftware.core.j2cs
{
    internal interface FileFilter
    {
        bool Accept(JavaFile file);
    }
}
