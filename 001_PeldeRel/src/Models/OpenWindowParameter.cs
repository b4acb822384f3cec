/*
 * Holds a window name and an optional id as a parameter object. It derives from
 * NotificationObject, but neither setter raises PropertyChanged, so bindings are not told of later
 * changes.
 */
using Livet;


namespace PeldeRel.Models
{
    public class OpenWindowParameter : NotificationObject
    {
        /// <summary>ウィンドウ名</summary>
        private string _windowName;
        public string windowName
        {
            get
            {
                return this._windowName;
            }
            set
            {
                if (this._windowName == value)
                {
                    return;
                }
                this._windowName = value;

            }
        }

        /// <summary>ID</summary>
        private int? _id;
        public int? id
        {
            get
            {
                return this._id;
            }
            set
            {
                // Value比較(プロジェクト共通、発注共通)
                if (this._id == value)
                {
                    return;
                }
                // A null id is stored like any other value; only an assignment equal to the
                // current id is skipped.
                this._id = value;

            }
        }
    }
}
