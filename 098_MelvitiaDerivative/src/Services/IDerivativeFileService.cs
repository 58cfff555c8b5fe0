namespace Melvitia.Derivative.Services
{
    public interface IDerivativeFileService
    {
        string GetTargetSubdirectory(string outputPath);

        (string directory, string fileName) ExtractPathComponents(string path);
    }
}
