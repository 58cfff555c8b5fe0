namespace Melvitia.Core.Drive.Menus
{
    /// <summary>
    /// Represents the unique menu facilitator ids of all of the menu facilitators MelviTia supports.
    /// </summary>
    public enum MenuFacilitatorId
    {
        //Update TetherMenuIdentifiers_FacilitatorIds map in TF when deleting OR modifying the set of supported facilitator ids here...
        ProcessViewable,
        /// <summary>
        /// The members have no explicit values, so their numbers follow declaration order and shift
        /// if members are inserted or reordered.
        /// </summary>
        ViewOnline,
        CopyWebLink,
        LockUnlock,
        Troubleshoot,
        NamingValidator,
        UploadReferences,
        UploadReferencesForDrop,
        DataPanel,
    }
}
