using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

namespace JALVIREX.AddInFramework.FileOperationProviders.HostViews.References {
}
