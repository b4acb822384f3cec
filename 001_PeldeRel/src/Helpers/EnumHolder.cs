/*
 * Wraps one enum value for list binding, adding a checked flag that raises change notifications
 * and a Key string produced by EnumDisplayNameConverter for the value.
 */
using Livet;
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Helpers
{
    /// <summary>
    /// Enum値とチェック状態、表示名を保持します。
    /// </summary>
    public class EnumHolder<T> : NotificationObject
    {
        /// <summary>
        /// Enumコンストラクタ
        /// </summary>
        public EnumHolder(T value)
        {
            Value = value;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public EnumHolder() { }

        private bool isChecked;
        /// <summary>
        /// is checked or not
        /// </summary>
        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                // Setting the same value returns early, so bindings get no redundant
                // PropertyChanged.
                if (isChecked == value)
                {
                    return;
                }

                isChecked = value;

                this.RaisePropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// 値
        /// </summary>
        public T Value { get; set; }

        /// <summary>
        /// キー配列に返却する場合に指定
        /// </summary>
        public string Key
        {
            get
            {
                // Value can only be null when T is a reference or nullable type, and then Key is
                // empty.
                if (this.Value == null)
                {
                    return string.Empty;
                }
                return this.converter.ConvertTo(this.Value, typeof(string)).ToString();
            }
        }

        /// <summary>
        /// The field initializer runs before either constructor body, so the converter exists
        /// whenever Key is read; Value itself raises no change notification.
        /// </summary>
        private PeldeRel.Enums.EnumDisplayNameConverter converter = new PeldeRel.Enums.EnumDisplayNameConverter(typeof(T));
    }
}
