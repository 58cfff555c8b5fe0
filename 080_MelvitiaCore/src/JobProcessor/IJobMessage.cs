/*
 * Describes a message as returned by GetJobEndedMessages: title, summary with icon, details,
 * learn-more link, auto-close seconds and extra content.
 */
using System.Drawing;
using Autodesk.Common.IO;

namespace Melvitia.Core.JobProcessor
{
	public interface IJobMessage
	{
		string Title { get; }
		string MessageSummary { get; }
		string MessageDetails { get; }
		Bitmap MessageSummaryIcon { get; }
		string LearnMoreUrl { get; }
		int AutoCloseSeconds { get; }
		string AdditionalDetailsText { get; }
		FilePath AdditionalDetailsContent { get; }
	}
}
