/*
 * Holds one imported property row. Apart from mode, every field is a string, so postal codes and
 * phone or fax numbers keep leading zeros and separators exactly as given.
 */
namespace PeldeRel.Models {
    public class m_properties_import {
        public int mode { get; set; }           // 0：全列、1：指定列
        public string property_code { get; set; }
        public string property_name { get; set; }
        public string property_kana { get; set; }
        public string owner_name { get; set; }
        public string postal_code { get; set; }
        public string prefectures_name { get; set; }
        public string address_1 { get; set; }
        public string address_2 { get; set; }
        public string tell_number { get; set; }
        public string fax_number { get; set; }
        public string map_url { get; set; }
        public string remark { get; set; }
    }
}
