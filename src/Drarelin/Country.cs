/*
 * Holds one country row from spreadsheet data: numeric id, ISO code, label and a currency symbol
 * defaulting to "$"; ToString renders it as JSON.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace Drarelin
{
    /// <summary>
    /// created form spread sheet data
    /// </summary>
    [System.Serializable]
    public class Country
    {
        public int id;
        public string codeISO;
        public string label;
        public string currency = "$";

        public Country()
        {

        }

        public override string ToString()
        {
            return "[Country " + JsonConvert.SerializeObject(this) + " ]";
        }
    }
}
