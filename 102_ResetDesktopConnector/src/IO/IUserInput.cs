namespace ResetDesktopConnector.IO
{
    internal interface IUserInput
    {
        RequestedAction PromptUserForAction(Prompt prompt);
    }
}
