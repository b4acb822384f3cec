/*
 * Backs a dialog for picking one year and month inside a caller-given range, and reports the pick
 * through return_cd and ResultYM. The constructor starts from the current year and month, clamped
 * into MinYm..MaxYm. After that, the Year and Month setters accept a change only when the first
 * day of the resulting month still lies in that range, and Month rolls over across year
 * boundaries. CloseCommand runs Close, which sets the return code and, on confirmation, the result
 * month, then asks the view to close the window.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using Livet.Behaviors.Messaging;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;
using System;
using System.Windows.Forms;
using static PeldeRel.Enums.SystemSettingEnum;
using static PeldeRel.Enums.CommonEnum;
using NLog;
using System.Windows;
using Newtonsoft.Json;
using Infragistics.Windows.DataPresenter;
using CSharpControls;
using static System.Collections.Specialized.BitVector32;

namespace PeldeRel.ViewModels
{
    public class BulkInputYMViewModel : ViewModelBase
    {
        #region フィールド

        private string _Title;
        private DateTime _MinYm;
        private DateTime _MaxYm;
        private int _Year;
        private int _Month;
        private int _return_cd;
        private DateTime _ResultYM;

        // 閉じるコマンド
        private ListenerCommand<string> _CloseCommand;

        #endregion

        #region プロパティ

        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                if (_Title == value)
                {
                    return;
                }
                _Title = value;
                RaisePropertyChanged();
            }
        }

        public DateTime MinYm
        {
            get
            {
                return _MinYm;
            }
            set
            {
                if (_MinYm == value)
                {
                    return;
                }
                _MinYm = value;
                RaisePropertyChanged();
            }
        }

        public DateTime MaxYm
        {
            get
            {
                return _MaxYm;
            }
            set
            {
                if (_MaxYm == value)
                {
                    return;
                }
                _MaxYm = value;
                RaisePropertyChanged();
            }
        }

        private DateTime ToDate()
        {
            return new DateTime(Year, Month, 1);
        }

        /// <summary>
        /// A new year is kept only if the first day of the current Month in that year lies between
        /// MinYm and MaxYm inclusive; otherwise it is dropped with no notification. A year outside
        /// 1 to 9999 makes the DateTime constructor throw.
        /// </summary>
        public int Year
        {
            get
            {
                return _Year;
            }
            set
            {
                if (_Year == value)
                {
                    return;
                }
                var to_dt = new DateTime(value, Month, 1);
                if (MinYm <= to_dt && to_dt <= MaxYm)
                {
                    _Year = value;
                    RaisePropertyChanged();
                }
            }
        }

        public int Month
        {
            get
            {
                return _Month;
            }
            set
            {
                if (_Month == value)
                {
                    return;
                }
                // Any value below 1 becomes December of the previous year, and any value above 12
                // becomes January of the next year. With Year 2024, setting Month to 0 tests
                // 2023-12-01, and setting it to 13 tests 2025-01-01.
                var to_year = Year;
                var to_month = Month;
                if (value < 1)
                {
                    to_month = 12;
                    to_year--;
                }
                else if (12 < value)
                {
                    to_month = 1;
                    to_year++;
                }
                else
                {
                    to_month = value;
                }
                var to_date = new DateTime(to_year, to_month, 1);
                if (MinYm <= to_date && to_date <= MaxYm)
                {
                    // _Month is written before the Year setter runs because that setter checks the
                    // date using the current Month. In the 0 example it then checks 2023-12-01,
                    // which has already passed, rather than 2023-01-01.
                    _Month = to_month;
                    Year = to_year;
                }
                // Notification is raised even when the move is rejected, so a bound control
                // re-reads and shows the month still held.
                RaisePropertyChanged();
            }
        }

        public int return_cd
        {
            get
            {
                return _return_cd;
            }
            set
            {
                if (_return_cd == value)
                {
                    return;
                }
                _return_cd = value;
                RaisePropertyChanged();
            }
        }

        public DateTime ResultYM
        {
            get
            {
                return _ResultYM;
            }
            set
            {
                if (_ResultYM == value)
                {
                    return;
                }
                _ResultYM = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region コマンド

        /// <summary>
        /// 閉じるコマンドプロパティ
        /// </summary>
        public ListenerCommand<string> CloseCommand
        {
            get
            {
                if (_CloseCommand == null)
                {
                    // Created on first access and reused afterwards.
                    _CloseCommand = new ListenerCommand<string>(Close);
                }
                return _CloseCommand;
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 閉じるコマンド処理
        /// </summary>
        /// <param name="param"></param>
        public void Close(string param)
        {
            // "0" reports 9, and "2" reports 0 with ResultYM set to the chosen month's first day.
            // Any other string leaves return_cd and ResultYM unchanged but still closes the
            // window.
            switch (param)
            {
                case "0":
                    return_cd = 9;
                    break;
                case "2":
                    return_cd = 0;
                    // Written to the field directly, so no ResultYM change notification is raised.
                    _ResultYM = new DateTime(_Year, _Month, 1);
                    break;
            }
            // Livet's messenger sends the close request under the key "Close", which the view's
            // messenger trigger must match.
            Messenger.Raise(new WindowActionMessage(WindowAction.Close, "Close"));
        }

        #endregion

        /// <summary>
        /// 一括入力画面デフォルトコンストラクタ
        /// </summary>
        public BulkInputYMViewModel()
        {
        }

        /// <summary>
        /// 一括入力画面コンストラクタ
        /// </summary>
        /// <param name="title"></param>
        /// <param name="minym"></param>
        /// <param name="maxym"></param>
        public BulkInputYMViewModel(string title,
                                      DateTime minym,
                                      DateTime maxym)
        {
            // Actions Messsageを使用するのに必要
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            Title = title;
            // The start is today's year and month, written directly so the range setters do not
            // drop them before MinYm and MaxYm are set. Outside the range, it moves to the nearer end.
            _Year = DateTime.Now.Year;
            _Month = DateTime.Now.Month;
            _MinYm = minym;
            _MaxYm = maxym;
            var start_dt = new DateTime(_Year, _Month, 1);
            // Example: in June 2024 with a range of January 2023 to March 2024, the start
            // 2024-06-01 is past maxym, so the dialog opens on March 2024.
            if (start_dt < minym)
            {
                _Year = minym.Year;
                _Month = minym.Month;
            }
            else if (maxym < start_dt)
            {
                _Year = maxym.Year;
                _Month = maxym.Month;
            }
            // Set through the property, so the reported code stays 9 unless Close receives "2".
            return_cd = 9;
        }
    }
}
