using System.Runtime.CompilerServices;
using VelreTo.Source.Models.Benefits;
using VelreTo.Source.Models.DALVEREX;
using VelreTo.Source.Models.MyStay;

namespace DALVEREX
{
    /// <summary>
    /// Members the screens use on VelreTo models that the models do not declare (they belong on the models in 001_VelreTo;
    /// an instance member there takes over from these). Each value is kept with its object, as a property would be.
    /// </summary>
    public static class ModelExtensions
    {
        class Values
        {
            public string FRResortsPayment, FRResortsPaymentTaxes, FRResortsTaxesOnly, Banner;
            public bool IsDynamic;
        }

        static readonly ConditionalWeakTable<object, Values> values = new ConditionalWeakTable<object, Values>();

        static Values Of(object model)
        {
            return values.GetValue(model, key => new Values());
        }

        /// <summary>
        /// The FR Resorts rate of a room type, worked out by the availability list and read by the reservation pages.
        /// </summary>
        extension(GenericRoomType room)
        {
            public string FRResortsPayment
            {
                get { return Of(room).FRResortsPayment; }
                set { Of(room).FRResortsPayment = value; }
            }

            public string FRResortsPaymentTaxes
            {
                get { return Of(room).FRResortsPaymentTaxes; }
                set { Of(room).FRResortsPaymentTaxes = value; }
            }

            public string FRResortsTaxesOnly
            {
                get { return Of(room).FRResortsTaxesOnly; }
                set { Of(room).FRResortsTaxesOnly = value; }
            }
        }

        extension(DailyActivity activity)
        {
            public string Banner
            {
                get { return Of(activity).Banner; }
                set { Of(activity).Banner = value; }
            }
        }

        extension(BrandBenefit benefit)
        {
            public bool IsDynamic
            {
                get { return Of(benefit).IsDynamic; }
                set { Of(benefit).IsDynamic = value; }
            }
        }
    }
}
