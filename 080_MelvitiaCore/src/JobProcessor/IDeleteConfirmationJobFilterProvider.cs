/*
 * Returns a job filter chosen by whether delete confirmation is needed.
 */
namespace Melvitia.Core.JobProcessor
{
	internal interface IDeleteConfirmationJobFilterProvider
	{
		IJobFilter GetJobFilter(bool deleteConfirmationNeeded);
	}
}
