/*
 * Turns a column name, a ConditionTypes operator and one or two values into the cond string sent
 * to the server. The form is "<operator string>:<value>", or "<operator string>:<value1>,<value2>"
 * for Between, where the operator string comes from EnumDisplayNameConverter. Each constructor
 * accepts only its own shape of condition and returns early on the wrong one, which leaves the
 * instance with default properties. Name, CondType and Value are assigned before the value type is
 * checked, so an instance can carry them while cond stays null; test cond, not Name, to know
 * whether a condition was built.
 */
using PeldeRel.Enums;

namespace PeldeRel.Helpers
{
    /// <summary>
    /// 汎用的なWhere句ヘルパクラス
    /// </summary>
    public class ConditionHelper : Livet.NotificationObject
    {
        /// <summary>
        /// カラム名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 値
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// 値２(Between用)
        /// </summary>
        public object Value2 { get; set; }

        /// <summary>
        /// 条件(演算子)
        /// </summary>
        public ConditionTypes CondType { get; set; }

        /// <summary>
        ///サーバーに受け渡すパラメータ文字列
        /// </summary>
        public string cond { get; set; }




        /// <summary>
        /// 汎用クラスのコンストラクタ
        /// </summary>
        public ConditionHelper()
        {

        }

        /// <summary>
        /// 条件パラメータコンストラクタ
        /// </summary>
        /// <param name="name">条件対象カラム名</param>
        /// <param name="condType">条件Enum</param>
        /// <param name="value">条件値</param>
        public ConditionHelper(string name, ConditionTypes condType, object value)
        {
            // Between needs two values, so the one-value form rejects it and leaves every property
            // at its default, with cond null.
            if (condType == ConditionTypes.Between)
            {
                return;
            }
            this.Name = name;
            this.CondType = condType;
            this.Value = value;

            // A null value throws NullReferenceException here, after Name, CondType and Value have
            // already been set.
            var type = value.GetType();

            EnumDisplayNameConverter converter = new EnumDisplayNameConverter(typeof(ConditionTypes));


            // The switch matches the short CLR type name, so only String, Int32, Byte, Decimal,
            // Boolean and DateTime produce a cond; Int64, Double or any other type falls to
            // default and leaves cond null. A boxed nullable arrives as its underlying type, so an
            // int? holding a value counts as Int32.
            switch (type.Name)
            {
                case "String":
                    //長さチェック
                    if (string.IsNullOrWhiteSpace(value.ToString()) == false)
                    {
                        // For strings the blank test matters: an empty or whitespace-only string
                        // leaves cond null, while "abc" gives "<operator string>:abc".
                        this.cond = converter.ConvertToString(condType) + ":" + value.ToString();
                    }

                    break;
                case "Int32":
                    //長さチェック
                    if (string.IsNullOrWhiteSpace(value.ToString()) == false)
                    {
                        // An Int32 never prints as blank, so 42 always yields "<operator
                        // string>:42", and a negative number keeps its minus sign.
                        this.cond = converter.ConvertToString(condType) + ":" + value.ToString();
                    }

                    break;
                case "Byte":
                    //長さチェック
                    if (string.IsNullOrWhiteSpace(value.ToString()) == false)
                    {
                        this.cond = converter.ConvertToString(condType) + ":" + value.ToString();
                    }
                    break;
                case "Decimal":
                    //長さチェック
                    if (string.IsNullOrWhiteSpace(value.ToString()) == false)
                    {
                        // Decimal.ToString uses the current culture, so the decimal separator in
                        // cond follows the machine's culture settings.
                        this.cond = converter.ConvertToString(condType) + ":" + value.ToString();
                    }
                    break;
                case "Boolean":
                    //長さチェック
                    if (string.IsNullOrWhiteSpace(value.ToString()) == false)
                    {
                        // Boolean.ToString gives "True" or "False", and that text is what the
                        // server receives.
                        this.cond = converter.ConvertToString(condType) + ":" + value.ToString();
                    }
                    break;
                case "DateTime":
                    if (string.IsNullOrWhiteSpace(value.ToString()) == false)
                    {
                        // The date is reformatted as yyyy-MM-dd, so any time of day is dropped
                        // from cond.
                        this.cond = converter.ConvertToString(condType) + ":" + System.Convert.ToDateTime(value).ToString("yyyy-MM-dd");
                    }
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// 条件パラメータコンストラクタ
        /// </summary>
        /// <param name="name">条件対象カラム名</param>
        /// <param name="condType">条件Enum</param>
        /// <param name="value1">条件値1(Between用)</param>
        /// <param name="value2">条件値2(Between用)</param>
        public ConditionHelper(string name, ConditionTypes condType, object value1, object value2)
        {
            // The two-value form serves only Between; any other operator returns at once with
            // every property at its default.
            if (condType != ConditionTypes.Between)
            {
                return;
            }

            // A null in either value also stops here, before Name or the values are stored.
            if (value1 == null || value2 == null)
            {
                return;
            }

            this.Name = name;
            this.CondType = condType;
            this.Value = value1;
            this.Value2 = value2;

            var type1 = value1.GetType();
            var type2 = value2.GetType();

            // Both values must share a type name, so mixing an int and a byte leaves cond null
            // even though Name, CondType, Value and Value2 are set.
            if (type1.Name != type2.Name)
            {
                return;
            }

            EnumDisplayNameConverter converter = new EnumDisplayNameConverter(typeof(ConditionTypes));


            switch (type1.Name)
            {
                case "String":
                    //長さチェック
                    if (string.IsNullOrWhiteSpace(value1.ToString()) == false &&
                        string.IsNullOrWhiteSpace(value2.ToString()) == false)
                    {
                        // Both strings must be non-blank; "A" and "Z" give "<operator
                        // string>:A,Z".
                        this.cond = converter.ConvertToString(condType) + ":" + value1.ToString() + "," + value2.ToString();
                    }
                    break;
                case "Int32":
                    //長さチェック
                    if (string.IsNullOrWhiteSpace(value1.ToString()) == false &&
                        string.IsNullOrWhiteSpace(value2.ToString()) == false)
                    {
                        this.cond = converter.ConvertToString(condType) + ":" + value1.ToString() + "," + value2.ToString();
                    }
                    break;
                case "Byte":
                    //長さチェック
                    if (string.IsNullOrWhiteSpace(value1.ToString()) == false &&
                        string.IsNullOrWhiteSpace(value2.ToString()) == false)
                    {
                        this.cond = converter.ConvertToString(condType) + ":" + value1.ToString() + "," + value2.ToString();
                    }
                    break;
                case "Decimal":
                    //長さチェック
                    if (string.IsNullOrWhiteSpace(value1.ToString()) == false &&
                        string.IsNullOrWhiteSpace(value2.ToString()) == false)
                    {
                        this.cond = converter.ConvertToString(condType) + ":" + value1.ToString() + "," + value2.ToString();
                    }
                    break;
                // A Boolean range produces no cond.
                case "Boolean":
                    break;
                case "DateTime":
                    // DateTime skips the blank test and formats both ends as yyyy-MM-dd, separated
                    // by a comma.
                    this.cond = converter.ConvertToString(condType) + ":" + System.Convert.ToDateTime(value1).ToString("yyyy-MM-dd") + "," + System.Convert.ToDateTime(value2).ToString("yyyy-MM-dd");
                    break;
                default:
                    break;
            }
        }
    }
}
