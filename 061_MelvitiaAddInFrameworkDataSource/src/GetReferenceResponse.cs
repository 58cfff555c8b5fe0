using System;
using System.CodeDom.Compiler;
namespace Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400 {
[Serializable()]
[GeneratedCode("PipelineBuilder", "1.0.0.0")]
public struct GetReferenceResponse {
private Item[] _items;
private Reference[] _references;
private MissingReference[] _missingReferences;
private GetReferenceError[] _referenceErrors;
private Item[] _itemsAlreadyInTargetWorkspace;
public GetReferenceResponse(
      Item[] items,
      Reference[] references,
      MissingReference[] missingReferences,
      GetReferenceError[] referenceErrors,
      Item[] itemsAlreadyInTargetWorkspace)
{
_items = items;
_references = references;
_missingReferences = missingReferences;
_referenceErrors = referenceErrors;
_itemsAlreadyInTargetWorkspace = itemsAlreadyInTargetWorkspace;
}
public Item[] Items {
   get {
      return _items;
   }
   set {
      _items = value;
   }
}
public Reference[] References {
   get {
      return _references;
   }
   set {
      _references = value;
   }
}
public MissingReference[] MissingReferences {
   get {
      return _missingReferences;
   }
   set {
      _missingReferences = value;
   }
}
public GetReferenceError[] ReferenceErrors {
   get {
      return _referenceErrors;
   }
   set {
      _referenceErrors = value;
   }
}
public Item[] ItemsAlreadyInTargetWorkspace {
   get {
      return _itemsAlreadyInTargetWorkspace;
   }
   set {
      _itemsAlreadyInTargetWorkspace = value;
   }
}

};
};
