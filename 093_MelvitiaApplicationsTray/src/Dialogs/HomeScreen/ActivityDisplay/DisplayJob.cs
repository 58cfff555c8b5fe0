/*
 * Base for the activity list's job entries. It holds the identity, title, icon and optional
 * learn-more command fixed at construction, with Description as the one mutable value. Setting
 * Description always raises a change notification, even when the new value is equal to the old
 * one.
 */
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Melvitia.Wpf;

namespace Melvitia.Applications.Tray.Dialogs.HomeScreen.ActivityDisplay
{
    internal abstract class DisplayJob : NotifyPropertyChangedBase, IDisplayJob
    {
        private string _description;
        protected DisplayJob(Guid uniqueId, string title, string description, ICommand learnMoreCommand, BitmapSource icon)
        {
            _description = description;
            Title = title;
            LearnMoreCommand = learnMoreCommand;
            Icon = icon;
            UniqueId = uniqueId;
        }

        public string Title { get; }
        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                InvokePropertyChangedEvent(nameof(Description));
            }
        }
        public ICommand LearnMoreCommand { get; }
        /// <summary>
        /// The link shows only when a command was supplied.
        /// </summary>
        public bool ShowLearnMoreLink => LearnMoreCommand != null;
        public BitmapSource Icon { get; }
        public Guid UniqueId { get; }
    }
}
