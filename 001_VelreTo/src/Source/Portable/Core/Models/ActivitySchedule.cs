using System;
using Newtonsoft.Json;

namespace VelreTo.Models
{
	public class ActivitySchedule
	{
		public ActivitySchedule()
		{
		}

		public DateTime StartTime { get; set; }
		public DateTime EndTime { get; set; }
	}
}
