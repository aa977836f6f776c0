/*
 * Weather request details: a Query string and a Type string.
 */
using System;

namespace VelreTo.Models.Weather
{
    public class Request
    {
        public string Query { get; set; }
        public string Type { get; set; }
    }
}
