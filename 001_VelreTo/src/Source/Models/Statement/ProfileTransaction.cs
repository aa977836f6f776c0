/*
 * Holds one transaction as strings only, with no JSON attributes. TransactionID, ProcessDate,
 * Concept, ProductID and Amount share their names with Transaction's properties, where Amount is a
 * float.
 */
namespace VelreTo.Source.Models.Statement
{
	public class ProfileTransaction
	{
		public string TransactionID { get; set; }
		public string PartnerName { get; set; }
		public string ProductName { get; set; }
		public string ProcessDate { get; set; }
		public string Value { get; set; }
		public string Comments { get; set; }
		public string Concept { get; set; }
		public string BasePoints { get; set; }
		public string Status { get; set; }
		public string ProductID { get; set; }
		public string TransactionDate { get; set; }
		public string Amount { get; set; }
	}
}
