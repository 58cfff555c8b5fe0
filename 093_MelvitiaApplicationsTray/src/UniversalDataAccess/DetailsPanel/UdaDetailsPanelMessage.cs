namespace Melvitia.Applications.Tray.UniversalDataAccess.DetailsPanel
{
    /// <summary>
    /// One message emitted by a UDA tray-process bridge for the WebView2 details panel to consume.
    /// </summary>
    /// <remarks>
    /// One message carries the whole record state (<c>state</c>, <c>data</c>,
    /// <c>displaySchema</c>, <c>sections</c>, <c>tabs</c>, <c>staticView</c>).
    /// </remarks>
    internal sealed record UdaDetailsPanelMessage
    {
        /// <summary>
        /// The constructor and Deconstruct spell out by hand what a positional record would
        /// generate, so the parameter names match the property names exactly. Every parameter after
        /// State is optional, so a bare (type, state) message is valid and leaves all record parts
        /// null.
        /// </summary>
        public UdaDetailsPanelMessage(
            string Type,
            string State,
            System.Collections.Generic.IReadOnlyDictionary<string, string>? Data = null,
            DisplaySchema? DisplaySchema = null,
            System.Collections.Generic.IReadOnlyList<DetailPanelSectionSchema>? Sections = null,
            System.Collections.Generic.IReadOnlyList<DetailPanelTabSchema>? Tabs = null,
            UdaStaticView? StaticView = null)
        {
            // Each value is stored as given, with no null checks and no copying. A caller that
            // later mutates the dictionary or lists it passed in mutates this message too.
            this.Type = Type;
            this.State = State;
            this.Data = Data;
            this.DisplaySchema = DisplaySchema;
            this.Sections = Sections;
            this.Tabs = Tabs;
            this.StaticView = StaticView;
        }

        /// <summary>Message type, as its wire string.</summary>
        public string Type { get; init; }

        /// <summary>View kind — the <c>ViewType</c> name.</summary>
        public string State { get; init; }

        /// <summary>Dynamic-shape descriptor data, carried verbatim (<see langword="null"/> when absent).</summary>
        public System.Collections.Generic.IReadOnlyDictionary<string, string>? Data { get; init; }

        /// <summary>The per-record display schema; <see langword="null"/> when absent.</summary>
        public DisplaySchema? DisplaySchema { get; init; }

        /// <summary>The per-record sections; <see langword="null"/> when absent.</summary>
        public System.Collections.Generic.IReadOnlyList<DetailPanelSectionSchema>? Sections { get; init; }

        /// <summary>The per-record metadata tabs; <see langword="null"/> when absent.</summary>
        public System.Collections.Generic.IReadOnlyList<DetailPanelTabSchema>? Tabs { get; init; }

        /// <summary>Populated for static-message states.</summary>
        public UdaStaticView? StaticView { get; init; }

        /// <summary>
        /// The out-parameter order mirrors the constructor: Type, State, Data, DisplaySchema,
        /// Sections, Tabs, StaticView. A positional deconstruction binds by this order, so adding
        /// or reordering members here changes what callers receive.
        /// </summary>
        public void Deconstruct(
            out string Type,
            out string State,
            out System.Collections.Generic.IReadOnlyDictionary<string, string>? Data,
            out DisplaySchema? DisplaySchema,
            out System.Collections.Generic.IReadOnlyList<DetailPanelSectionSchema>? Sections,
            out System.Collections.Generic.IReadOnlyList<DetailPanelTabSchema>? Tabs,
            out UdaStaticView? StaticView)
        {
            Type = this.Type;
            State = this.State;
            Data = this.Data;
            DisplaySchema = this.DisplaySchema;
            Sections = this.Sections;
            Tabs = this.Tabs;
            StaticView = this.StaticView;
        }
    }
}
