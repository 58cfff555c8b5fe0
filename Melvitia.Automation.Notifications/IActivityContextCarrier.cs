using System.Diagnostics;

namespace Melvitia.Automation.Notifications
{
    /// <summary>Carries the root activity of an automation test, so the engine's work joins its trace.</summary>
    public interface IActivityContextCarrier
    {
        void SetRootActivityContext(ActivityContext? context);
    }
}
