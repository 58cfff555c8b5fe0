/*
 * Kinds of ISO non-compliance a failure may report; None is the default.
 */
namespace Melvitia.Core.JobProcessor
{
	public enum IsoNonComplianceType
	{
		None,
		IsoNameNonCompliant,
		RequiredAttributesNonCompliant,
		RelatedAttributesNonCompliant,
	}
}
