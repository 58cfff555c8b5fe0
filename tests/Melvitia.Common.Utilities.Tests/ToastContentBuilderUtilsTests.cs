using System.Collections.Generic;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Xunit;

namespace Melvitia.Common.Utilities.Tests;

public sealed class ToastContentBuilderUtilsTests
{
    private sealed class RecordingBuilder : IToastContentBuilder
    {
        public List<string> Lines { get; } = new List<string>();

        public int Shown { get; private set; }

        public IToastContentBuilder AddText(string text)
        {
            Lines.Add("text:" + text);
            return this;
        }

        public IToastContentBuilder AddAttributionText(string text)
        {
            Lines.Add("attribution:" + text);
            return this;
        }

        public void Show() => Shown++;
    }

    [Fact]
    public void BuildAndShow_ShowsTitleMessageAndAttribution_OnlyWhenThereIsOne()
    {
        var withAttribution = new RecordingBuilder();
        ToastContentBuilderUtils.BuildAndShow(withAttribution, "Move failed", "Files can't move between projects.", "Desktop Connector");
        var withoutAttribution = new RecordingBuilder();
        ToastContentBuilderUtils.BuildAndShow(withoutAttribution, "Title", "Body", null);

        Assert.Equal(new[] { "text:Move failed", "text:Files can't move between projects.", "attribution:Desktop Connector" }, withAttribution.Lines);
        Assert.Equal(new[] { "text:Title", "text:Body" }, withoutAttribution.Lines);
        Assert.Equal(1, withAttribution.Shown);
        Assert.Equal(1, withoutAttribution.Shown);
    }
}
