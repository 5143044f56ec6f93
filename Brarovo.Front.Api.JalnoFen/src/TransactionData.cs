/*
 * Defines the JSON body for a transaction: TransactionData holds order, store and payment fields
 * and nests a list of Item and one Customer. Every property is bound to a snake_case JSON name
 * through JsonProperty, so the underscored C# names, allowed by the suppressed naming rule, do not
 * shape the wire format.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Brarovo.Front.Api.JalnoFen
{
#pragma warning disable IDE1006 // Naming Styles
    public class TransactionData
    {
        /// <summary>
        /// The property is named Project_id but is serialized as project_identifier.
        /// </summary>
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
        /// The two amounts are decimal and are written as JSON numbers, unlike the other scalar
        /// fields, which are all strings.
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
        /// Each dictionary becomes one JSON object whose keys are the dictionary's keys.
        /// </summary>
        [JsonProperty("custom_fields")]
        public List<Dictionary<string, string>> Custom_fields { get; set; }

        [JsonProperty("items")]
        public List<Item> Items { get; set; }

        [JsonProperty("customer")]
        public Customer Customer { get; set; }
    }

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
        /// Newtonsoft writes each KeyValuePair as an object with Key and Value properties, so these
        /// custom fields have a different shape from the transaction's own.
        /// </summary>
        [JsonProperty("custom_fields")]
        public List<KeyValuePair<string, string>> Custom_fields { get; set; }
    }
#pragma warning restore IDE1006 // Naming Styles
}
