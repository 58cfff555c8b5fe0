namespace callback.ShellBoost.Core
{
    public enum CompareIdReturnValue
    {
        LeftPrecedesRight = -1,
        LessThan = -1,
        LeftEqualsRight = 0,
        Equal = 0,
        Same = 0,
        LeftFollowsRight = 1,
        GreaterThan = 1,
        Unspecified = int.MinValue,
    }
}
