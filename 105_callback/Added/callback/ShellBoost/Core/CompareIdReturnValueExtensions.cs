namespace callback.ShellBoost.Core
{
    public static class CompareIdReturnValueExtensions
    {
        /// <summary>
        /// Turns the sign of a comparison result (as IComparer gives it) into the shell's value:
        /// below zero the left item comes first, above zero it comes after, zero is equal.
        /// </summary>
        public static CompareIdReturnValue ToCompareIdReturnValue(this int comparison)
        {
            if (comparison < 0)
            {
                return CompareIdReturnValue.LeftPrecedesRight;
            }

            return comparison > 0 ? CompareIdReturnValue.LeftFollowsRight : CompareIdReturnValue.LeftEqualsRight;
        }
    }
}
