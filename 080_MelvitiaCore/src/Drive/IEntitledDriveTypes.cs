namespace Melvitia.Core.Drive
{
    /// <summary>
    /// Interface that holds entitled drive types
    /// </summary>
    public interface IEntitledDriveTypes
    {
        /// <summary>
        /// Add drives to recently not entitled list
        /// </summary>
        /// <param name="driveType"></param>
        void AddToNotEntitledList(string driveType);

        /// <summary>
        /// Checks if the drive is entitled
        /// </summary>
        /// <param name="driveType"></param>
        /// <returns></returns>
        bool HasEntitlement(string driveType);

        /// <summary>
        /// Clears the list of entitled drive types
        /// </summary>
        void Clear();
    }
}
