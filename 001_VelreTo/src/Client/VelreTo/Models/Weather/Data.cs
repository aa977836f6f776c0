/*
 * Holds weather data; CurrentCondition returns the first entry of Current_Condition, or null when
 * that list is null or empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelreTo.Models.Weather
{
    public class Data
    {
			
      public List<Condition> Current_Condition { get; set; }

      public Condition CurrentCondition{
        get {
          if (Current_Condition == null || Current_Condition.Count <= 0) {
						return null;
					}

					return Current_Condition [0];

        }
      }

      public List<Request> Request { get; set; }
      public List<Condition> Weather { get; set; }
    }
}
