
/*
 * Holds a caption paired with an all-inclusive screen menu value.
 */
namespace DALVEREX.AllInclusive
{
	public class AllInclusiveMenuItem
	{
		public AllInclusiveMenuItem()
		{
		}

		public string Caption {get;set;}
		public AllInclusiveScreenMenu Value {get;set;}
	}
}
