/*
 * Holds a set of output options as bindable state: text for a tab, a report and its parts, several
 * column names, five numbered check items, slip and sort choices, and the selected destination,
 * title and sort. Every property follows one pattern. The setter returns early when the new value
 * equals the stored one. Otherwise it stores the value and calls Livet's RaisePropertyChanged,
 * which reports the change under the property's own name. No property reads or changes another, so
 * any rule between them must be kept by the code that sets them.
 */
using Livet;
using System.Collections.Specialized;

namespace PeldeRel.Models.Conditions {
	/// <summary>
	/// Change notification comes from NotificationObject. There is no constructor, so until
	/// assigned the strings and the OrderedDictionary are null, the bools are false and the int?
	/// selections are null.
	/// </summary>
	public class OutputSettingCondition : NotificationObject {

		#region プロパティ
		private string _tab_title;
		public string tab_title {
			get { return _tab_title; }
			set {
				// String == compares contents, so assigning equal text, or null over null, raises
				// no event; only a real change reaches listeners.
				if(_tab_title == value) return;
				this._tab_title = value;
				// The parameterless call takes the calling property's name through the
				// caller-member-name mechanism, so renaming the property changes the name carried
				// by the event, and any binding that uses the old name stops updating.
				this.RaisePropertyChanged();
			}
		}

		private string _report_name;
		public string report_name {
			get { return _report_name; }
			set {
				if(_report_name == value) return;
				this._report_name = value;
				this.RaisePropertyChanged();
			}
		}
		private string _report_cover_name;
		public string report_cover_name {
			get { return _report_cover_name; }
			set {
				if(_report_cover_name == value) return;
				this._report_cover_name = value;
				this.RaisePropertyChanged();
			}
		}

		private string _report_detail_name;
		public string report_detail_name {
			get { return _report_detail_name; }
			set {
				if(_report_detail_name == value) return;
				this._report_detail_name = value;
				this.RaisePropertyChanged();
			}
		}

		private string _report_window_open_envelope_name;
		public string report_window_open_envelope_name {
			get { return _report_window_open_envelope_name; }
			set {
				if(_report_window_open_envelope_name == value) return;
				this._report_window_open_envelope_name = value;
				this.RaisePropertyChanged();
			}
		}

		private string _slip_bundle_column_name;
		public string slip_bundle_column_name {
			get { return _slip_bundle_column_name; }
			set {
				if(_slip_bundle_column_name == value) return;
				this._slip_bundle_column_name = value;
				this.RaisePropertyChanged();
			}
		}

		private string _expiration_date_column_name;
		public string expiration_date_column_name {
			get { return _expiration_date_column_name; }
			set {
				if(_expiration_date_column_name == value) return;
				this._expiration_date_column_name = value;
				this.RaisePropertyChanged();
			}
		}
		private string _supplier_staff_name_column_name;
		public string supplier_staff_name_column_name {
			get { return _supplier_staff_name_column_name; }
			set {
				if(_supplier_staff_name_column_name == value) return;
				this._supplier_staff_name_column_name = value;
				this.RaisePropertyChanged();
			}
		}


		/// <summary>
		/// Bool setters use the same early return, so setting false on a fresh instance raises
		/// nothing because false is already the default.
		/// </summary>
		private bool _disp_destination_flag;
		public bool disp_destination_flag {
			get { return _disp_destination_flag; }
			set {
				if (_disp_destination_flag == value)
					return;
				_disp_destination_flag = value;
				RaisePropertyChanged();
			}
		}

		private bool _disp_title_flag;
		public bool disp_title_flag {
			get { return _disp_title_flag; }
			set {
				if (_disp_title_flag == value)
					return;
				_disp_title_flag = value;
				RaisePropertyChanged();
			}
		}

		/// <summary>
		/// Items 1 to 5 each come as three separate properties: a display flag, a label and a
		/// checked state. Nothing ties them together, so a hidden item can still be checked, and
		/// its label can stay null.
		/// </summary>
		private bool _disp_checkitems1_flag;
		public bool disp_checkitems1_flag {
			get { return _disp_checkitems1_flag; }
			set {
				if (_disp_checkitems1_flag == value)
					return;
				_disp_checkitems1_flag = value;
				RaisePropertyChanged();
			}
		}
		/// <summary>
		/// The label is stored as given; null and empty strings are accepted and are not equal to
		/// each other, so switching between them notifies.
		/// </summary>
		private string _checkitems1_name;
		public string checkitems1_name {
			get { return _checkitems1_name; }
			set {
				if(_checkitems1_name == value) return;
				this._checkitems1_name = value;
				this.RaisePropertyChanged();
			}
		}

		private bool _checkitems1_checked;
		public bool checkitems1_checked{
			get { return _checkitems1_checked; }
			set {
				if (_checkitems1_checked == value)
					return;
				_checkitems1_checked = value;
				RaisePropertyChanged();
			}
		}

		private bool _disp_checkitems2_flag;
		public bool disp_checkitems2_flag {
			get { return _disp_checkitems2_flag; }
			set {
				if (_disp_checkitems2_flag == value)
					return;
				_disp_checkitems2_flag = value;
				RaisePropertyChanged();
			}
		}
		private string _checkitems2_name;
		public string checkitems2_name {
			get { return _checkitems2_name; }
			set {
				if(_checkitems2_name == value) return;
				this._checkitems2_name = value;
				this.RaisePropertyChanged();
			}
		}

		private bool _checkitems2_checked;
		public bool checkitems2_checked{
			get { return _checkitems2_checked; }
			set {
				if (_checkitems2_checked == value)
					return;
				_checkitems2_checked = value;
				RaisePropertyChanged();
			}
		}

		private bool _disp_checkitems3_flag;
		public bool disp_checkitems3_flag {
			get { return _disp_checkitems3_flag; }
			set {
				if (_disp_checkitems3_flag == value)
					return;
				_disp_checkitems3_flag = value;
				RaisePropertyChanged();
			}
		}
		private string _checkitems3_name;
		public string checkitems3_name {
			get { return _checkitems3_name; }
			set {
				if(_checkitems3_name == value) return;
				this._checkitems3_name = value;
				this.RaisePropertyChanged();
			}
		}

		private bool _checkitems3_checked;
		public bool checkitems3_checked{
			get { return _checkitems3_checked; }
			set {
				if (_checkitems3_checked == value)
					return;
				_checkitems3_checked = value;
				RaisePropertyChanged();
			}
		}

		private bool _disp_checkitems4_flag;
		public bool disp_checkitems4_flag {
			get { return _disp_checkitems4_flag; }
			set {
				if (_disp_checkitems4_flag == value)
					return;
				_disp_checkitems4_flag = value;
				RaisePropertyChanged();
			}
		}
		private string _checkitems4_name;
		public string checkitems4_name {
			get { return _checkitems4_name; }
			set {
				if(_checkitems4_name == value) return;
				this._checkitems4_name = value;
				this.RaisePropertyChanged();
			}
		}

		private bool _checkitems4_checked;
		public bool checkitems4_checked{
			get { return _checkitems4_checked; }
			set {
				if (_checkitems4_checked == value)
					return;
				_checkitems4_checked = value;
				RaisePropertyChanged();
			}
		}

		private bool _disp_checkitems5_flag;
		public bool disp_checkitems5_flag {
			get { return _disp_checkitems5_flag; }
			set {
				if (_disp_checkitems5_flag == value)
					return;
				_disp_checkitems5_flag = value;
				RaisePropertyChanged();
			}
		}
		private string _checkitems5_name;
		public string checkitems5_name {
			get { return _checkitems5_name; }
			set {
				if(_checkitems5_name == value) return;
				this._checkitems5_name = value;
				this.RaisePropertyChanged();
			}
		}

		private bool _checkitems5_checked;
		public bool checkitems5_checked{
			get { return _checkitems5_checked; }
			set {
				if (_checkitems5_checked == value)
					return;
				_checkitems5_checked = value;
				RaisePropertyChanged();
			}
		}

		/// <summary>
		/// This flag and slip_summarize_checked are stored independently. Setting one does not
		/// clear the other, so both, one or neither may be true at once.
		/// </summary>
		private bool _slip_indivisual_checked;
		public bool slip_indivisual_checked{
			get { return _slip_indivisual_checked; }
			set {
				if (_slip_indivisual_checked == value)
					return;
				_slip_indivisual_checked = value;
				RaisePropertyChanged();
			}
		}
		private bool _slip_summarize_checked;
		public bool slip_summarize_checked{
			get { return _slip_summarize_checked; }
			set {
				if (_slip_summarize_checked == value)
					return;
				_slip_summarize_checked = value;
				RaisePropertyChanged();
			}
		}

		/// <summary>
		/// For OrderedDictionary the == test is reference equality. Assigning the same instance
		/// again is ignored, and adding, removing or reordering entries inside it raises no
		/// notification here. Listeners only hear about a different instance, so replace the whole
		/// dictionary to make bound views refresh.
		/// </summary>
		private OrderedDictionary _sort_list;
		public OrderedDictionary sort_list {
			get { return _sort_list; }
			set {
				if(_sort_list == value) return;
				this._sort_list = value;
				this.RaisePropertyChanged();
			}
		}

		/// <summary>
		/// The ascending and descending flags are independent fields; setting one to true leaves
		/// the other as it was.
		/// </summary>
		private bool _sort_asc_checked;
		public bool sort_asc_checked {
			get { return _sort_asc_checked; }
			set {
				if (_sort_asc_checked == value)
					return;
				_sort_asc_checked = value;
				RaisePropertyChanged();
			}
		}

		private bool _sort_desc_checked;
		public bool sort_desc_checked {
			get { return _sort_desc_checked; }
			set {
				if (_sort_desc_checked == value)
					return;
				_sort_desc_checked = value;
				RaisePropertyChanged();
			}
		}




		/// <summary>
		/// For int?, == is false when exactly one side is null and compares values otherwise. So a
		/// change from null to 0 notifies, while setting 3 over 3 or null over null does not.
		/// </summary>
		private int? _selected_destination;
		public int? selected_destination {
			get { return _selected_destination; }
			set {
				if(_selected_destination == value) return;
				this._selected_destination = value;
				this.RaisePropertyChanged();
			}
		}

		private int? _selected_title;
		public int? selected_title {
			get { return _selected_title; }
			set {
				if(_selected_title == value) return;
				this._selected_title = value;
				this.RaisePropertyChanged();
			}
		}

		/// <summary>
		/// This is compared by string contents like the other text properties. Nothing here checks
		/// it against the keys held in sort_list.
		/// </summary>
		private string _selected_sort;
		public string selected_sort {
			get { return _selected_sort; }
			set {
				if(_selected_sort == value) return;
				this._selected_sort = value;
				this.RaisePropertyChanged();
			}
		}
		#endregion
	}
}
