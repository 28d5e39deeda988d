/*
 * Holds the shared data for an interaction dialog: headline, description, width and a flag. The
 * window title falls back to the headline when it is unset or empty.
 */
using System;

namespace Ralvirix.Modules.PushyInteractions.Models
{
	public class InteractionBase
	{
		private String _WindowTitle;
		public Boolean LongDescription { get; set; }
		public String WindowTitle
		{
			get
			{
				if (String.IsNullOrEmpty( _WindowTitle ))
					return Headline;

				return _WindowTitle;
			}
			set { _WindowTitle = value; }
		}
		public String Headline { get; set; } = "";
		public String Description { get; set; } = "";
		public Double Width { get; set; } = 400;
	}
}
