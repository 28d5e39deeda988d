/*
 * An interaction that offers string choices and records the picked one in Chosen.
 */
using System;

namespace Ralvirix.Modules.PushyInteractions.Models
{
	public class Choose : InteractionBase
	{
		public String[] Choices { get; set; }

		public String Chosen { get; set; }
	}
}
