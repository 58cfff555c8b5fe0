namespace Melvitia.Common.Contracts.Interfaces;

public interface IExpectedException
{
    string ErrorSource { get; }

    string ErrorCode { get; }

    string Message { get; }
}
