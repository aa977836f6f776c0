using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace VelreTo.Models
{
	public class BasicDayProgram
	{
		private List<ImageURL> images;

		public BasicDayProgram()
		{
			images = new List<ImageURL>();
		}

		public int DayProgramId { get; set; }
		public String Name { get; set; }
		public String Description { get; set; }
		public String Place { get; set; }
		public String Thumbnail { get; set; }
		public List<ActivitySchedule> Schedules { get; set; }
		public String SchedulesList { get; set; }
        public List<ImageURL> Images { get { return this.images;  } set { this.images = value; } }
    }
}
