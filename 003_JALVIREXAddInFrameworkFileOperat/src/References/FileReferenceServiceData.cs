using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.AddInFramework.FileOperationProviders.HostViews.References {
}
