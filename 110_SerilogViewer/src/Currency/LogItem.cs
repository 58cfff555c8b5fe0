/*
 * Holds one deserialized JSON log line for display. ExpandProperties builds Message from
 * MessageTemplate by replacing {Key} tokens with Properties values, then copies Level and
 * Exception into Properties. Duration reads and writes its Properties entry and raises
 * PropertyChanged, while the other properties do not notify.
 */
using System;

using System.Collections.Generic;

using System.ComponentModel;


using System.Runtime.CompilerServices;





namespace SerilogViewer.Currency

{
	// Represents a line in JSON log file, deserialized and holds log information to be shown in the window.
	public class LogItem : INotifyPropertyChanged
	{
		public string MessageTemplate { get; set; }

		public string Message { get; set; }

		public string Exception { get; set; }

		// Value or NULL.
		public string? ThreadId => Properties.TryGetValue("ThreadId", out string? threadId) ? threadId : null;

		/// <summary>
		/// Commas get a trailing space, so "a,b" shows as "a, b"; a missing key gives an empty
		/// string.
		/// </summary>
		public string Tags => Properties.ContainsKey("Tags") ? Properties["Tags"].Replace(",", ", ") : string.Empty;

		public string Level { get; set; }

		public DateTime Timestamp { get; set; }

		public int PerformanceGroupNumber { get; set; }

		public string? Duration
		{
			get
			{
				Properties.TryGetValue("Duration", out string? duration);
				return duration;
			}
			set
			{
				Properties["Duration"] = value;
				this.OnPropertyChanged();
			}
		}

		public Dictionary<string, string> Properties { get; set; }

		public void ExpandProperties()
		{
			this.Message = this.MessageTemplate;
			
			if( this.Properties != null )
			{
				foreach( var item in this.Properties )
				{
					// Each key replaces every matching token, e.g. template "Took {Ms}" with Ms=5
					// gives "Took 5"; tokens without a key stay as written.
					this.Message = this.Message.Replace("{" + item.Key + "}", item.Value);
				}

				this.Properties["Level"] = this.Level;
			}
			if(this.Exception != null && this.Properties != null)
			{
				Properties["Exception"] = this.Exception;
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
