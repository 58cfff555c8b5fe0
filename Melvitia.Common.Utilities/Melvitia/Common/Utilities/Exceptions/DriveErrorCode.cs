/*
 * Error codes are numbered from 1, so the enum's default value 0 matches no named member.
 */
namespace Melvitia.Common.Utilities.Exceptions
{
    public enum DriveErrorCode
    {
        Unknown = 1,
        NotProjectDescendent = 2,
        OperationNotAllowedOnProjectParent = 3,
        NotInDrive = 4
    }
}
