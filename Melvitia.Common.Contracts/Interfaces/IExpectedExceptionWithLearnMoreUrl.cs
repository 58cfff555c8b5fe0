namespace Melvitia.Common.Contracts.Interfaces;

public interface IExpectedExceptionWithLearnMoreUrl
{
    string LearnMoreUrl { get; }
}
