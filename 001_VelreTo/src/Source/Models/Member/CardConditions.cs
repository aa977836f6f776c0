/*
 * Pairs a card condition's English and Spanish text; both stay null until assigned.
 */
using System;

namespace VelreTo.Source.Models.Member
{
    public class CardConditions
    {
        public String ConditionEn { get; set; }
        public String ConditionEs { get; set; }

  }
}
