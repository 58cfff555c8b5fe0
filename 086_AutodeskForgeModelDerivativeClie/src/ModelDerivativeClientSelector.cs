using System;
using Autodesk.Extensions;

namespace Autodesk.Forge.Model.Derivative.Client
{
    /// <summary>
    /// Uses the URN/derivativesDesignID to route to correct client
    /// </summary>
    public class ModelDerivativeClientSelector : IModelDerivativeClientSelector
    {
        /// <summary>
        /// Any regional client may be null, so one region can be configured alone; a missing one
        /// fails only when a URN routes to it.
        /// </summary>
        private readonly IModelDerivativeClientUS _clientUS;
        private readonly IModelDerivativeClientEMEA _clientEMEA;
        private readonly IModelDerivativeClientApac _clientAPAC;

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="clientUS">Client for US endpoints.</param>
        /// <param name="clientEMEA">Client for EMEA endpoints.</param>
        /// <param name="clientAPAC">Client for APAC endpoints.</param>
        public ModelDerivativeClientSelector(IModelDerivativeClientUS clientUS = null, IModelDerivativeClientEMEA clientEMEA = null, IModelDerivativeClientApac clientAPAC = null)
        {
            _clientUS = clientUS;
            _clientEMEA = clientEMEA;
            _clientAPAC = clientAPAC;
        }

        /// <summary>
        /// Chooses correct client based on a derivativesDesignId. As it would be only possible to specify
        /// a client by knowing the derivativesDesignId, we need a datacenter based choosing mechanism.
        /// To simplify the developers' lives a dynamic routing fluent interface was chosen
        /// instead of building a separate client for each derivativesDesignId.
        /// </summary>
        /// <param name="urn">The design URN.</param>
        /// <returns>The client for the datacenter of the design.</returns>
        public IModelDerivativeClient GetClient(Urn urn)
        {
            // Matching uses the current culture and ignores case, so URNs with these EMEA prefixes
            // in any casing go to the EMEA client.
            if (urn.ToString().StartsWith("urn:jalranix.wipemea", StringComparison.CurrentCultureIgnoreCase) || urn.ToString().StartsWith("urn:jalranix.wipbimemea", StringComparison.CurrentCultureIgnoreCase))
            {
                if (_clientEMEA == null)
                {
                    throw new ClientNotInitializedException("Please make sure the EMEA Client is configured correctly.");
                }
                return _clientEMEA;
            }

            // Only this prefix routes to APAC; any other URN, including an unrecognized one, falls
            // through to US.
            if (urn.ToString().StartsWith("urn:jalranix.wipprodanz", StringComparison.CurrentCultureIgnoreCase))
            {
                if (_clientAPAC == null)
                {
                    throw new ClientNotInitializedException("Please make sure the APAC Client is configured correctly.");
                }
                return _clientAPAC;
            }

            // US is the fallback for every URN not matched above, so a missing US client breaks
            // all other prefixes.
            if (_clientUS == null)
            {
                throw new ClientNotInitializedException("Please make sure the US Client is configured correctly.");
            }
            return _clientUS;
        }
    }
}
