/*
 * Holds an attribute's type, optional length limits, default value and optional options list.
 */
using System.Collections.Generic;

namespace Autodesk.HttpClient.Forma.Responses;

public record AttributeConstraint(string Type, int? MaxLength, int? MinLength, string? LengthType, string Default, IReadOnlyList<AttributeOption>? Options = null);
