using System.Threading.Tasks;
using Melvitia.Core.SubscriptionManager;

namespace Melvitia.Core.Troubleshooting
{
    /// <summary>Shows the troubleshooting dialog, for one project or for all.</summary>
    public interface ITroubleshootingPresenter
    {
        Task ShowTroubleshootingDialogAsync(ISubscription? projectToTroubleshoot = null);
    }
}
