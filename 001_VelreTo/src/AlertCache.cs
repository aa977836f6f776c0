/*
 * Holds one alert's id, its start and end dates, and a read flag.
 */
using System;
namespace VelreTo.Source.Models.DALVEREX
{
    public class AlertCache
    {
        public int id { get; set; }
        public DateTime StartDate {get;set;}
        public DateTime EndDate {get;set;}
        public bool read { get; set; }
    }
}
