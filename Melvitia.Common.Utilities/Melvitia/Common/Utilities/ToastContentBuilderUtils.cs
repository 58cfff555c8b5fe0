using System;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Utilities;

public static class ToastContentBuilderUtils
{
    /// <summary>
    /// Shows a toast with the title as its first line and the message below it; the attribution line
    /// is added only when there is one.
    /// </summary>
    public static void BuildAndShow(IToastContentBuilder builder, string title, string message, string? attribution)
    {
        if (builder == null)
        {
            throw new ArgumentNullException(nameof(builder));
        }

        builder.AddText(title).AddText(message);
        if (!string.IsNullOrEmpty(attribution))
        {
            builder.AddAttributionText(attribution!);
        }

        builder.Show();
    }
}
