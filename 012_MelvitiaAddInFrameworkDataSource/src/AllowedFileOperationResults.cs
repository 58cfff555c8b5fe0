using System;
using System.CodeDom.Compiler;
namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500 {
[Serializable()]
[GeneratedCode("PipelineBuilder", "1.0.0.0")]
public struct AllowedFileOperationResults {
private FileOperations _acceptedOperation;
private String _reasonForDenial;
public AllowedFileOperationResults(
      FileOperations acceptedOperation,
      String reasonForDenial)
{
_acceptedOperation = acceptedOperation;
_reasonForDenial = reasonForDenial;
}
public FileOperations AcceptedOperation {
   get {
      return _acceptedOperation;
   }
   set {
      _acceptedOperation = value;
   }
}
public String ReasonForDenial {
   get {
      return _reasonForDenial;
   }
   set {
      _reasonForDenial = value;
   }
}

};
};
