/*
 * Turns data-binding trace messages into exceptions, except for a fixed list of known messages
 * that are let through. Constructing an instance creates a tracing helper with the warning source
 * level and hands it OnDataBindingTrace as its callback. Disposing the instance disposes that
 * helper, so the instance should be kept alive for exactly as long as these checks are wanted.
 * Each listed entry is a complete message text. Any message outside that list becomes a
 * DataBindingException, so a new binding problem is raised as an error instead of passing
 * unnoticed.
 */
using Melvitia.Wpf.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Melvitia.Applications.Tray.Wpf
{
    internal sealed class MelvitiaDataBindingExceptionThrower : IDisposable
    {
        /// <summary>
        /// Each entry must match a message character for character. Any change in element names,
        /// binding paths or wording stops it matching, and that message then throws. The property
        /// builds a new array on every read, and the field below reads it once per instance.
        /// </summary>
        private static IEnumerable<string> MessagesToIgnore =>
            new[]
            {
                "System.Windows.Data Warning: 40 : BindingExpression path error: 'IsChecked' property not found on 'object' ''RibbonMenuButton' (Name='')'. BindingExpression:Path=IsChecked; DataItem='RibbonMenuButton' (Name=''); target element is 'RibbonToggleButton' (Name='PART_ToggleButton'); target property is 'NoTarget' (type 'Object')",
                "System.Windows.Data Error: 4 : Cannot find source for binding with reference 'RelativeSource FindAncestor, AncestorType='System.Windows.Controls.Ribbon.RibbonWindow', AncestorLevel='1''. BindingExpression:Path=WindowState; DataItem=null; target element is 'Ribbon' (Name='RibbonWin'); target property is 'NoTarget' (type 'Object')",
                "System.Windows.Data Error: 4 : Cannot find source for binding with reference 'RelativeSource FindAncestor, AncestorType='System.Windows.Controls.Ribbon.RibbonWindow', AncestorLevel='1''. BindingExpression:Path=IsActive; DataItem=null; target element is 'Ribbon' (Name='RibbonWin'); target property is 'NoTarget' (type 'Object')",
                "System.Windows.Data Error: 4 : Cannot find source for binding with reference 'RelativeSource FindAncestor, AncestorType='System.Windows.Controls.ItemsControl', AncestorLevel='1''. BindingExpression:Path=(0); DataItem=null; target element is 'ScrollBar' (Name='PART_VerticalScrollBar'); target property is 'NoTarget' (type 'Object')",
                "System.Windows.Data Error: 4 : Cannot find source for binding with reference 'RelativeSource FindAncestor, AncestorType='System.Windows.Controls.ItemsControl', AncestorLevel='1''. BindingExpression:Path=(0); DataItem=null; target element is 'ScrollBar' (Name='PART_HorizontalScrollBar'); target property is 'NoTarget' (type 'Object')",
                "System.Windows.Data Error: 4 : Cannot find source for binding with reference 'RelativeSource FindAncestor, AncestorType='System.Windows.Controls.ItemsControl', AncestorLevel='1''. BindingExpression:Path=(0); DataItem=null; target element is 'Thumb' (Name=''); target property is 'NoTarget' (type 'Object')",
                "System.Windows.Data Error: 4 : Cannot find source for binding with reference 'RelativeSource FindAncestor, AncestorType='System.Windows.Controls.ItemsControl', AncestorLevel='1''. BindingExpression:Path=(0); DataItem=null; target element is 'ScrollBar' (Name='HorizontalScrollBar'); target property is 'NoTarget' (type 'Object')",
                "System.Windows.Data Error: 4 : Cannot find source for binding with reference 'RelativeSource FindAncestor, AncestorType='System.Windows.Controls.ItemsControl', AncestorLevel='1''. BindingExpression:Path=(0); DataItem=null; target element is 'ScrollBar' (Name='VerticalScrollBar'); target property is 'NoTarget' (type 'Object')",
                "System.Windows.Data Error: 4 : Cannot find source for binding with reference 'RelativeSource FindAncestor, AncestorType='System.Windows.Controls.ItemsControl', AncestorLevel='1''. BindingExpression:Path=(0); DataItem=null; target element is 'ScrollBar' (Name=''); target property is 'NoTarget' (type 'Object')",
                "System.Windows.Data Error: 4 : Cannot find source for binding with reference 'RelativeSource FindAncestor, AncestorType='System.Windows.Controls.ItemsControl', AncestorLevel='1''. BindingExpression:Path=(0); DataItem=null; target element is 'Thumb' (Name=''); target property is 'NoTarget' (type 'Object')",

                "System.Windows.Data Error: 40 : BindingExpression path error: '(ep:ButtonProperties.IsExpanded)' property not found on 'object' ''IconButton' (Name='sortMenuBtn')'. BindingExpression:Path=(ep:ButtonProperties.IsExpanded); DataItem='IconButton' (Name='sortMenuBtn'); target element is 'IconButton' (Name='sortMenuBtn'); target property is 'NoTarget' (type 'Object')",
                "System.Windows.Data Error: 40 : BindingExpression path error: '(ep:ButtonProperties.IsExpanded)' property not found on 'object' ''IconButton' (Name='sortArrow')'. BindingExpression:Path=(ep:ButtonProperties.IsExpanded); DataItem='IconButton' (Name='sortArrow'); target element is 'IconButton' (Name='sortArrow'); target property is 'NoTarget' (type 'Object')",
            };

        /// <summary>
        /// Copied once at construction. Contains compares whole strings with ordinal equality, so
        /// partial or case-insensitive matches never count.
        /// </summary>
        private readonly List<string> _messagesToIgnore = new List<string>(MessagesToIgnore);

        private readonly DataBindingTraceActionTaker _dataBindingTraceActionTaker;

        public MelvitiaDataBindingExceptionThrower()
        {
            // The helper is created and owned by this instance and released in Dispose; the
            // warning level and callback are fixed here for its lifetime.
            _dataBindingTraceActionTaker = new DataBindingTraceActionTaker(SourceLevels.Warning, OnDataBindingTrace);
        }

        /// <summary>
        /// An ignored message returns quietly. Every other message throws with its text as the
        /// exception message, so the offending binding can be identified from the exception alone.
        /// </summary>
        private void OnDataBindingTrace(string message)
        {
            if (_messagesToIgnore.Contains(message))
            {
                return;
            }
            throw new DataBindingException(message);
        }

        /// <summary>
        /// Releases the tracing helper created in the constructor.
        /// </summary>
        public void Dispose()
        {
            _dataBindingTraceActionTaker.Dispose();
        }
    }
}
