using System;using System.Collections.Generic;using System.Linq;using System.Text;using System.AddIn.Pipeline;
using DataSourceContracts = Melvitia.Framework.DataSource.Pipeline.DataSourceProviderContracts;
using DataSourceViews = Melvitia.AddInFramework.DataSourceProviders.ProviderViews;namespace Melvitia.AddInFramework.DataSourceProviders.ProviderAdapters{[System.CodeDom.Compiler.GeneratedCodeAttribute("PipelineBuilder", "1.0.0.0")]
public class IIconViewToContractAddInAdapter : ContractBase, DataSourceContracts.ProviderContracts.Icon.IIconContract{private DataSourceViews.V1400.IIcon _view;public IIconViewToContractAddInAdapter(DataSourceViews.V1400.IIcon view){this._view = view;}public byte[] Content{get {return this._view.Content;}}public DataSourceContracts.Common.IconFile File{get {return ProviderAdapters.IconFileAddInAdapter.ViewToContractAdapter(this._view.File);}}internal DataSourceViews.V1400.IIcon GetSourceView(){return this._view;}}
}
