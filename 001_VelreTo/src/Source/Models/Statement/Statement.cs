/*
 * Holds an arrival-to-departure statement: dates, a numeric balance, room, cost and payment
 * figures as strings, and four categorized lists of Transaction entries, all bound by Json.NET.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace VelreTo.Source.Models.Statement
{
	public class Statement
	{
		/// <summary>
		/// Starts every list empty, so a payload that lacks a list key still leaves an empty list
		/// rather than null for callers to enumerate.
		/// </summary>
		public Statement()
		{
			FoodTransactions = new List<Transaction> ();
			PaymentTransactions = new List<Transaction> ();
			OtherTransactions = new List<Transaction> ();
			RoomTransactions = new List<Transaction> ();
		}

		[JsonProperty("arrival")]
		public DateTime Arrival { get; set; }

		/// <summary>
		/// The balance is numeric, but the cost and payment figures below stay strings as received.
		/// </summary>
		[JsonProperty("balance_amount")]
		public float BalanceAmount { get; set; }

		[JsonProperty("departure")]
		public DateTime Departure { get; set; }

		[JsonProperty("food_cost")]
		public string FoodCost { get; set; }

		[JsonProperty("other_cost")]
		public string OtherCost { get; set; }

		[JsonProperty("room")]
		public string Room { get; set; }

		[JsonProperty("room_cost")]
		public string RoomCost { get; set; }

		[JsonProperty("payments")]
		public string Payments { get; set; }

		/// <summary>
		/// Each list holds Transaction items deserialized from its own JSON array.
		/// </summary>
		[JsonProperty("food_transactions")]
		public List<Transaction> FoodTransactions { get; set; }

		[JsonProperty("payment_transactions")]
		public List<Transaction> PaymentTransactions { get; set; }

		[JsonProperty("other_transactions")]
		public List<Transaction> OtherTransactions { get; set; }

		[JsonProperty("room_transactions")]
		public List<Transaction> RoomTransactions { get; set; }
	}
}
