/*
 * A named model that adds no members to NamedBase.
 */
using Ralvirix.Environment.Mvvm;
using System;
using System.Xml.Serialization;

namespace Ralvirix.Environment.Models
{
	public class Job : NamedBase
	{
		public Job()
		{
		}
	}
}
