/*
 * Holds one language row from spreadsheet data, with id, ISO code, display label, a localization
 * key and a font type number; ToString renders it as JSON.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace Drarelin
{
    /// <summary>
    /// created form spread sheet data
    /// </summary>
    [System.Serializable]
    public class Language
    {
        public int id;
        public string codeISO;
        public string label;
        public string i2locKey;
        public int fontType;

        public Language()
        {

        }

        public override string ToString()
        {
            return "[Language " + JsonConvert.SerializeObject(this) + " ]";
        }
    }
}
