/*
 * Declares an empty internal marker attribute with no members.
 */
using System;


using System.Runtime.CompilerServices;

namespace Microsoft.CodeAnalysis
{
  internal sealed class EmbeddedAttribute : Attribute
  {
  }
}
