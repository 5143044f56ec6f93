/*
 * Defines the JSON shape of a CALVAVEX transaction. Newtonsoft writes each property under its
 * JsonProperty name, so Project_id becomes "project_identifier" and every other property becomes
 * its lower-case name, such as "transaction_id". TransactionData nests a list of Item and one
 * Customer.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Brarovo.Front.Api.JalnoFen.CALVAVEX.Models
{
    public class TransactionData
    {
        [JsonProperty("project_identifier")]
        public string Project_id { get; set; }

        [JsonProperty("transaction_id")]
        public string Transaction_id { get; set; }

        [JsonProperty("survey_taker_unique_identifier")]
        public string Survey_taker_unique_identifier { get; set; }

        [JsonProperty("store_id")]
        public string Store_id { get; set; }

        [JsonProperty("country_code")]
        public string Country_code { get; set; }

        [JsonProperty("service_mode")]
        public string Service_mode { get; set; }

        [JsonProperty("order_source")]
        public string Order_source { get; set; }

        [JsonProperty("created_at")]
        public string Created_at { get; set; }

        [JsonProperty("created_by")]
        public string Created_by { get; set; }

        /// <summary>
        /// Decimal amounts are written as JSON numbers, not strings.
        /// </summary>
        [JsonProperty("transaction_amount")]
        public decimal Transaction_amount { get; set; }

        [JsonProperty("coupon_used")]
        public string Coupon_used { get; set; }

        [JsonProperty("order_total")]
        public decimal Order_total { get; set; }

        [JsonProperty("payment_method")]
        public string Payment_method { get; set; }

        [JsonProperty("order_language")]
        public string Order_language { get; set; }

        [JsonProperty("order_id")]
        public string Order_id { get; set; }

        /// <summary>
        /// Each dictionary serializes as its own JSON object, giving an array of objects whose keys
        /// are the dictionary keys.
        /// </summary>
        [JsonProperty("custom_fields")]
        public List<Dictionary<string, string>> Custom_fields { get; set; }

        [JsonProperty("items")]
        public List<Item> Items { get; set; }

        [JsonProperty("customer")]
        public Customer Customer { get; set; }
    }

    /// <summary>
    /// An item carries only its menu category, under "menu_category".
    /// </summary>
    public class Item
    {
        [JsonProperty("menu_category")]
        public string Menu_category { get; set; }
    }

    public class Customer
    {
        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("first_name")]
        public string First_name { get; set; }

        [JsonProperty("last_name")]
        public string Last_name { get; set; }

        /// <summary>
        /// Unlike the list of dictionaries on TransactionData, Newtonsoft writes each KeyValuePair
        /// as an object with "Key" and "Value" properties.
        /// </summary>
        [JsonProperty("custom_fields")]
        public List<KeyValuePair<string, string>> Custom_fields { get; set; }
    }
}
