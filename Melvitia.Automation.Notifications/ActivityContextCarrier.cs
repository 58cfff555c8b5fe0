using System.Diagnostics;

namespace Melvitia.Automation.Notifications
{
    /// <summary>Keeps the root activity of the automation test that is running, or none.</summary>
    public sealed class ActivityContextCarrier : IActivityContextCarrier
    {
        private ActivityContext? _rootActivityContext;

        public void SetRootActivityContext(ActivityContext? context) => _rootActivityContext = context;
    }
}
