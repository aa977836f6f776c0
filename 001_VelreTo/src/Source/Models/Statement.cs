/*
 * Models a member's statement as JSON: header ids and status, member and point summaries, and
 * lists of accruals, night redemptions and billing redemptions, with every numeric value kept as a
 * string. Each of the three line-item classes exposes ProcessDateFormatted, which reparses the raw
 * process_date and renders it day-first or month-first depending on the locale returned by
 * L10n.GetLocale.
 */
namespace VelreTo.Source.Models
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using Newtonsoft.Json;
    using I18n;

    /// <summary>
    /// Root of the statement payload; the lists stay null, not empty, when their keys are absent
    /// from the JSON.
    /// </summary>
    public class Billing
    {
        [JsonProperty("statement_number")]
        public string StatementNumber { get; set; }

        [JsonProperty("statement_id")]
        public string StatementId { get; set; }

        [JsonProperty("statement_status")]
        public string StatementStatus { get; set; }

        [JsonProperty("program_id")]
        public string ProgramId { get; set; }

        [JsonProperty("member")]
        public StmMember Member { get; set; }

        [JsonProperty("point_data")]
        public StmPoints PointData { get; set; }

        [JsonProperty("accrual_list")]
        public List<StmAccrual> AccrualList { get; set; }

        [JsonProperty("night_redemption_list")]
        public List<NightRedemption> NightRedemptionList { get; set; }

        [JsonProperty("billing_redemption_list")]
        public List<BillingRedem> BillingRedemptionList { get; set; }
    }

    /// <summary>
    /// One billing redemption line; its fields match NightRedemption key for key.
    /// </summary>
    public class BillingRedem
    {
        [JsonProperty("transaction_id")]
        public string TransactionId { get; set; }

        [JsonProperty("concept")]
        public string Concept { get; set; }

        [JsonProperty("amount")]
        public string Amount { get; set; }

        [JsonProperty("base_points")]
        public string BasePoints { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("partner_name")]
        public string PartnerName { get; set; }

        [JsonProperty("product_id")]
        public string ProductId { get; set; }

        [JsonProperty("product_name")]
        public string ProductName { get; set; }

        [JsonProperty("transaction_date")]
        public string TransactionDate { get; set; }

        [JsonProperty("process_date")]
        public string ProcessDate { get; set; }

        [JsonProperty("uuid")]
        public string Uuid { get; set; }

        [JsonProperty("url_pdf")]
        public string UrlPdf { get; set; }

        [JsonProperty("url_xml")]
        public string UrlXml { get; set; }

        [JsonProperty("comments")]
        public string Comments { get; set; }

        /// <summary>
        /// Fixes the culture DateTime.Parse uses to en-US instead of the device culture; each
        /// instance holds its own CultureInfo.
        /// </summary>
        readonly CultureInfo info = new CultureInfo("en-US");

        public string ProcessDateFormatted
        {
            get
            {
                // A null or empty process_date yields an empty string instead of throwing.
                if (!string.IsNullOrEmpty(this.ProcessDate))
                {
                    // Only the first ten characters are parsed, which drops any time part after a
                    // yyyy-MM-dd style date; a value shorter than ten characters makes Substring
                    // throw ArgumentOutOfRangeException, and an unparseable prefix makes Parse
                    // throw FormatException.
                    var dateFormatted = DateTime.Parse(this.ProcessDate.Substring(0, 10), this.info);
                    // A substring test on the locale string: any locale containing "es" gets
                    // day/month/year, all others month/day/year. For a prefix with month 4 and day
                    // 7, the first shows 07/04/yyyy and the second 04/07/yyyy. ToString runs with
                    // the current culture, whose date separator replaces each "/".
                    if (L10n.GetLocale().Contains("es"))
                    {
                        return dateFormatted.ToString("dd/MM/yyyy");
                    }
                    return dateFormatted.ToString("MM/dd/yyyy");
                }
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// One night redemption line with the same fields as BillingRedem.
    /// </summary>
    public class NightRedemption
    {
        [JsonProperty("transaction_id")]
        public string TransactionId { get; set; }

        [JsonProperty("concept")]
        public string Concept { get; set; }

        [JsonProperty("amount")]
        public string Amount { get; set; }

        [JsonProperty("base_points")]
        public string BasePoints { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("partner_name")]
        public string PartnerName { get; set; }

        [JsonProperty("product_id")]
        public string ProductId { get; set; }

        [JsonProperty("product_name")]
        public string ProductName { get; set; }

        [JsonProperty("transaction_date")]
        public string TransactionDate { get; set; }

        [JsonProperty("process_date")]
        public string ProcessDate { get; set; }

        [JsonProperty("uuid")]
        public string Uuid { get; set; }

        [JsonProperty("url_pdf")]
        public string UrlPdf { get; set; }

        [JsonProperty("url_xml")]
        public string UrlXml { get; set; }

        [JsonProperty("comments")]
        public string Comments { get; set; }

        readonly CultureInfo info = new CultureInfo("en-US");

        /// <summary>
        /// Same parse and locale rule as BillingRedem.ProcessDateFormatted, with its own en-US
        /// culture instance.
        /// </summary>
        public string ProcessDateFormatted
        {
            get
            {
                if (!string.IsNullOrEmpty(this.ProcessDate))
                {
                    var dateFormatted = DateTime.Parse(this.ProcessDate.Substring(0, 10), this.info);
                    if (L10n.GetLocale().Contains("es"))
                    {
                        return dateFormatted.ToString("dd/MM/yyyy");
                    }
                    return dateFormatted.ToString("MM/dd/yyyy");
                }
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// One accrual line; Value stays a raw string.
    /// </summary>
    public class StmAccrual
    {
        [JsonProperty("transaction_id")]
        public string TransactionId { get; set; }

        [JsonProperty("partner_name")]
        public string PartnerName { get; set; }

        [JsonProperty("product_name")]
        public string ProductName { get; set; }

        [JsonProperty("process_date")]
        public string ProcessDate { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("comments")]
        public string Comments { get; set; }

        readonly CultureInfo info = new CultureInfo("en-US");

        /// <summary>
        /// Matches the other two ProcessDateFormatted properties: empty on null or empty, otherwise
        /// the first ten characters parsed as en-US and shown day-first only for locales containing
        /// "es".
        /// </summary>
        public string ProcessDateFormatted
        {
            get
            {
                if (!string.IsNullOrEmpty(this.ProcessDate))
                {
                    var dateFormatted = DateTime.Parse(this.ProcessDate.Substring(0, 10), this.info);
                    if (L10n.GetLocale().Contains("es"))
                    {
                        return dateFormatted.ToString("dd/MM/yyyy");
                    }
                    return dateFormatted.ToString("MM/dd/yyyy");
                }
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Member header; MemberSince is left unparsed, unlike the line items' process dates, which
    /// have a formatted view.
    /// </summary>
    public class StmMember
    {
        [JsonProperty("member_id")]
        public string MemberId { get; set; }

        [JsonProperty("member_name")]
        public string MemberName { get; set; }

        [JsonProperty("member_since")]
        public string MemberSince { get; set; }

        [JsonProperty("current_tier_name")]
        public string CurrentTierName { get; set; }

        [JsonProperty("next_tier_name")]
        public string NextTierName { get; set; }
    }

    /// <summary>
    /// Point balances kept as strings, so any arithmetic needs a parse first.
    /// </summary>
    public class StmPoints
    {
        [JsonProperty("available_points")]
        public string AvailablePoints { get; set; }

        [JsonProperty("total_nq_statement")]
        public string TotalNQStatement { get; set; }

        [JsonProperty("qualifying_points")]
        public string QualifyingPoints { get; set; }

        [JsonProperty("current_available_points")]
        public string CurrentAvailablePoints { get; set; }
    }
}
