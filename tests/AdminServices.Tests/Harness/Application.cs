// Stand-in for WPF's System.Windows.Application (PresentationFramework, absent under Mono): the base
// class of AdminServices.App, whose Main never runs the application object.
namespace System.Windows
{
    public class Application
    {
    }
}
