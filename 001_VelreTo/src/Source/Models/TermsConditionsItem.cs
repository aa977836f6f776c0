/*
 * Pairs an index label with description text; no JSON mapping is declared.
 */
namespace VelreTo.Source.Models
{
    using System;

    public class TermsConditionsItem
    {
        public string Index { get; set; }
        public string Description { get; set; }
    }
}
