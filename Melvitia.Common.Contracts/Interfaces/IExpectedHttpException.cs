using System.Runtime.Serialization;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IExpectedHttpException
{

}
