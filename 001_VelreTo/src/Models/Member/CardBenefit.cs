/*
 * Plain property bag for one card benefit: English and Spanish wording, six boolean flags and a
 * tier string; strings stay null and flags false until set.
 */
using System;

namespace VelreTo.Source.Models.Member
{
    public class CardBenefit
    {
        public String BenefitEn { get; set; }
        public String BenefitEs { get; set; }
        public bool LiveAqua { get; set; }
        public bool GrandSolrevanAmericana { get; set; }
        public bool TheExplorean { get; set; }
        public bool SolrevanInn { get; set; }
        public bool Gamma { get; set; }
        public bool One { get; set; }
        public String Tier { get; set; }
    }
}
