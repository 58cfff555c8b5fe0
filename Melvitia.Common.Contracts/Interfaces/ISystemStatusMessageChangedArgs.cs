namespace Melvitia.Common.Contracts.Interfaces;

public interface ISystemStatusMessageChangedArgs
{

}
