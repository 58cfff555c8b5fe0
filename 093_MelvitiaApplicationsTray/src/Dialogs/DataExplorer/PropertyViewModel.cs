/*
 * Holds what the property view displays for one file: its name, the name/value pairs fetched for
 * it, and an optional thumbnail, with HasThumbnail for binding.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace Melvitia.Applications.Tray.Dialogs.DataExplorer
{
    public sealed class PropertyViewModel : IDisposable
    {
        public PropertyViewModel(string title, IEnumerable<PropertyItem> items, BitmapSource? thumbnail)
        {
            Title = title;
            Items = items;
            Thumbnail = thumbnail;
        }

        public string Title { get; }

        public IEnumerable<PropertyItem> Items { get; }

        public BitmapSource? Thumbnail { get; }

        public bool HasThumbnail => Thumbnail is not null;

        public void Dispose()
        {
            // Only a BitmapImage has a StreamSource; other BitmapSource kinds are left as they
            // are.
            if (Thumbnail is BitmapImage bitmapImage)
            {
                bitmapImage.StreamSource.Dispose();
            }
        }
    }

    public class PropertyItem
    {
        public PropertyItem(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public string Value { get; }
    }
}
