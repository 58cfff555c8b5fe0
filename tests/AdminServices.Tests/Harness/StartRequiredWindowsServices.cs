// Stand-in for the AdminServices dialog window (WPF): nobody answers it here, so it reports that the
// user declined, as closing the window does.
namespace AdminServices
{
    public class StartRequiredWindowsServices
    {
        public StartRequiredWindowsServices(string hostProcessDisplayName, string message, bool exitOnly)
        {
        }

        public bool? ShowDialog() => false;
    }
}
