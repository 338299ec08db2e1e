using System;

namespace Eclipse.Logbook.Views
{
	/// <summary>
	/// Back was pressed; a page that goes back itself sets Handled.
	/// </summary>
	public delegate void BackPressedHandler(object sender, BackPressedEventArgs e);

	public class BackPressedEventArgs : EventArgs
	{
		public bool Handled { get; set; }
	}
}
